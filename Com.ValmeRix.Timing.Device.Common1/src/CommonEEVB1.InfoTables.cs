/*
 * Holds the board's lookup tables and the board-level routines that read and write through them.
 * An InfoTables instance gathers the I2C device registry, the EEPROM map, the expander
 * connections, the regulators, the regulator voltages and the voltage and current muxes. The batch
 * routines read this shared Tables state and call per-item helpers in dictionary order: EEPROM
 * defaults, calibration, non-volatile save and reset to 3.3. The DUT daughterboard is identified
 * in one of three ways, picked by Board_Identification_Type. The part ID also gets a fallback
 * value here, for when the part itself reports none.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	using RegulatorInfo = CommonEEVB1.RegulatorInfo;
	using I2CDevice = CommonEEVB1.I2CDevice;

	public abstract partial class CommonEEVB1<
		TDesign,
		TRegulatorID,
		TDUTSignalID,
		TDUTSignal,
		TDUTSignalDictionary,
		TDUTBoardInfo,
		TDUTBoardList,
		TDUTBoardActualInfo> : CommonEVB1WithTables<TDesign,
									CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.InfoTables,
									CommonEEVB1.I2CDevice, CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>, ICommonEEVB1
		where TDesign : ISingleDeviceDesign
		where TRegulatorID : struct
		where TDUTSignalID : struct
		where TDUTSignal : DUTSignal<TDUTSignalID>, new()
		where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new()
		where TDUTBoardInfo : CommonEEVB1.DUTBoardInfo
		where TDUTBoardList : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
		where TDUTBoardActualInfo : CommonEEVB1.DUTBoardActualInfo
	{
		/// <summary>
		/// Explicit interface member that reads and writes the class's own Fast_Mode, so callers
		/// holding only ICommonEEVB1 reach the same value.
		/// </summary>
		int ICommonEEVB1.Fast_Mode { get { return Fast_Mode; } set { Fast_Mode = value; } }

		protected override void Adjust_Part_ID_And_Set_DUT_ID()
		{
			// The base runs first, so Part_ID and Board_ID already hold their adjusted values
			// before the fallback is picked below.
			base.Adjust_Part_ID_And_Set_DUT_ID();
			// -we are using the Board_ID to use the safest settings on the part ID. That causes MCU/Mezzanine design to get -1 at a part ID, use 51 instead.
			if (Part_ID == PartID.Unspecified || Part_ID == PartID.NoDevice)
			{
				// Example: Part_ID is NoDevice and Board_ID is a real ID, so the fallback becomes
				// Board_ID. If Board_ID is also NoDevice or Unspecified, the fallback is 51. A
				// valid Part_ID is always copied unchanged.
				if (Board_ID != PartID.NoDevice && Board_ID != PartID.Unspecified)
				{
					Part_ID_Or_Fallback = Board_ID;
				}
				else Part_ID_Or_Fallback = (PartID)51;
			}
			else Part_ID_Or_Fallback = Part_ID;
		}


		/// <summary>
		/// Picks the identification path from Board_Identification_Type. The MCU-signal and EEPROM
		/// paths yield a code for Decode_DUT_Board_ID_Code, while the voltage path yields a
		/// measured value for Decode_DUT_Board_ID_Value. Any other type throws
		/// NotImplementedException.
		/// </summary>
		private TDUTBoardActualInfo Get_Designed_For_Board_Actual_Information()
		{
			switch (Board_Identification_Type)
			{
				case CommonEEVBBoardIdentificationType.MCUSignal:
					{
						// The board ID signals are configured before they are read, so the read
						// sees the configured pins.
						Configure_Board_ID_DUT_Signals();
						var val = Read_DUT_Board_ID_Signals();
						return Decode_DUT_Board_ID_Code(val);
					}
				case CommonEEVBBoardIdentificationType.Voltage:
					{
						var val = Measure_Internal_Voltage(CommonEEVB1.VoltageMuxChannel.DUT_ID_SENSE);
						return Decode_DUT_Board_ID_Value(val);
					}
				case CommonEEVBBoardIdentificationType.EEPROM:
					{
						// Reads the board ID stored in the daughterboard EEPROM through the MCU.
						// It is decoded the same way as the signal code.
						var val = MCU.Read_Board_ID(EEPROMTarget.Daughterboard);
						return Decode_DUT_Board_ID_Code(val);
					}
				default:
					throw new NotImplementedException("Not implemented");
			}
		}

		private double Read_Temperature_Sensor()
		{
			// The raw reading goes through Pointer.To_Signed, is divided by 128 and is rounded to
			// two decimals. Example: a signed value of 3200 gives 25.0, and -256 gives -2.0.
			return Numbers.Round(Pointer.To_Signed(Read_Temperature_Sensor_Raw()) / 128d, 2);
		}

		/// <summary>
		/// Writes a known baseline into the EEPROM. Digipot offsets are zeroed for every regulator
		/// and voltage pair, so the write count is regulators times voltages. The four ADC gain and
		/// offset slots are zeroed, and the five divider ratios are stored.
		/// </summary>
		private void WriteDefaultEeprom__MethodBody()
		{
			foreach (var regulator_id in Tables.Regulators.Keys)
			{
				foreach (var voltage_id in Tables.Regulator_Voltages.Keys)
				{
					Write_Eeprom_Digipot_Offsets(regulator_id, voltage_id, 0, 0);
				}
			}
			Write_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc.ExternalCurrent, (short)0, (short)0);
			Write_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc.ExternalVoltage, (short)0, (short)0);
			Write_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc.InternalCurrent, (short)0, (short)0);
			Write_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc.InternalVoltage, (short)0, (short)0);
			Write_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc.ExternalVoltageDivideByFive, 5f);
			Write_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1, 2f);
			Write_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2, 2f);
			Write_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3, 2f);
			Write_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc.InternalVoltageDivideByThree, 3.0557f);
			// The flag byte is written last. If any earlier write throws, the flag is left
			// unwritten.
			Write_Eeprom(CommonEEVB1.EepromLoc.EEPROM_Defaults_Were_Written, new byte[] { 1 });
		}

		/// <summary>
		/// Saves each regulator's level and enable state in Tables.Regulators order, one call per
		/// regulator.
		/// </summary>
		private void Write_All_Regulator_Levels_To_Non_Volatile_Memory()
		{
			foreach (var regulator_id in Tables.Regulators.Keys)
			{
				Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory(regulator_id);
			}
		}

		private double Read_External_Voltage()
		{
			// Uses the internal-voltage path with the voltage mux Off, reading the external ADC
			// channel. It applies the external gain and offset and the divide-by-five ratio stored
			// in EEPROM.
			return Read_Internal_Voltage(CommonEEVB1.VoltageMuxChannel.Off, CommonEEVB1.ADCChannel.ExternalVoltage, CommonEEVB1.ADCGainOffsetEepromLoc.ExternalVoltage, CommonEEVB1.ADCVoltageDividerEepromLoc.ExternalVoltageDivideByFive);
		}

		private void Calibrate_All_Regulators()
		{
			// Calibrates regulators one at a time in dictionary order. A throw from one regulator
			// stops the ones after it.
			foreach (var regulator_id in Tables.Regulators.Keys)
			{
				Calibrate_Regulator(regulator_id);
			}
		}

		private void Reset_Regulators_To_Default_Level()
		{
			// Set before the loop, so every level change below is made with the digipots in
			// volatile mode.
			Set_Digipots_Memory_Mode(MemoryType.Volatile);
			// Each regulator is set to 3.3. The cast selects the CommonEVB1
			// Set_Voltage_Regulator_Level overload keyed by CommonEEVB1.RegulatorID.
			foreach (RegulatorInfo regulator in Tables.Regulators.Values)
			{
				((CommonEVB1<TDesign, CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID>)this).Set_Voltage_Regulator_Level(regulator.ID, 3.3, false, false);
			}
		}


		/// <summary>
		/// Turns a design-specific regulator ID into the board's RegulatorID through
		/// Map_Regulator_ID. A null mapping throws instead of returning a default. Derived classes
		/// may override this.
		/// </summary>
		protected virtual CommonEEVB1.RegulatorID Do_Map_Regulator_ID(TRegulatorID regulator_id)
		{
			var result = Map_Regulator_ID(regulator_id);
			if (!result.HasValue) throw new Exception(Messages._18f0e20bf20e4f4eb0353250400347e9);
			return result.Value;
		}

		/// <summary>
		/// Container for the board's tables. The constructor creates every table, so none starts
		/// null, and the internal setters limit replacement to this assembly.
		/// </summary>
		public class InfoTables : CommonEVB1WithTables<TDesign, CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.InfoTables, CommonEEVB1.I2CDevice, CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.EVBInfoTables, ICommonEEVB1Tables
		{
			public InfoTables()
			{
				DUT_Boards = new TDUTBoardList();
				DUT_Signals = new TDUTSignalDictionary();
				Eeprom = new CommonEEVB1.EepromMap();
				Devices = new I2CDeviceDictionary();
				Expanders = new CommonEEVB1.ExpanderSignalConnectionDictionary();
				Regulators = new CommonEEVB1.RegulatorInfoDictionary();
				Regulator_Voltages = new CommonEEVB1.RegulatorVoltageDictionary();
				Current_Muxes = new CommonEEVB1.CurrentMuxInfoDictionary();
				Voltage_Muxes = new CommonEEVB1.VoltageMuxInfoDictionary();
			}
			/// <summary>
			/// Defines where EEPROM entries are stored.
			/// </summary>
			public CommonEEVB1.EepromMap Eeprom { get; internal set; }

			/// <summary>
			/// Defines locations of each signal in the GPIO expander entries.
			/// </summary>
			public CommonEEVB1.ExpanderSignalConnectionDictionary Expanders { get; internal set; }

			/// <summary>
			/// Defines electrical connections of the regulators on the board.
			/// </summary>
			public CommonEEVB1.RegulatorInfoDictionary Regulators { get; internal set; }

			/// <summary>
			/// Defines the mapping of each supported voltage regulator, with the set of voltages it supports; the index of
			/// the solution of its digipot or DAC; it's nominal value; and the value of the resistor on Vout+ side of the capacitor.
			/// These values are interpolated to determine the exact digipot setting to produce the requested voltage.
			/// </summary>
			public CommonEEVB1.RegulatorVoltageDictionary Regulator_Voltages { get; internal set; }

			/// <summary>
			///  List of DUT Daughterboards.
			/// </summary>
			public TDUTBoardList DUT_Boards { get; internal set; }

			/// <summary>
			/// Tables information of each voltage mux on the board.
			/// </summary>
			public CommonEEVB1.VoltageMuxInfoDictionary Voltage_Muxes { get; internal set; }

			/// <summary>
			/// Per-current-mux table. Like the other tables, it is created empty in the
			/// constructor.
			/// </summary>
			public CommonEEVB1.CurrentMuxInfoDictionary Current_Muxes { get; internal set; }

		}

		/// <summary>
		/// Describes one internal voltage reading. The channels default to null, meaning unset, and
		/// the lookup list starts empty.
		/// </summary>
		private class InternalVoltageMeasurementInfo
		{
			public CommonEEVB1.VoltageMuxChannel? Mux_Channel = null;
			public CommonEEVB1.ADCChannel? ADC_Channel = null;
			public Dictionary<ushort, byte> EEPROM_Lookup_List = new Dictionary<ushort, byte>();
		}

		/// <summary>
		/// Describes one current reading: mux channel, ADC channel, gain and offset EEPROM slot,
		/// and an optional amplifier gain.
		/// </summary>
		private class InternalCurrentMeasurementInfo
		{
			public CommonEEVB1.CurrentMuxChannel Mux_Channel;
			public CommonEEVB1.ADCChannel ADC_Channel;
			public CommonEEVB1.ADCGainOffsetEepromLoc Gain_Offset_Eeprom_Location;
			public CommonEEVB1.InstrumentAmplifierGain? Amplifier_Gain;
			/// <summary>
			/// Defaults to 1, so a reading stays unscaled unless a factor is set.
			/// </summary>
			public double Scale = 1d;
		}


		public class I2CDeviceDictionary : CommonEVB1WithTables<TDesign, CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.InfoTables, CommonEEVB1.I2CDevice, CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>.I2CDeviceDictionaryBase
		{
			/// <summary>
			/// Registers each board I2C device with its bus. DUT is added with the byte 0x00, and
			/// every other device with a name string. Several devices share one name, such as
			/// Si5338 and FGTM_5338, or the two FGTM DACs.
			/// </summary>
			internal I2CDeviceDictionary()
			{
				Add(I2CBus.Main, I2CDevice.DUT, (byte)0x00);
				Add(I2CBus.Main, I2CDevice.Si5338, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.Si5338");
				Add(I2CBus.Main, I2CDevice.Si5346, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.Si5346");
				Add(I2CBus.Main, I2CDevice.FGTM_5338, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.Si5338");
				Add(I2CBus.Main, I2CDevice.FGTM_Hysteresis_DAC, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.AD5327");
				Add(I2CBus.Main, I2CDevice.FGTM_Threshold_DAC, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.AD5327");
				Add(I2CBus.Main, I2CDevice.FGTMT_FPGA, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.SiFDeltaSigmaBoard");
				Add(I2CBus.Main, I2CDevice.FGTM_Counter, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.TDC7201");
				Add(I2CBus.Main, I2CDevice.AnalogMux_MAX14661, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.MAX14661");
				// Devices from here on sit on the Daughter bus rather than Main.
				Add(I2CBus.Daughter, I2CDevice.Expander, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.TCA9539");
				Add(I2CBus.Daughter, I2CDevice.Expander2, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.TCA9539-2");
				Add(I2CBus.Daughter, I2CDevice.MCUBoardEEPROM, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.Board24LC128");
				Add(I2CBus.Daughter, I2CDevice.Digipot1, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.AD5258-1");
				Add(I2CBus.Daughter, I2CDevice.Digipot2, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.AD5258-2");
				Add(I2CBus.Daughter, I2CDevice.Digipot3, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.AD5258-3");
				Add(I2CBus.Daughter, I2CDevice.Digipot4, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.AD5258-4");
				Add(I2CBus.Daughter, I2CDevice.Digipot5, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.AD5258-5");
				Add(I2CBus.Daughter, I2CDevice.Digipot6, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.AD5258-6");
				Add(I2CBus.Daughter, I2CDevice.Digipot7, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.AD7994");
				Add(I2CBus.Daughter, I2CDevice.AnalogMux8To1_1, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.MAX14661");
				Add(I2CBus.Daughter, I2CDevice.AnalogMux8To1_2, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.MAX14661-2");
				Add(I2CBus.Daughter, I2CDevice.AnalogMux8To1_3, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Main.MAX14661");
				Add(I2CBus.Daughter, I2CDevice.AnalogMux2x4To1_1, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.ADG731-2");
				Add(I2CBus.Daughter, I2CDevice.AnalogMux2x4To1_2, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.ADG731-1");
				Add(I2CBus.Daughter, I2CDevice.AnalogMux2x4To1_3, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.ADG731-3");
				Add(I2CBus.Daughter, I2CDevice.AnalogMux2x4To1_4, "ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.ADG731-4");
				Add(I2CBus.Daughter, I2CDevice.ADC, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.Internal.ADS1015");
				Add(I2CBus.Daughter, I2CDevice.DUTBoardTemperatureSensor, @"ValmeRix.CommonUtil.USBXpress.Program.Timing.Daughter.Internal.TMP102");
			}
		}
	}
}
