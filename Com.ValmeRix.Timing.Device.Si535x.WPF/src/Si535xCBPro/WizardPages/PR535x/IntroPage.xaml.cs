using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// Interaction logic for IntroPage.xaml
    /// </summary>
    public partial class IntroPage : PR535xCBProPartWizardPageControl
    {
        public IntroPage()
        {
            InitializeComponent();
            Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            Size_Mode_Height = WizardPageSizeMode.SizeToContents;
        }

        /// <summary>
        /// The overview page disables Back and hides the write-to-board button; Next stays as the
        /// wizard sets it.
        /// </summary>
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            base.Wizard.Set_Header(String.Empty, null);

            this.Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;
            this.Wizard[Wizard2.Write_To_EVB_Button_ID] = WizardButtonState.Hidden;

            // Initialized after the buttons are set, so the control works with the current design.
            this._newDesign.Init(base.Design);
        }
    }
}
