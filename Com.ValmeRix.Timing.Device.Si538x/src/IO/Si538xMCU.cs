/*
 * Adapts the shared MCU base to the Si538x, passing either a USB device or an offline flag to the
 * base, and requires firmware 1.60 for generic SPI.
 */
using System;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    [Serializable]
    public class Si538xMCU : CommonMCU1
    {
        public Si538xMCU(USBXpressDevice usb)
            : base(usb)
        {
        }

        public Si538xMCU(bool offline)
            : base(offline)
        {
        }

        public override Version Version_Required_For_Generic_SPI()
        {
            // The minor part is 60, so in a Version comparison this ranks above 1.9, not equal to
            // 1.6.
            return new Version(1, 60);
        }
    }
}
