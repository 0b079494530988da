/*
 * Describes the SiMock1 evaluation board to the shared CEVB base: which MCU port and pin carries
 * each signal, the two supply rails with their enable and level pins, the single DUT on the I2C
 * bus, and the board ID codes that map to parts. The constructor fills InfoTables, then Init_Board
 * sets the communication mode and I2C speed, configures the MCU GPIO pins, identifies the board to
 * set the part ID, builds the regulator table, sets both rails to 3.3 V and configures DUT
 * signals. DUT I2C reads and writes go to the one DUT entry on bus C0. Switching the DUT between
 * I2C and SPI modes throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
	// The nested tables name their bases through this alias (a simple name would be looked up in the
	// CEVB's own base while that base is being bound).
	using CEVBTables = CommonCEVB1WithTables<SiMock1CEVB, SiMock1Design, SiMock1CEVB.InfoTables, SiMock1CEVB.BoardInfo, SiMock1CEVB.I2CDevice, SiMock1CEVB.RegulatorID, CEVBRegulatorVoltageID, SiMock1CEVB.RegulatorInfo, SiMock1CEVB.RegulatorInfoDictionary, SiMock1CEVB.DummyVoltageMuxChannel, SiMock1CEVB.DummyVoltageMuxInfo, SiMock1CEVB.MCUSignalID, SiMock1PinID, SiMock1DUTSignal, SiMock1DUTSignalDictionary>;

	public partial class SiMock1CEVB : CommonCEVB1WithTablesAndFourStateRegulators<SiMock1CEVB, SiMock1Design, SiMock1CEVB.InfoTables, SiMock1CEVB.BoardInfo, SiMock1CEVB.I2CDevice, SiMock1CEVB.RegulatorID, CEVBRegulatorVoltageID, SiMock1CEVB.RegulatorInfo, SiMock1CEVB.RegulatorInfoDictionary, SiMock1CEVB.DummyVoltageMuxChannel, SiMock1CEVB.DummyVoltageMuxInfo, SiMock1CEVB.MCUSignalID, SiMock1PinID, SiMock1DUTSignal, SiMock1DUTSignalDictionary>
	{
		#region Types
		/// <summary>
		/// MCU-side signals; MCUSignalDictionary maps each member to a port and pin.
		/// </summary>
		[Serializable]
		public enum MCUSignalID : int
		{
			ID0,
			ID1,
			ID2,
			ID3,
			ID4,
			ID5,
			I2C_DUT_ENB,
			IN1_ENB,
			IN2_ENB,
			IN1,
			IN2,
			SCLK,
			SDA
		}

		/// <summary>
		/// The two DUT supply rails; VDD powers on first and off last, per the order properties
		/// below.
		/// </summary>
		[Serializable]
		public enum RegulatorID : int
		{	
			VDD,
			VDDO
		}

		public class RegulatorInfo : CEVBTables.MCUGPIOBasedRegulatorInfo
		{
			public RegulatorInfo() : base()
			{
			}

			/// <summary>
			/// Selectable rail voltages in ascending order; the level info below carries select
			/// pins only for the 3.3 V and 2.5 V settings.
			/// </summary>
			public override IEnumerable<CEVBRegulatorVoltageID> Levels()
			{
				yield return CEVBRegulatorVoltageID.V1P80;
				yield return CEVBRegulatorVoltageID.V2P50;
				yield return CEVBRegulatorVoltageID.V3P30;
			}
		}

		public class RegulatorInfoDictionary : CEVBTables.MCUGPIOBasedRegulatorInfoDictionaryBase
		{
			public RegulatorInfoDictionary(SiMock1CEVB cevb) : base(cevb)
			{
				// Each rail gets an enable pin and two level-select pins; VDD's enable at port 2
				// pin 5 is active-high, while VDDO's at port 3 pin 3 is active-low, so VDDO is
				// switched on by driving that pin low.
				MCUGPIOBasedRegulatorEnableInfo reg_en;

				reg_en = new MCUGPIOBasedRegulatorEnableInfo() { Port = 2, Pin = 5, Active_High = true };
				base.Add(SiMock1CEVB.RegulatorID.VDD, reg_en, new MCUGPIOBasedRegulatorVoltageLevelInfo() { Port_3p3 = 2, Pin_3p3 = 6, Port_2p5 = 3, Pin_2p5 = 1 });

				reg_en = new MCUGPIOBasedRegulatorEnableInfo() { Port = 3, Pin = 3, Active_High = false };
				base.Add(SiMock1CEVB.RegulatorID.VDDO, reg_en, new MCUGPIOBasedRegulatorVoltageLevelInfo() { Port_3p3 = 3, Pin_3p3 = 4, Port_2p5 = 3, Pin_2p5 = 5 });
			}
		}

		public enum I2CDevice : int
		{
			DUT,
		}

		public class I2CDeviceDictionary : I2CDeviceDictionaryBase
		{
			internal I2CDeviceDictionary()
			{
				// The DUT is the only I2C device, at 0x69 on bus C0; DUT_I2C_Write and
				// DUT_I2C_Read reach it through this entry.
				base.Add(I2CBus.C0, SiMock1CEVB.I2CDevice.DUT, 0x69);
			}
		}

		/// <summary>The board has no voltage mux.</summary>
		public enum DummyVoltageMuxChannel { }

		public class DummyVoltageMuxInfo : CEVBTables.VoltageMuxInfoBase
		{
			public DummyVoltageMuxInfo() : base()
			{
			}
		}

		public class BoardInfo : BoardInfoBase
		{
			public BoardInfo() : base()
			{
			}
		}

		public class BoardInfoList : BoardInfoListBase
		{
			public BoardInfoList() : base()
			{
				string p;

				// Both supported parts share the QSOP-24 package and differ only by their board ID
				// code.
				p = "QSOP-24";
				this.Do_Add(PartID.Si2120, p, 0x0B);
				this.Do_Add(PartID.Si2122, p, 0x12);
			}

			private void Do_Add(Com.ValmeRix.Timing.Device.Misc.PartID part_id, String package, byte id_code)
			{
				BoardInfo bi;

				bi = new BoardInfo();
				bi.Part_ID = part_id;
				bi.Package = package;
				// The board name joins part and package; for example, Si2120 gives
				// "Si2120-QSOP-24".
				bi.Board = part_id.ToString() + "-" + package;
				bi.ID_Code = id_code;
				Do_Add(bi);
			}
		}

		public class MCUSignalDictionary : MCUSignalDictionaryBase
		{
			public MCUSignalDictionary() : base()
			{
				// Of these, the enable and IN lines (port 2 pins 0 to 2, port 3 pins 0 and 2) are
				// the ones Init_Board sets as push-pull outputs.
				base.Add(MCUSignalID.ID0, 1, 6);
				base.Add(MCUSignalID.ID1, 1, 7);
				base.Add(MCUSignalID.ID2, 4, 0);
				base.Add(MCUSignalID.ID3, 4, 1);
				base.Add(MCUSignalID.ID4, 4, 2);
				base.Add(MCUSignalID.ID5, 4, 4);
				base.Add(MCUSignalID.I2C_DUT_ENB, 2, 1);
				base.Add(MCUSignalID.IN1_ENB, 2, 2);
				base.Add(MCUSignalID.IN2_ENB, 2, 0);
				base.Add(MCUSignalID.IN1, 3, 0);
				base.Add(MCUSignalID.IN2, 3, 2);
				base.Add(MCUSignalID.SCLK, 1, 2);
				base.Add(MCUSignalID.SDA, 1, 3);				
			}
		}

		public class InfoTables : CEVBTables.CEVBInfoTables
		{
			public InfoTables() : base()
			{
				// Regulators is left unset here; Init_Board fills it in after the board is
				// identified.
				this.DUT_Signals = new SiMock1DUTSignalDictionary();
				this.MCU_Signals = new MCUSignalDictionary();
				this.Regulator_Voltages = new RegulatorVoltageDictionary();
				this.Boards = new BoardInfoList();
				this.Devices = new I2CDeviceDictionary();
			}
		}
		#endregion Types

		/// <summary>
		/// Init_Board assigns Tables.Regulators, so Tables has to exist before it runs.
		/// </summary>
		public SiMock1CEVB(SiMock1CEVBMCU mcu) : base(mcu)
		{
			Tables = new InfoTables();
			Init_Board();
		}

		/// <summary>
		/// Each call returns a new array; power-off runs in the reverse order, so VDDO goes off
		/// before VDD.
		/// </summary>
		public override RegulatorID[] Regulator_Power_On_Order { get { return new RegulatorID[]{ RegulatorID.VDD, RegulatorID.VDDO }; } }
		public override RegulatorID[] Regulator_Power_Off_Order { get { return new RegulatorID[]{ RegulatorID.VDDO, RegulatorID.VDD }; } }

		public override Boolean DUT_Board_Has_I2C_SEL { get { return false; } }

		protected override Int32 Num_Address_Bytes { get { return 1; } }

		public override void Set_DUT_To_I2C_Mode(SignalState a0_pin_state, SignalState a1_pin_state)
		{
			// Consistent with DUT_Board_Has_I2C_SEL and Supports_DUT_Mode_Config both being false.
			throw new NotSupportedException("There are no DUT mode configuration pins on this DUT EVB");
		}

        public override void Set_DUT_To_SPI_Mode(SPIMode mode)
        {
			throw new NotSupportedException("This board doesn't support switching the DUT between I2C and SPI");
		}

		/// <summary>
		/// id_or_null is passed on to Determine_Board; the constructor calls this with none.
		/// </summary>
		private void Init_Board(byte? id_or_null = null)
		{
            Logger.Instance.Debug("MCU serial: " + this.MCU_Board_Serial_Number);

			_DUT_Communication_Mode = DUTCommunicationMode.NVMUnit8BitI2C;
			_DUT_Command_Mode = DUTCommandMode.Basic;
			this.Supports_DUT_Mode_Config = false;
			this.Set_I2C_Speed(I2CSpeed.Speed100k);

			// Port 2 pins 0 to 2 drive the IN and I2C enables and pin 5 drives VDD's enable; pin
			// 6, VDD's 3.3 V select, is left open-drain.
			this.MCU.Configure_GPIO(2, 0, F32xGPIOMode.PushPullOutput);
			this.MCU.Configure_GPIO(2, 1, F32xGPIOMode.PushPullOutput);
			this.MCU.Configure_GPIO(2, 2, F32xGPIOMode.PushPullOutput);
			this.MCU.Configure_GPIO(2, 5, F32xGPIOMode.PushPullOutput);
			this.MCU.Configure_GPIO(2, 6, F32xGPIOMode.InputOrOpenDrainOutput);

			// Port 3 pins 0 and 2 drive IN1 and IN2, and pin 3 is VDDO's enable; pins 1, 4 and 5
			// are regulator level selects, set open-drain.
			this.MCU.Configure_GPIO(3, 0, F32xGPIOMode.PushPullOutput);
			this.MCU.Configure_GPIO(3, 1, F32xGPIOMode.InputOrOpenDrainOutput);
			this.MCU.Configure_GPIO(3, 2, F32xGPIOMode.PushPullOutput);
			this.MCU.Configure_GPIO(3, 3, F32xGPIOMode.PushPullOutput);
			this.MCU.Configure_GPIO(3, 4, F32xGPIOMode.InputOrOpenDrainOutput);
			this.MCU.Configure_GPIO(3, 5, F32xGPIOMode.InputOrOpenDrainOutput);

			this.Determine_Board(id_or_null);
			// Part_ID and Part_ID_Or_Fallback both take the part of the board found just above.
			this.Part_ID_Or_Fallback = this.Part_ID = this.Board.Part_ID;

			// The regulator table is built only once the board is known; both rails are then set
			// to 3.3 V in power-on order, VDD first.
			this.Tables.Regulators = new RegulatorInfoDictionary(this);
			this.Set_Voltage_Regulator_Level(SiMock1CEVB.RegulatorID.VDD, CEVBRegulatorVoltageID.V3P30, true, false);
			this.Set_Voltage_Regulator_Level(SiMock1CEVB.RegulatorID.VDDO, CEVBRegulatorVoltageID.V3P30, true, false);
			
			// DUT signal setup comes last, after both rails are set.
			this.Configure_DUT_Signals();
		}

		protected override void DUT_I2C_Write(params byte[] data)
		{
			I2C_Write(SiMock1CEVB.I2CDevice.DUT, data);
		}

		protected override byte[] DUT_I2C_Read(byte num_bytes)
		{
			return I2C_Read(SiMock1CEVB.I2CDevice.DUT, num_bytes);
		}

		protected override byte Set_DUT_Page_And_Address(UInt32 address, Boolean write_reg_byte)
		{
			return base.Set_DUT_Page_And_Address(address, write_reg_byte);
		}
	}
}
