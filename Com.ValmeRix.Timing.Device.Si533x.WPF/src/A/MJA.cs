using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace A
{
    /// <summary>
    /// An editor of one Si533x output clock (OutputClockPanel, FHA), bound to the design and a clock by name.
    /// </summary>
    public interface MJA : IBindClock<Si533xDesign>
    {
    }
}
