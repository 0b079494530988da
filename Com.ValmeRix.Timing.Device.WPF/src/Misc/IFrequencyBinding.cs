/*
 * Binds to one clock frequency, or to a named clock in a design list.
 */
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    public interface IFrequencyBinding
    {
        void Bind(IClockFrequency clock_data);

        void Bind(IDesignClockConfigList designClockList, string clock_name);
    }
}
