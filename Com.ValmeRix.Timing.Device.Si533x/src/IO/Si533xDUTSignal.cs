/*
 * Represents one Si533x DUT signal keyed by its pin ID and marks which pins belong to the serial
 * communication interface.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    using T = Si533xDUTSignal;

    public class Si533xDUTSignal : DUTSignal<Si533xPinID>
    {
        public Si533xDUTSignal()
        {
        }

        public override bool Is_Comm_Pin
        {
            get 
            { 
                // Only these five pins count as communication pins, and every other pin ID returns
                // false, so a new comm pin must be added here explicitly.
                return (ID == Si533xPinID.SCLK ||
                    ID == Si533xPinID.A1_SDO ||
                    ID == Si533xPinID.SDA_SDIO ||
                    ID == Si533xPinID.A0_CS ||
                    ID == Si533xPinID.I2C_SEL);
            }
        }

    }
}
