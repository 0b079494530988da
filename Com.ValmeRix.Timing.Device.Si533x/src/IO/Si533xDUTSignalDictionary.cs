/*
 * Holds the Si533x DUT signals keyed by pin ID and supplies the label each pin shows in the user
 * interface.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    using T = Si533xDUTSignalDictionary;

    public class Si533xDUTSignalDictionary : DUTSignalDictionary< Si533xPinID, Si533xDUTSignal>
    {
        public Si533xDUTSignalDictionary()
        {
        }

        protected override string GUI_Label(Si533xPinID id)
        {
            // Pins whose enum names join two shared functions with an underscore get a slash
            // instead; for example, A1_SDO becomes "A1/SDO". The OE cases return the same text
            // ToString would give.
            switch (id)
            {
                case Si533xPinID.A1_SDO: return "A1/SDO";
                case Si533xPinID.A0_CS: return "A0/CS";
                case Si533xPinID.OE_0: return "OE_0";
                case Si533xPinID.OE_1: return "OE_1";
                case Si533xPinID.OE_2: return "OE_2";
                case Si533xPinID.OE_3: return "OE_3";
                case Si533xPinID.SDA_SDIO: return "SDA/SDIO";
            }

            // Any pin not matched above, such as SCLK or I2C_SEL, falls back to its enum member
            // name unchanged.
            return id.ToString();
        }
    }
}
