namespace A
{
	using Com.ValmeRix.Timing.WPF.Windows;

	/// <summary>
	/// The service wizards' name for a handler that is asked before a window action (see IActionHandler).
	/// </summary>
	public interface TZL<TAction> : IActionHandler<TAction>
	{
	}
}
