/*
 * Wizard page for the ClassifyRequestor step. Each Show clears the header, enables Previous only
 * when ZRL.CZ(WXK.Unlocked) is true, disables Next and binds classification_control to the shared
 * Prefs.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using A;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.WizardPages
{
	public partial class ClassificationPageControl : PNWizardPageControl
	{
		public ClassificationPageControl()
		{
			this.InitializeComponent();
		}

		public override void Show(Com.ValmeRix.Timing.WPF.Wizard.WizardShowPageMode mode)
		{
			base.Show(mode);
			base.Wizard.Set_Header(string.Empty, null);
			base.Wizard.Set_Button_Enable(Com.ValmeRix.Timing.WPF.Wizard.WizardButtonID.Previous, ZRL.CZ(WXK.Unlocked));
			base.Wizard[Com.ValmeRix.Timing.WPF.Wizard.WizardButtonID.Next] = WizardButtonState.Disabled;
			this.classification_control.Bind(base.Prefs);
		}
	}
}
