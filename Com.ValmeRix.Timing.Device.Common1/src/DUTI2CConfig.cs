/*
 * Holds a device's I2C address and the states of its A0 and A1 pins.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public class DUTI2CConfig
    {
        public byte Address;
        public SignalState A0, A1;
    }
}
