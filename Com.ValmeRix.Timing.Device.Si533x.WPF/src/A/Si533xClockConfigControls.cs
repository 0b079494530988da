/*
 * Si533x-named subclasses of the shared input mode and frequency controls; they add no behavior.
 */
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace A
{
    public class Si533xClockInputConfigModeControl : ClockInputConfigModeControl
    {
        public Si533xClockInputConfigModeControl()
        {
        }
    }

    internal class Si533xClockFrequencyControl : ClockFrequencyControl
    {
        public Si533xClockFrequencyControl()
        {
        }
    }
}
