using Com.ValmeRix.Timing.ClockBuilderApp.Wizard;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
	/// <summary>
	/// The name the callers give the wizard window's bridge (PartWizardBridgeWindow).
	/// </summary>
	class PartWizardBridge : PartWizardBridgeWindow
	{
		internal PartWizardBridge(PartWizardWindow win) : base(win)
		{
		}
	}
}
