/*
 * Shows the wizard's busy page: each time it is displayed it clears the header and disables Next
 * and Previous, while the engine sets its message text.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.Services.Common.WizardPages {
	public partial class BusyPageControl : ServiceWizardPageControl {
		public BusyPageControl() {
			InitializeComponent();
		}

		public override void Show(WizardShowPageMode mode) {
			base.Show(mode);
			Wizard.Set_Header(string.Empty,null);
			Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;
			Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;
		}
	}
}
