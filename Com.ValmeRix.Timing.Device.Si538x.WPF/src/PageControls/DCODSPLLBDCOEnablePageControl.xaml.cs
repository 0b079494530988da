/*
 * Wizard page that fills its parent and, each time it is shown, runs the base page setup and then
 * binds its DCO enable control to the design.
 */
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for DCODSPLLBDCOEnablePageControl.xaml
	/// </summary>
	public partial class DCODSPLLBDCOEnablePageControl : Si538xWizardPageControl
	{
        public DCODSPLLBDCOEnablePageControl()
            : base()
		{
			this.InitializeComponent();
            this.Sizes_To_Parent();
		}

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            // Rebinds on every Show, so the control reflects the design as it is at that moment.
            this.DCO_Enable_Control.Bind(this.Design);
        }
	}
}
