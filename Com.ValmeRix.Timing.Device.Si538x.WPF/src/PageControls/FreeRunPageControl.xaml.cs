/*
 * Wizard page for free-run settings that fills its parent and enables Next unconditionally. Each
 * Show rebinds the free-run control to the current design.
 */
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using static Com.ValmeRix.Timing.Device.Si538x.Data.Si538xExtensions;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
    public partial class FreeRunPageControl : Si538xWizardPageControl
    {
        public FreeRunPageControl()
        {
            InitializeComponent();

            Sizes_To_Parent();
        }
        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;

            // Binding happens on every visit, not just the first, so the control follows the
            // current design.
            Free_Run_Control.Bind(Design);
        }
    }
}
