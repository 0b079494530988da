/*
 * Wizard page that fills its parent and, on every Show, binds its INTR configuration control to
 * the design; it sets no button state and keeps no subscriptions.
 */
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
    /// <summary>
    /// Interaction logic for MonitorINTRPageControl.xaml
    /// </summary>
    public partial class MonitorINTRPageControl : Si538xWizardPageControl
    {
        public MonitorINTRPageControl()
            : base()
        {
            this.InitializeComponent();
            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            // Binding comes after base.Show, so the base page setup has already run.
            INTR_Config_Control.Bind(this.Design);
        }
    }
}
