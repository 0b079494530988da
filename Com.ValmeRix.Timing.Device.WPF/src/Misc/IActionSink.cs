namespace Com.ValmeRix.Timing.Device.WPF
{
    using Com.ValmeRix.Timing.WPF.Windows;

    /// <summary>
    /// The part wizards' name for a handler that is asked before a window action (see IActionHandler).
    /// </summary>
    public interface IActionSink<TAction> : IActionHandler<TAction>
    {
    }
}
