using System;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// Serializable so a board instance can be persisted or passed along with the objects that hold
    /// it.
    /// </summary>
    [Serializable]
    public class Si55xxCEVBMCU : CommonMCU1
    {
        public Si55xxCEVBMCU(USBXpressDevice usb)
            : base(usb)
        {
        }
        public Si55xxCEVBMCU(bool offline)
            : base(offline)
        {
        }
        /// <summary>
        /// Returns 0.0, so any firmware version meets the requirement for generic SPI.
        /// </summary>
        public override Version Version_Required_For_Generic_SPI()
        {
            return new Version(0,0);
        }
    }
}
