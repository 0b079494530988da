/*
 * An introductory wizard page sized to its contents. On each Show it clears the header, enables
 * Previous and Next, disables the Write_To_EVB button, and initializes the intro control from the
 * design.
 */
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro.Pages
{
    /// <summary>
    /// Interaction logic for NewDesignIntroPageControl.xaml
    /// </summary>
    public partial class NewDesignIntroPageControl : SiMock2WizardPageControl
    {
        public NewDesignIntroPageControl()
        {
            InitializeComponent();
            this.Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            this.Size_Mode_Height = WizardPageSizeMode.SizeToContents;
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.Wizard.Set_Header(string.Empty);

            this.Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;
            this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
            // The button ID comes from Wizard2 rather than WizardButtonID, because this button is
            // specific to this wizard.
            this.Wizard[this.Wizard2.Write_To_EVB_Button_ID] = WizardButtonState.Disabled;

            this.DesignIntroControl.Init(Design);
        }
    }
}
