/*
 * Informational oscillator page: each time it is shown, it sets the oscillator title, enables Next
 * unconditionally, and records OSC as Custom_Create_Mode in the shared wizard data for later
 * pages.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
    /// <summary>
    /// Interaction logic for OscillatorsPageControl.xaml
    /// </summary>
    public partial class OscillatorsPageControl : WizardPageControl
    {
        public OscillatorsPageControl()
        {
            this.InitializeComponent();
            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            this.Wizard.Wizard_Control.Title = (this.Wizard as CBProWizardEngine).Data.Language.App_Oscillator;
            // Next needs no selection on this page, so it is enabled right away.
            this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
            (this.Wizard as CBProWizardEngine).Data.Custom_Create_Mode = WizardCustomCreatePageMode.OSC;
        }
    }
}
