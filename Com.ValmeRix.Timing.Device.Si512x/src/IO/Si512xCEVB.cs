/*
 * Drives an evaluation board's MCU so it can power, program and configure an Si512x part over a
 * bit-banged I2C bus, and reach an Si514 on the same bus. The constructor fills the lookup tables,
 * then _Construct sets the communication mode, GPIO directions, board identity and starting
 * regulator levels. For programming, Pre_DUT_Write powers the part at levels taken from the design
 * and switches both configurable pins to I2C. Post_DUT_Write then sets those pins to input or
 * output. Si514 settings change by read-modify-write through an Si514EasyDUT register model.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Core.IO;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si514;
using Com.ValmeRix.Timing.Device.Si514.IO;
using Com.ValmeRix.Timing.Misc;
using Com.Valmerix.Utility;
using Com.ValmeRix.Timing.Device.Si514.Misc;
using Com.ValmeRix.Timing.Device.IO.Frequency;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
	// The nested tables name their bases through this alias (a simple name would be looked up in the
	// CEVB's own base while that base is being bound).
	using CEVBTables = CommonCEVB1WithTables<Si512xCEVB, Si512xDesign, Si512xCEVB.InfoTables, Si512xCEVB.BoardInfo, Si512xCEVB.I2CDevice, Si512xCEVB.RegulatorID, CEVBRegulatorVoltageID, Si512xCEVB.RegulatorInfo, Si512xCEVB.RegulatorInfoDictionary, Si512xCEVB.DummyVoltageMuxChannel, Si512xCEVB.DummyVoltageMuxInfo, Si512xCEVB.MCUSignalID, Si512xPinID, Si512xDUTSignal, Si512xDUTSignalDictionary>;

	public partial class Si512xCEVB : CommonCEVB1WithTablesAndFourStateRegulators<Si512xCEVB, Si512xDesign, Si512xCEVB.InfoTables, Si512xCEVB.BoardInfo, Si512xCEVB.I2CDevice, Si512xCEVB.RegulatorID, CEVBRegulatorVoltageID, Si512xCEVB.RegulatorInfo, Si512xCEVB.RegulatorInfoDictionary, Si512xCEVB.DummyVoltageMuxChannel, Si512xCEVB.DummyVoltageMuxInfo, Si512xCEVB.MCUSignalID, Si512xPinID, Si512xDUTSignal, Si512xDUTSignalDictionary>
	{
		/// <summary>
		/// Tables must be assigned before _Construct runs, because _Construct writes
		/// Tables.Regulators and then configures signals.
		/// </summary>
		public Si512xCEVB(Si512xMCU mcu) :
			base(mcu)
		{
			Tables = new InfoTables();
			_Construct(null);
		}

		/// <summary>
		/// Each PinModeSetting gives, for one mode, the state for the shared I2C_DUT_ENB line
		/// (DriveState) and for the pin's own IN1_ENB or IN2_ENB line (EnableState). For example,
		/// Input drives I2C_DUT_ENB to Logic1 and the pin enable to Logic0. Lookups go by PinMode,
		/// so each mode has one entry.
		/// </summary>
		private readonly static List<PinModeSetting> sc_program_or_idle_to_in1_in2_mcu_gpio = new List<PinModeSetting>()
		{
			new PinModeSetting() { PinMode = ConfigurableDUTPinMode.I2C, DriveState = SignalState.Logic0, EnableState = SignalState.Logic1 },
			new PinModeSetting() { PinMode = ConfigurableDUTPinMode.Input, DriveState = SignalState.Logic1, EnableState = SignalState.Logic0 },
			new PinModeSetting() { PinMode = ConfigurableDUTPinMode.Output, DriveState = SignalState.Logic1, EnableState = SignalState.Logic1 },
		};

		#region Basic CEVB support

		/// <summary>
		/// VDD comes up before VDDO. The power-off order is the reverse, so VDDO drops first.
		/// </summary>
		public override RegulatorID[] Regulator_Power_On_Order
		{
			get
			{
				return new RegulatorID[] { RegulatorID.VDD, RegulatorID.VDDO };
			}
		}

		public override RegulatorID[] Regulator_Power_Off_Order
		{
			get
			{
				return new RegulatorID[] { RegulatorID.VDDO, RegulatorID.VDD };
			}
		}

		public override bool DUT_Board_Has_I2C_SEL
		{
			get { return false; }
		}

		/// <summary>
		/// One byte is enough because Set_DUT_Page_And_Address only yields 0x80 through 0x92.
		/// </summary>
		protected override int Num_Address_Bytes
		{
			get { return 1; }
		}

		/// <summary>
		/// Both base-class mode switches throw. The I2C link is set up by _Construct and
		/// Enable_I2C_Mode instead.
		/// </summary>
		public override void Set_DUT_To_I2C_Mode(SignalState a0_pin_state, SignalState a1_pin_state)
		{
			throw new NotSupportedException("Si512x does not support I2C mode.");
		}

		public override void Set_DUT_To_SPI_Mode(SPIMode mode)
		{
			throw new NotSupportedException("Si512x does not support SPI mode.");
		}

		#endregion

		#region DUT Pin Mode Configuration

		/// <summary>
		/// The lookup and signal writes run inside Run_And_Log_Void under the action text. A mode
		/// missing from the table throws. I2C_DUT_ENB is shared by both pins, so the last call sets
		/// it. For example, Pin6 with Output drives I2C_DUT_ENB to Logic1, then IN2_ENB to Logic1.
		/// </summary>
		public void Set_DUT_Pin_Mode(ConfigurableDUTPin pin, ConfigurableDUTPinMode mode)
		{
			string action = $"Set DUT pin {pin} to {mode}";
			Run_And_Log_Void(action, new System.Action(() =>
			{
				PinModeSetting getter = sc_program_or_idle_to_in1_in2_mcu_gpio.Find(p => p.PinMode == mode);
				if (getter == null)
				{
					throw new Exception("Oops.");
				}

				MCUSignalID enb_signal = _Get_MCU_Signal_ID_From_DUT_Pin(pin);

				Set_MCU_Signal(MCUSignalID.I2C_DUT_ENB, getter.DriveState);
				Set_MCU_Signal(enb_signal, getter.EnableState);
			}));
		}

		#endregion

		#region Programming/Idle

		/// <summary>
		/// Communication is turned off before the rails change and turned back on only at the end.
		/// IN1 and IN2 are pulled low before power returns. If power_cycle is false, the rails are
		/// not switched off first, but their levels are still set and their enables are still
		/// asserted.
		/// </summary>
		public void Pre_DUT_Write(Si512xDesign design, bool power_cycle = true)
		{
			global::Com.ValmeRix.Timing.Misc.Log.Debug("CEVB about to be put into Programming mode.");

			Disable_I2C_Mode();

			//Shut down the VDD and VDDO power supplies to the device
			if (power_cycle)
			{
				Set_Voltage_Regulator_Enable(RegulatorID.VDD, false, false);
				Set_Voltage_Regulator_Enable(RegulatorID.VDDO, false, false);
			}

			//Pull IN1, IN2 low.
			Set_MCU_Signal(MCUSignalID.IN1, false);
			Set_MCU_Signal(MCUSignalID.IN2, false);

			//Set the VDD power supply to the required volage and set power enable to high
			CEVBRegulatorVoltageID vdd = CEVBRegulatorVoltageID.V3P30;
			CEVBRegulatorVoltageID vddo = CEVBRegulatorVoltageID.V3P30;

			// A NaN or a value of 2.5 or less selects 2.5 V. Any value above 2.5 keeps the 3.3 V
			// default, including values over 3.3. For example, 1.8 gives V2P50, while 3.0 and 5.0
			// both give V3P30.
			if (double.IsNaN(design.Config.Misc.VDD) || design.Config.Misc.VDD <= 2.5)
			{
				vdd = CEVBRegulatorVoltageID.V2P50;
			}
			else
				if (design.Config.Misc.VDD <= 3.3)
			{
				vdd = CEVBRegulatorVoltageID.V3P30;
			}

			if (double.IsNaN(design.Config.Misc.VDDO) || design.Config.Misc.VDDO <= 2.5)
			{
				vddo = CEVBRegulatorVoltageID.V2P50;
			}
			else
				if (design.Config.Misc.VDDO <= 3.3)
			{
				vddo = CEVBRegulatorVoltageID.V3P30;
			}
			// Levels are set before the enables, so each rail comes up at the level chosen for it.
			Set_Voltage_Regulator_Level(RegulatorID.VDD, vdd, true, false);
			Set_Voltage_Regulator_Level(RegulatorID.VDDO, vddo, true, false);
			Set_Voltage_Regulator_Enable(RegulatorID.VDD, true, false);
			Set_Voltage_Regulator_Enable(RegulatorID.VDDO, true, false);

			Enable_I2C_Mode();
		}

		/// <summary>
		/// ConfigureDutPins disables communication before it routes the pins.
		/// </summary>
		public void Post_DUT_Write(Si512xDesign design)
		{
			ConfigureDutPins(design);
		}

		/// <summary>
		/// Only Pin4 and Pin6 have enable lines. Any other value throws.
		/// </summary>
		private MCUSignalID _Get_MCU_Signal_ID_From_DUT_Pin(ConfigurableDUTPin pin)
		{
			switch (pin)
			{
				case ConfigurableDUTPin.Pin4:
					return MCUSignalID.IN1_ENB;
				case ConfigurableDUTPin.Pin6:
					return MCUSignalID.IN2_ENB;
				default:
					throw new Exception("ERROR: Unknown ConfigurableDUTPin in _Get_Mode_Setter().");
			}
		}

		#endregion

		#region I2C Mode

		/// <summary>
		/// MCU communication is enabled before the pins are switched. Both pins in I2C mode leave
		/// I2C_DUT_ENB at Logic0 and both pin enables at Logic1.
		/// </summary>
		public void Enable_I2C_Mode()
		{
			MCU.Enable_All_Comms();

			Set_DUT_Pin_Mode(ConfigurableDUTPin.Pin4, ConfigurableDUTPinMode.I2C);
			Set_DUT_Pin_Mode(ConfigurableDUTPin.Pin6, ConfigurableDUTPinMode.I2C);
		}

		/// <summary>
		/// Only MCU communication stops here. Pin enables and rails keep their current states.
		/// </summary>
		public void Disable_I2C_Mode()
		{
			MCU.Disable_All_Comms();
		}

		/// <summary>
		/// I2CDeviceDictionary maps these values to bus addresses 0x69 and 0x55.
		/// </summary>
		public enum I2CDevice
		{
			DUT = 0,
			Si514,
		}

		/// <summary>
		/// The register address and data byte go out in one I2C write.
		/// </summary>
		public void Write_514_Register(byte address, byte data)
		{
			I2C_Write
			(
				I2CDevice.Si514,
				address,
				data
			);
		}

		/// <summary>
		/// The register 14 write is placed between the two register 132 writes, and register 132
		/// finishes at 0x00.
		/// </summary>
		public void Disable_514()
		{
			Write_514_Register(132, (byte)0x04);
			Write_514_Register(14, (byte)0x20);
			Write_514_Register(132, (byte)0x00);
		}
		public void Enable_514()
		{
			Write_514_Register(132, (byte)0x04);
		}

		/// <summary>
		/// Every register in the model is read first, so registers that Set_Frequency leaves
		/// untouched are written back with their current device values. The model is returned with
		/// the values that were written.
		/// </summary>
		public Si514EasyDUT Set_514_Frequency(RationalFraction freq)
		{
			Si514EasyDUT edut = new Si514EasyDUT();
			Read_514_Registers(edut);

			edut.Set_Frequency(freq);
			Write_514_Edut(edut);

			return edut;
		}

		/// <summary>
		/// Uses the same read-modify-write pattern as Set_514_Frequency, changing only the
		/// calibration.
		/// </summary>
		public void Set_514_Calibration(uint value)
		{
			Si514EasyDUT edut = new Si514EasyDUT();
			Read_514_Registers(edut);

			edut.Set_Calibrate(value);
			Write_514_Edut(edut);
		}

		public byte Read_514_Register(byte address)
		{
			// The register pointer is set to the address first, then one byte is read from it.
			I2C_Write(I2CDevice.Si514, address);
			return I2C_Read(I2CDevice.Si514, 1)[0];
		}

		/// <summary>
		/// Unlike the one-argument overload, this also writes a data byte to the register before
		/// the one-byte read.
		/// </summary>
		public byte Read_514_Register(byte address, byte data)
		{
			this.I2C_Write(I2CDevice.Si514, address, data);
			return this.I2C_Read(I2CDevice.Si514, 1)[0];
		}

		/// <summary>
		/// Each register costs one address write and one read. The model's addresses are cast to
		/// byte.
		/// </summary>
		public void Read_514_Registers(Si514EasyDUT edut)
		{
			foreach (var r in edut.Registers(OfflineDUT.DUTRegisterOrder.Outputs_First))
			{
				r.New_Value = Read_514_Register((byte)r.Address);
			}
		}

		/// <summary>
		/// Every register's New_Value is written, changed or not, in the same Outputs_First order
		/// used for reading.
		/// </summary>
		public void Write_514_Edut(Si514EasyDUT edut)
		{
			foreach (var r in edut.Registers(OfflineDUT.DUTRegisterOrder.Outputs_First))
			{
				Write_514_Register((byte)r.Address, r.New_Value);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Port 2 pins 0, 1, 2 and 5 are push-pull outputs: IN2_ENB, I2C_DUT_ENB, IN1_ENB and the
		/// VDD enable. Port 3 pins 0, 2 and 3 are push-pull outputs: IN1, IN2 and the VDDO enable.
		/// The open-drain pins 2.6, 3.1, 3.4 and 3.5 are the regulator level selects.
		/// </summary>
		private void _Construct(byte? minutia_device_address)
		{
			global::Com.ValmeRix.Timing.Misc.Log.Debug("Using CEVB(MCU:" + MCU_Board_Serial_Number + ")");

			_DUT_Communication_Mode = DUTCommunicationMode.I2C;
			_DUT_Command_Mode = DUTCommandMode.Using_I2C_API;

			Supports_DUT_Mode_Config = false;

			Set_I2C_Speed(I2CSpeed.Speed100k);

			MCU.Configure_GPIO(2, 0, F32xGPIOMode.PushPullOutput);
			MCU.Configure_GPIO(2, 1, F32xGPIOMode.PushPullOutput);
			MCU.Configure_GPIO(2, 2, F32xGPIOMode.PushPullOutput);
			MCU.Configure_GPIO(2, 5, F32xGPIOMode.PushPullOutput);
			MCU.Configure_GPIO(2, 6, F32xGPIOMode.InputOrOpenDrainOutput);

			MCU.Configure_GPIO(3, 0, F32xGPIOMode.PushPullOutput);
			MCU.Configure_GPIO(3, 1, F32xGPIOMode.InputOrOpenDrainOutput);
			MCU.Configure_GPIO(3, 2, F32xGPIOMode.PushPullOutput);
			MCU.Configure_GPIO(3, 3, F32xGPIOMode.PushPullOutput);
			MCU.Configure_GPIO(3, 4, F32xGPIOMode.InputOrOpenDrainOutput);
			MCU.Configure_GPIO(3, 5, F32xGPIOMode.InputOrOpenDrainOutput);

			// Part_ID and its fallback both come from the detected board.
			Determine_Board(minutia_device_address);

			Part_ID = Board.Part_ID;

			Part_ID_Or_Fallback = Part_ID;

			#region Set Regulators to something under 3.6 volts.
			// The regulator dictionary needs this instance, so it is built here rather than in
			// InfoTables.
			Tables.Regulators = new RegulatorInfoDictionary(this);
			Set_Voltage_Regulator_Level(RegulatorID.VDD, CEVBRegulatorVoltageID.V3P30, true, false);
			Set_Voltage_Regulator_Level(RegulatorID.VDDO, CEVBRegulatorVoltageID.V3P30, true, false);
			#endregion

			this.Configure_DUT_Signals();
		}

		#endregion

		#region DUT I2C Access

		protected override void DUT_I2C_Write(params byte[] data)
		{
			I2C_Write(I2CDevice.DUT, data);
		}

		protected override byte[] DUT_I2C_Read(byte num_bytes)
		{
			return I2C_Read(I2CDevice.DUT, num_bytes);
		}

		/// <summary>
		/// Valid addresses are 0 to 0x12, offset by 0x80. For example, 0x05 becomes 0x85 and 0x12
		/// becomes 0x92, while 0x13 throws. With write_reg_byte set, the byte is sent alone as the
		/// register pointer. The byte is returned in both cases.
		/// </summary>
		protected override byte Set_DUT_Page_And_Address(uint address, bool write_reg_byte)
		{
			if (address > 0x12)
			{
				throw new ArgumentException("Invalid address for Si512x: " + address + " , max Si512x address = " + 0x12);
			}
			byte real_address = (byte)(address + 0x80);
			if (write_reg_byte)
			{
				DUT_I2C_Write(real_address);
			}
			return real_address;
		}

		#endregion

		#region Old

		/// <summary>
		/// Follows the Pre_DUT_Write sequence with a power cycle every time, except for the VDDO
		/// enable.
		/// </summary>
		internal void ApplyDesignPower(Si512xDesign design)
		{
			global::Com.ValmeRix.Timing.Misc.Log.Debug("CEVB about to be put into Programming mode.");
			Disable_I2C_Mode();

			Set_Voltage_Regulator_Enable(RegulatorID.VDD, false, false);
			Set_Voltage_Regulator_Enable(RegulatorID.VDDO, false, false);

			Set_MCU_Signal(MCUSignalID.IN1, false);
			Set_MCU_Signal(MCUSignalID.IN2, false);

			//Set the VDD power supply to the required volage and set power enable to high
			CEVBRegulatorVoltageID vdd = CEVBRegulatorVoltageID.V3P30;
			CEVBRegulatorVoltageID vddo = CEVBRegulatorVoltageID.V3P30;

			if (double.IsNaN(design.Config.Misc.VDD) || design.Config.Misc.VDD <= 2.5)
			{
				vdd = CEVBRegulatorVoltageID.V2P50;
			}
			else
				if (design.Config.Misc.VDD <= 3.3)
			{
				vdd = CEVBRegulatorVoltageID.V3P30;
			}

			if (double.IsNaN(design.Config.Misc.VDDO) || design.Config.Misc.VDDO <= 2.5)
			{
				vddo = CEVBRegulatorVoltageID.V2P50;
			}
			else
				if (design.Config.Misc.VDDO <= 3.3)
			{
				vddo = CEVBRegulatorVoltageID.V3P30;
			}
			Set_Voltage_Regulator_Level(RegulatorID.VDD, vdd, true, false);
			Set_Voltage_Regulator_Level(RegulatorID.VDDO, vddo, true, false);
			Set_Voltage_Regulator_Enable(RegulatorID.VDD, true, false);

			// VDDO is enabled only for Device_569A and Device_571A. For any other part, VDDO stays
			// off while I2C is re-enabled.
			bool vddo_enable = design.Part_ID == PartID.Device_569A || design.Part_ID == PartID.Device_571A;
			Set_Voltage_Regulator_Enable(RegulatorID.VDDO, vddo_enable, false);

			Enable_I2C_Mode();
		}

		/// <summary>
		/// Pad 9 drives Pin4 and IN1, and pad 2 drives Pin6 and IN2. An input pad also has its IN
		/// line driven high. If a pad reports both input and output, Output is applied last. If it
		/// reports neither, the pin keeps its earlier mode.
		/// </summary>
		internal void ConfigureDutPins(Si512xDesign design)
		{
			global::Com.ValmeRix.Timing.Misc.Log.Debug("CEVB about to be put in Idle for post-programming.");

			Disable_I2C_Mode();

			var i1p = design.Config.IO_Pins.Find_By_Pad_Number(9);
			if (i1p.Is_Input)
			{
				Set_DUT_Pin_Mode(ConfigurableDUTPin.Pin4, ConfigurableDUTPinMode.Input);
				Set_MCU_Signal(MCUSignalID.IN1, true);
			}
			if (i1p.Is_Output)
			{
				Set_DUT_Pin_Mode(ConfigurableDUTPin.Pin4, ConfigurableDUTPinMode.Output);
			}

			var i2p = design.Config.IO_Pins.Find_By_Pad_Number(2);
			if (i2p.Is_Input)
			{
				Set_DUT_Pin_Mode(ConfigurableDUTPin.Pin6, ConfigurableDUTPinMode.Input);
				Set_MCU_Signal(MCUSignalID.IN2, true);
			}
			if (i2p.Is_Output)
			{
				Set_DUT_Pin_Mode(ConfigurableDUTPin.Pin6, ConfigurableDUTPinMode.Output);
			}
		}

		public enum ConfigurableDUTPin
		{
			Pin4,
			Pin6,
		}

		public enum ConfigurableDUTPinMode
		{
			I2C,
			Input,
			Output,
		}

		/// <summary>
		/// Holds one row of the pin-mode table.
		/// </summary>
		private class PinModeSetting
		{
			public ConfigurableDUTPinMode PinMode;
			public SignalState DriveState;
			public SignalState EnableState;
		}

		#endregion

		#region Tables

		[Serializable]
		public enum MCUSignalID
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
			SDA,
		}

		/// <summary>
		/// Each entry gives a signal's port and pin. These agree with _Construct: for example, IN1
		/// is port 3 pin 0 and I2C_DUT_ENB is port 2 pin 1. ID0 through ID5 are not among the pins
		/// _Construct configures.
		/// </summary>
		public class MCUSignalDictionary : MCUSignalDictionaryBase
		{
			public MCUSignalDictionary() :
				base()
			{
				Add(MCUSignalID.ID0, 1, 6);
				Add(MCUSignalID.ID1, 1, 7);
				Add(MCUSignalID.ID2, 4, 0);
				Add(MCUSignalID.ID3, 4, 1);
				Add(MCUSignalID.ID4, 4, 2);
				Add(MCUSignalID.ID5, 4, 4);
				Add(MCUSignalID.I2C_DUT_ENB, 2, 1);
				Add(MCUSignalID.IN1_ENB, 2, 2);
				Add(MCUSignalID.IN2_ENB, 2, 0);
				Add(MCUSignalID.IN1, 3, 0);
				Add(MCUSignalID.IN2, 3, 2);
				Add(MCUSignalID.SCLK, 1, 2);
				Add(MCUSignalID.SDA, 1, 3);
			}
		}

		/// <summary>The board has no voltage mux.</summary>
		public enum DummyVoltageMuxChannel { }

		/// <summary>
		/// Adds nothing and only fills the voltage-mux type parameter.
		/// </summary>
		public class DummyVoltageMuxInfo : CEVBTables.VoltageMuxInfoBase { }

		[Serializable]
		public enum RegulatorID
		{
			VDD,
			VDDO,
		}

		public class RegulatorInfo : CEVBTables.MCUGPIOBasedRegulatorInfo
		{
			public RegulatorInfo() :
				base()
			{ }

			/// <summary>
			/// The three levels match the enable pin plus the two level-select pins that each
			/// regulator has.
			/// </summary>
			public override IEnumerable<CEVBRegulatorVoltageID> Levels()
			{
				yield return CEVBRegulatorVoltageID.OFF;
				yield return CEVBRegulatorVoltageID.V2P50;
				yield return CEVBRegulatorVoltageID.V3P30;
			}
		}


		/// <summary>
		/// The VDD enable is active high on port 2 pin 5. The VDDO enable is active low on port 3
		/// pin 3, so enabling VDDO drives that pin low.
		/// </summary>
		public class RegulatorInfoDictionary : CEVBTables.MCUGPIOBasedRegulatorInfoDictionaryBase
		{
			public RegulatorInfoDictionary(Si512xCEVB cevb) :
				base(cevb)
			{
				Add(Si512xCEVB.RegulatorID.VDD, new MCUGPIOBasedRegulatorEnableInfo
				{
					Port = 2,
					Pin = 5,
					Active_High = true,
				},
					new MCUGPIOBasedRegulatorVoltageLevelInfo
					{
						Port_3p3 = 2,
						Pin_3p3 = 6,
						Port_2p5 = 3,
						Pin_2p5 = 1,
					}, null);
				Add(Si512xCEVB.RegulatorID.VDDO, new MCUGPIOBasedRegulatorEnableInfo
				{
					Port = 3,
					Pin = 3,
					Active_High = false,
				},
					new MCUGPIOBasedRegulatorVoltageLevelInfo
					{
						Port_3p3 = 3,
						Pin_3p3 = 4,
						Port_2p5 = 3,
						Pin_2p5 = 5,
					}, null);
			}
		}

		/// <summary>
		/// Regulators is left unset here and is filled in _Construct.
		/// </summary>
		public class InfoTables : CEVBTables.CEVBInfoTables
		{
			public InfoTables() :
				base()
			{
				DUT_Signals = new Si512xDUTSignalDictionary();
				MCU_Signals = new MCUSignalDictionary();

				Regulator_Voltages = new RegulatorVoltageDictionary();
				Boards = new BoardInfoList();
				Devices = new I2CDeviceDictionary();
			}
		}

		/// <summary>
		/// Both devices share the bit-banged bus and are told apart only by address.
		/// </summary>
		public class I2CDeviceDictionary : I2CDeviceDictionaryBase
		{
			internal I2CDeviceDictionary() :
				base()
			{
				Add(I2CBus.Bit_Bang, I2CDevice.DUT, 0x69);
				Add(I2CBus.Bit_Bang, I2CDevice.Si514, 0x55);
			}
		}

		/// <summary>
		/// Both entries share a package, so ID_Code 11 or 18 is what separates Device_569A from
		/// Device_571A.
		/// </summary>
		public class BoardInfoList : BoardInfoListBase
		{
			public BoardInfoList() :
				base()
			{
				Add(PartID.Device_569A, "4x4_24ld_(18.0mm x 16.0mm)", 11);
				Add(PartID.Device_571A, "4x4_24ld_(18.0mm x 16.0mm)", 18);
			}

			/// <summary>
			/// The Board label joins the part name and package, for example "Device_569A
			/// 4x4_24ld_(18.0mm x 16.0mm)".
			/// </summary>
			private void Add(PartID part, string package, byte id_code)
			{
				base.Do_Add(new BoardInfo()
				{
					Part_ID = part,
					Package = package,
					Board = part.ToString() + " " + package,
					ID_Code = id_code
				});
			}
		}

		public class BoardInfo : BoardInfoBase
		{
			public BoardInfo() :
				base()
			{ }
		}

		#endregion

	}
}
