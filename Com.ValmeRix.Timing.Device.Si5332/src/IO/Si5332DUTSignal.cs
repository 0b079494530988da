/*
 * Decides which Si5332 pins count as communication pins. Is_Comm_Pin is true only for the five
 * select pins listed in its switch.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332DUTSignal : DUTSignal<Si5332PinID>
    {
        // constructor
        public Si5332DUTSignal()
            : base()
        {
        }

        // calcluated properties
        public override bool Is_Comm_Pin
        {
            get
            {
                switch (ID)
                {
                    case Si5332PinID.I2C_ADDRX_SEL:
                    case Si5332PinID.C0C1_IN_SEL:
                    case Si5332PinID.A2A3_IN_SEL:
                    case Si5332PinID.A4A5_IN_SEL:
                    case Si5332PinID.C4C5_IN_SEL: return true;
                }

                // Every other pin ID falls through to here, including the input clocks and the
                // control pins.
                return false;
            }
        }
    }
}
