using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
    /// <summary>
    /// Both classes add no members to their base controls.
    /// </summary>
    public class OHA : ClockInputConfigModeControl
    {
        public OHA()
        {
        }
    }

    internal class GHA : ClockFrequencyControl
    {
        public GHA()
        {
        }
    }
}
