/*
 * Fills the board's DUT signal table with a default pin layout chosen by the part ID, or the
 * fallback ID if none is reported. A single private method switches on that ID and adds one entry
 * per pin to Tables.DUT_Signals. Each entry holds a pin ID, an empty string, four numbers, a
 * direction, a logic mode and a GPO drive mode. Part IDs share layouts in four groups, and any
 * other ID throws. The nested LogicMode class gives the two Misc.LogicMode values the short names
 * Normal and Inverted that those entries use.
 */
using ApplicationLogicException = Com.ValmeRix.Timing.Misc.InternalErrorException;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Measurement;
using Com.ValmeRix.Timing.Device.Common1.IO;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
	{
	public partial class Si538xCEVB 
		:
		CommonCEVB1WithTablesAndFourStateRegulators<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>
		,
		ISi538xEVB
		{
		// The names this default signal table gives the two logic modes.
		private static class LogicMode
		{
			/// <summary>
			/// The enum must be fully qualified here: inside Si538xCEVB the simple name LogicMode
			/// binds to this nested class, so Normal maps to Active_High and Inverted to
			/// Active_Low.
			/// </summary>
			public const Com.ValmeRix.Timing.Misc.LogicMode Normal = Com.ValmeRix.Timing.Misc.LogicMode.Active_High;
			public const Com.ValmeRix.Timing.Misc.LogicMode Inverted = Com.ValmeRix.Timing.Misc.LogicMode.Active_Low;
		}

		/// <summary>
		/// Only adds entries. It neither clears the table nor checks what is already there, so a
		/// second call passes the same pin IDs to the table's Add again.
		/// </summary>
		private void AddDefaultDUT_Signals_Si5380() {
			// Every case writes into this one board-owned table, not into a local copy.
			var signals = Tables.DUT_Signals;
			switch (Part_ID_Or_Fallback) {
			  case PartID.Si5380_A1:
			    { // Schematic name part 0, part 1, part 2, part 3
			    // In every case the same four serial-bus pins come first, each with a null logic
			    // mode and a null GPO mode. In group 0 the fifth number is 6 minus the fourth:
			    // SCLK gets 6 - 0 = 6 and A0_CS gets 6 - 3 = 3.
			    signals.Add(Si538xPinID.SCLK, "", 0, 0, 6, 0, SignalDirection.Input, null, null);
			    signals.Add(Si538xPinID.A1_SDO, "", 0, 1, 5, 0, SignalDirection.Output, null, null);
			    signals.Add(Si538xPinID.SDA_SDIO, "", 0, 2, 4, 0, SignalDirection.Input, null, null);
			    signals.Add(Si538xPinID.A0_CS, "", 0, 3, 3, 0, SignalDirection.Input, null, null);

			    // The fifth number follows the same kind of pattern in the other groups: 38 minus
			    // the fourth number in group 2 (LOL: 38 - 3 = 35) and 30 minus it in group 3
			    // (OE_0: 30 - 0 = 30). Inputs get PushPull and outputs get a null GPO mode.
			    // I2C_SEL and both IN_SEL pins are marked Inverted.
			    signals.Add(Si538xPinID.LOL, "", 2, 3, 35, 0, SignalDirection.Output, LogicMode.Normal, null);
			    signals.Add(Si538xPinID.RST, "", 2, 4, 34, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.I2C_SEL, "", 2, 5, 33, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.INTR, "", 2, 6, 32, 0, SignalDirection.Output, LogicMode.Normal, null); 


			    signals.Add(Si538xPinID.OE_0, "", 3, 0, 30, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.IN_SEL0, "", 3, 1, 29, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.IN_SEL1, "", 3, 2, 28, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.LOS_XAXB, "", 3, 3, 27, 0, SignalDirection.Output, LogicMode.Normal, null);
			    break;
			}
			  // This layout matches the Si5380 one, plus four LOS pins: LOS_2 and LOS_3 at group 2
			  // positions 0 and 1 (38 and 37), and LOS_0 and LOS_1 at group 3 positions 4 and 5
			  // (26 and 25).
			  case PartID.Si5341_A1:
			  case PartID.Si5345_A1:
			  case PartID.Si5342_A1:
			  case PartID.Si5383_A1:
			    { // Schematic name part 0, part 1, part 2, part 3
			    signals.Add(Si538xPinID.SCLK, "", 0, 0, 6, 0, SignalDirection.Input, null, null);
			    signals.Add(Si538xPinID.A1_SDO, "", 0, 1, 5, 0, SignalDirection.Output, null, null);
			    signals.Add(Si538xPinID.SDA_SDIO, "", 0, 2, 4, 0, SignalDirection.Input, null, null);
			    signals.Add(Si538xPinID.A0_CS, "", 0, 3, 3, 0, SignalDirection.Input, null, null);

			    signals.Add(Si538xPinID.LOS_2, "", 2, 0, 38, 0, SignalDirection.Output, LogicMode.Normal, null);
			    signals.Add(Si538xPinID.LOS_3, "", 2, 1, 37, 0, SignalDirection.Output, LogicMode.Normal, null);
			    signals.Add(Si538xPinID.LOL, "", 2, 3, 35, 0, SignalDirection.Output, LogicMode.Normal, null);
			    signals.Add(Si538xPinID.RST, "", 2, 4, 34, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.I2C_SEL, "", 2, 5, 33, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.INTR, "", 2, 6, 32, 0, SignalDirection.Output, LogicMode.Normal, null); 


			    signals.Add(Si538xPinID.OE_0, "", 3, 0, 30, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.IN_SEL0, "", 3, 1, 29, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.IN_SEL1, "", 3, 2, 28, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.LOS_0, "", 3, 4, 26, 0, SignalDirection.Output, LogicMode.Normal, null);
			    signals.Add(Si538xPinID.LOS_1, "", 3, 5, 25, 0, SignalDirection.Output, LogicMode.Normal, null);
			    signals.Add(Si538xPinID.LOS_XAXB, "", 3, 3, 27, 0, SignalDirection.Output, LogicMode.Normal, null);
			    break;
			}
			  // These parts get exactly the same entries as the Si5380 case, in the same order.
			  case PartID.Si5342_B:
			  case PartID.Si5340_D:
			  case PartID.Si53400_EVB:
			  case PartID.Si53404_EVB:
			    { // Schematic name part 0, part 1, part 2, part 3
			    signals.Add(Si538xPinID.SCLK, "", 0, 0, 6, 0, SignalDirection.Input, null, null);
			    signals.Add(Si538xPinID.A1_SDO, "", 0, 1, 5, 0, SignalDirection.Output, null, null);
			    signals.Add(Si538xPinID.SDA_SDIO, "", 0, 2, 4, 0, SignalDirection.Input, null, null);
			    signals.Add(Si538xPinID.A0_CS, "", 0, 3, 3, 0, SignalDirection.Input, null, null);

			    signals.Add(Si538xPinID.LOL, "", 2, 3, 35, 0, SignalDirection.Output, LogicMode.Normal, null);
			    signals.Add(Si538xPinID.RST, "", 2, 4, 34, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.I2C_SEL, "", 2, 5, 33, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.INTR, "", 2, 6, 32, 0, SignalDirection.Output, LogicMode.Normal, null); 


			    signals.Add(Si538xPinID.OE_0, "", 3, 0, 30, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.IN_SEL0, "", 3, 1, 29, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.IN_SEL1, "", 3, 2, 28, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.LOS_XAXB, "", 3, 3, 27, 0, SignalDirection.Output, LogicMode.Normal, null);
			    break;
			}
			  // The Si5347 layout differs. LOL_B takes LOL's slot (2,3), INTR moves to (2,4),
			  // LOS_XAXB moves to (2,6) and RST moves to (3,1). OE_1 and LOL_A fill (3,2) and
			  // (3,3). No IN_SEL pins are added.
			  case PartID.Si5347_A1:
			  case PartID.Si5347_B:
			    { // Schematic name part 0, part 1, part 2, part 3
			    signals.Add(Si538xPinID.SCLK, "", 0, 0, 6, 0, SignalDirection.Input, null, null);
			    signals.Add(Si538xPinID.A1_SDO, "", 0, 1, 5, 0, SignalDirection.Output, null, null);
			    signals.Add(Si538xPinID.SDA_SDIO, "", 0, 2, 4, 0, SignalDirection.Input, null, null);
			    signals.Add(Si538xPinID.A0_CS, "", 0, 3, 3, 0, SignalDirection.Input, null, null);

			    signals.Add(Si538xPinID.LOL_B, "", 2, 3, 35, 0, SignalDirection.Output, LogicMode.Normal, null);
			    signals.Add(Si538xPinID.INTR, "", 2, 4, 34, 0, SignalDirection.Output, LogicMode.Normal, null); 
			    signals.Add(Si538xPinID.I2C_SEL, "", 2, 5, 33, 0, SignalDirection.Input, LogicMode.Inverted, GPOMode.PushPull);
			    signals.Add(Si538xPinID.LOS_XAXB, "", 2, 6, 32, 0, SignalDirection.Output, LogicMode.Normal, null);


			    signals.Add(Si538xPinID.OE_0, "", 3, 0, 30, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.RST, "", 3, 1, 29, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.OE_1, "", 3, 2, 28, 0, SignalDirection.Input, LogicMode.Normal, GPOMode.PushPull);
			    signals.Add(Si538xPinID.LOL_A, "", 3, 3, 27, 0, SignalDirection.Output, LogicMode.Normal, null);
			    break;
			  }
			// Any other ID, including a fallback ID not listed above, throws before a single entry
			// is added, so the table stays as it was.
			default:
				throw new ApplicationLogicException("addDefaultDUTsignals: programmer error: <${0}> (or unk) not supported", new object[] { Part_ID_Or_Fallback });
			}
		}
	}



	}
