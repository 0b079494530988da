using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// Board interface used to drive and read pins on the device under test.
    /// </summary>
    public interface ISi55xxEVB : ICommonEVB1WithTables
    {
        // Functions involving DUT pins (as opposed to functions involving the EVB pins).

        void Set_DUT_Signal(Si55xxPinID signal_id, bool state);
        /// <summary>
        /// Same as the bool overload, but takes a full signal state.
        /// </summary>
        void Set_DUT_Signal(Si55xxPinID signal_id, SignalState state);
        SignalState Read_DUT_Signal(Si55xxPinID signal_id);
        /// <summary>
        /// Sets a DUT pin's GPIO mode; call this before driving or reading the pin.
        /// </summary>
        void Configure_DUT_Signal(Si55xxPinID signal_id, F32xGPIOMode mode);
    }
}
