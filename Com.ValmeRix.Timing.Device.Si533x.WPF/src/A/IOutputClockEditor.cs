using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace A
{
    /// <summary>
    /// An editor of one Si533x output clock (OutputClockPanel, DividerChoicePopup), bound to the design and a clock by name.
    /// </summary>
    public interface IOutputClockEditor : IBindClock<Si533xDesign>
    {
    }
}
