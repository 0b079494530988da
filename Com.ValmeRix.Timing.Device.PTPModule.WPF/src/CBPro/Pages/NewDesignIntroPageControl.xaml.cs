using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.PTPModule.WPF.Controls;
using Com.ValmeRix.Timing.Device.PTPModule.Data;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
    /// <summary>
    /// Interaction logic for NewDesignIntroPageControl.xaml
    /// </summary>
    public partial class NewDesignIntroPageControl : PTPModuleWizardPageControl
    {
        public NewDesignIntroPageControl()
        {
            InitializeComponent();

            this.Size_Mode_Width = WizardPageSizeMode.SizeToParent;
            this.Size_Mode_Height = WizardPageSizeMode.SizeToParent;
        }


        /// <summary>
        /// The intro page disables Previous and enables the write-to-board button; Next stays as the
        /// wizard sets it.
        /// </summary>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard.Set_Header("", null);
            Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;
            Wizard[(Wizard2 as IPartWizardEngine).Write_To_EVB_Button_ID] = WizardButtonState.Enabled;

            // Called on each Show so the intro content reflects the current design.
            Intro_Control.Init(Design);

        }
    }
}
