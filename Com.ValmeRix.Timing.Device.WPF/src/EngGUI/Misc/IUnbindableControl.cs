namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
    /// <summary>
    /// An EVB control that releases its bindings when Unbind is called: the EVB pages' name for
    /// A.IUnbindable.
    /// </summary>
    public interface IUnbindableControl : A.IUnbindable
    {
    }
}
