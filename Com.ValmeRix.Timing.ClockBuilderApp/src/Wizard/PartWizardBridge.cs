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

	/// <summary>The wizard window's bridge (PartWizardBridge) under the name the welcome page gives it.</summary>
	class CBProWizardHostBridge : PartWizardBridge
	{
		internal CBProWizardHostBridge(PartWizardWindow win) : base(win)
		{
		}
	}

	/// <summary>The wizard window's bridge (PartWizardBridge) under the name the modal design editor gives it.</summary>
	class AppPartWizardBridge : PartWizardBridge
	{
		internal AppPartWizardBridge(PartWizardWindow win) : base(win)
		{
		}
	}

	/// <summary>The wizard window's bridge (PartWizardBridge) under the name the welcome page's board panel gives it.</summary>
	class CBWizardBridgeForOnlyOpenTheGUI : PartWizardBridge
	{
		internal CBWizardBridgeForOnlyOpenTheGUI(PartWizardWindow win) : base(win)
		{
		}
	}

	/// <summary>The wizard window's bridge (PartWizardBridge) under the name the new-design device page gives it.</summary>
	class Si538x_WPF_PartWizardToCBProEngineBridge : PartWizardBridge
	{
		internal Si538x_WPF_PartWizardToCBProEngineBridge(PartWizardWindow win) : base(win)
		{
		}
	}
}
