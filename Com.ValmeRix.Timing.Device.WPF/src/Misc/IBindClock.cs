using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// Binds a control to one named clock within a design.
    /// </summary>
    public interface IBindClock<TDesign>
        where TDesign : ISingleDeviceDesign
    {
        void Bind(TDesign design, string clock_name);
        object Tag { get; set; }
    }

    /// <summary>
    /// The non-generic face of the clock-bound controls, which implement both.
    /// </summary>
    public interface IBindClock
    {
    }
}
