/*
 * Supplies display names for SiMock2 pins in a signal dictionary keyed by SiMock2PinID.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    public class SiMock2DUTSignalDictionary : DUTSignalDictionary<SiMock2PinID, SiMock2DUTSignal>
	{
        public SiMock2DUTSignalDictionary() : base()
		{
		}
		
		// This label is for the GUI specifically
		protected override string GUI_Label( SiMock2PinID id )
		{
			// Seven IDs get short or reworded labels, for example A1_SDO shows as "SDO" and OE_2
			// as "OE 2"; any other ID, such as SCLK, falls back to its enum name.
			switch ( id )
			{
				case SiMock2PinID.A1_SDO :		return "SDO";
				case SiMock2PinID.A0_CS :		return "CS";

				case SiMock2PinID.OE_0 : 		return "OE 0";
				case SiMock2PinID.OE_1 :		return "OE 1";
				case SiMock2PinID.OE_2 :		return "OE 2";
				case SiMock2PinID.OE_3 :		return "OE 3";

				case SiMock2PinID.SDA_SDIO :		return "SDA/SDIO";
			}

			// fall back
			return id.ToString();
		}
	}
}
