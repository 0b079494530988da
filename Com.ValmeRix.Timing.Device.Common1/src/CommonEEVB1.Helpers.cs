using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.QA;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	/// <summary>
	/// The EEVB's backing fields, the argument holders its logged calls run through (the ...Args classes:
	/// each copies the arguments and its method does the work over the board's own I2C devices),
	/// and the short-named helpers the other pieces call.
	/// Devices, from the I2C device table: the EEPROM is a 24LC128 (two address bytes, 64-byte
	/// pages), the expanders TCA9539 (output latch at register 2 + port, configuration at 6 + port),
	/// the ADC an ADS1015 and the temperature sensor a TMP102 (both send the high byte first).
	/// </summary>
	public abstract partial class CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>
	{
		private int _Board_Revision;
		private TDUTBoardActualInfo _DUT_Board;
		private FGTMController _FGTM;
		/// <summary>
		/// The measurement path's cache: the voltage mux last closed, the ADC channel last
		/// selected, and the EEPROM bytes read or written so far.
		/// </summary>
		private InternalVoltageMeasurementInfo _Measurement_Cache = new InternalVoltageMeasurementInfo();
		private Misc2.EasyPrintLine _Eeprom_Report;

		/// <summary>
		/// The internal current measurement under the names the I2C pieces give it.
		/// </summary>
		private class CurrentMuxMeasurement : InternalCurrentMeasurementInfo
		{
			public CommonEEVB1.CurrentMuxChannel Channel { get { return Mux_Channel; } set { Mux_Channel = value; } }
			public CommonEEVB1.ADCGainOffsetEepromLoc Gain_Offset_Loc { get { return Gain_Offset_Eeprom_Location; } set { Gain_Offset_Eeprom_Location = value; } }
		}

		/// <summary>The arguments of Write_Eeprom.</summary>
		private class WriteEepromArgs
		{
			public ushort Address;
			public byte[] Data;
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;

			public void Run()
			{
				// A write may not cross a 64-byte page of the 24LC128, nor exceed what one MCU
				// I2C packet carries after the two address bytes.
				int done = 0;
				while (done < Data.Length)
				{
					ushort address = (ushort)(Address + done);
					int count = Math.Min(Math.Min(Data.Length - done, 64 - (address % 64)), Board.MCU.Max_Num_Bytes_I2C_Write - 2);
					byte[] packet = new byte[count + 2];
					packet[0] = (byte)(address >> 8);
					packet[1] = (byte)address;
					Array.Copy(Data, done, packet, 2, count);
					Board.I2C_Write(CommonEEVB1.I2CDevice.MCUBoardEEPROM, packet);
					Board.Pause(EEPROM_WRITE_HOLD_TIME);
					for (int i = 0; i < count; i++)
					{
						Board._Measurement_Cache.EEPROM_Lookup_List[(ushort)(address + i)] = Data[done + i];
					}
					done += count;
				}
			}
		}

		/// <summary>The arguments of Read_Eeprom_Raw.</summary>
		private class ReadEepromArgs
		{
			public ushort Address;
			public int Count;
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;

			public byte[] Run()
			{
				byte[] result = new byte[Count];
				int done = 0;
				while (done < Count)
				{
					ushort address = (ushort)(Address + done);
					int count = Math.Min(Math.Min(Count - done, Board.MCU.Max_Num_Bytes_I2C_Read), 255);
					Board.I2C_Write(CommonEEVB1.I2CDevice.MCUBoardEEPROM, (byte)(address >> 8), (byte)address);
					byte[] bytes = Board.I2C_Read(CommonEEVB1.I2CDevice.MCUBoardEEPROM, (byte)count);
					for (int i = 0; i < count; i++)
					{
						result[done + i] = bytes[i];
						Board._Measurement_Cache.EEPROM_Lookup_List[(ushort)(address + i)] = bytes[i];
					}
					done += count;
				}
				return result;
			}
		}

		/// <summary>Read_Eeprom_Raw's cached answer.</summary>
		private class CachedEepromBytes
		{
			public byte[] Bytes;

			public byte[] Get()
			{
				return Bytes;
			}
		}

		/// <summary>The arguments of Read_Eeprom_Gain_Offset.</summary>
		private class ReadEepromGainOffsetArgs
		{
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public ushort Address;

			public Int16GainOffsetCalibration Run()
			{
				// The EEPROM map's layout: the offset pair first, the gain pair 2 bytes on.
				return new Int16GainOffsetCalibration { Offset = Board.Read_Eeprom_Short(Address), Gain = Board.Read_Eeprom_Short((ushort)(Address + 2)) };
			}
		}

		/// <summary>The arguments of Write_Eeprom_Digipot_Offsets.</summary>
		private class WriteEepromDigipotOffsetsArgs
		{
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public CommonEEVB1.RegulatorID Regulator;
			public CommonEEVB1.RegulatorVoltageID Voltage;
			public sbyte R1_Offset;
			public sbyte R2_Offset;

			public void Run()
			{
				// One byte per regulator and voltage, R1 in bits 3..0 and R2 in bits 7..4, as
				// Read_Eeprom_Digipot_Offset reads it.
				ushort address = Board.Tables.Regulators[Regulator].R1R2_Offset_Eeprom_Address(Board, Voltage);
				Board.Write_Eeprom(address, new byte[] { (byte)((R1_Offset & 0x0F) | ((R2_Offset & 0x0F) << 4)) });
			}
		}

		/// <summary>The arguments of Read_Eeprom_ADC_Divide.</summary>
		private class ReadEepromAdcDivideArgs
		{
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public CommonEEVB1.ADCVoltageDividerEepromLoc Location;

			public float Run()
			{
				// A 4-byte entry, in the byte order the EEVB stores its other numbers.
				return A.BasicTypeEx.ToSingle(Board.Read_Eeprom_Raw((ushort)Location, 4));
			}
		}

		/// <summary>The arguments of Write_Eeprom_ADC_Divide.</summary>
		private class WriteEepromAdcDivideArgs
		{
			public float Value;
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public CommonEEVB1.ADCVoltageDividerEepromLoc Location;

			public void Run()
			{
				Board.Write_Eeprom((ushort)Location, A.BasicTypeEx.SingleToBytes(Value));
			}
		}

		/// <summary>The arguments of Set_Expander_Signal.</summary>
		private class SetExpanderSignalArgs
		{
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public CommonEEVB1.ExpanderSignalID Signal;
			public SignalState State;

			public void Run()
			{
				CommonEEVB1.ExpanderSignalConnection signal = Board.Tables.Expanders[Signal];
				byte latch = Board.Expander_Pull_Bit_Changer_With_Rev3_Support(signal.Device, signal.Port);
				latch = State == SignalState.Logic1 ? (byte)(latch | signal.Mask) : (byte)(latch & ~signal.Mask);
				Board.I2C_Write(signal.Device, (byte)(signal.Port + 2), latch);
			}
		}

		/// <summary>The arguments of Set_Voltage_Regulator_Enable.</summary>
		private class SetRegulatorEnableArgs
		{
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public CommonEEVB1.RegulatorID Regulator;
			public bool Enabled;
			public bool Pause_For_Settle;

			public void Run()
			{
				// Each regulator's enable is its expander pin (VDD_x_EN), driven high to enable.
				Board.Set_Expander_Signal(Board.Tables.Regulators[Regulator].Expander_ID, Enabled ? SignalState.Logic1 : SignalState.Logic0);
				Board.OnRegulatorEnableChanged(new RegulatorEnableChangedEventArgs<CommonEEVB1.RegulatorID>() { Regulator_ID = Regulator, Is_Enabled = Enabled });
				if (Pause_For_Settle)
				{
					Board.Pause(Board.Regulator_Settle_Time(Enabled));
				}
			}
		}

		/// <summary>The arguments of Read_Voltage_Regulator_Enable.</summary>
		private class ReadRegulatorEnableArgs
		{
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public CommonEEVB1.RegulatorID Regulator;

			public bool Run()
			{
				return Board.Read_Expander_Signal(Board.Tables.Regulators[Regulator].Expander_ID) == SignalState.Logic1;
			}
		}

		/// <summary>The arguments of Set_Voltage_Regulator_Digipot.</summary>
		private class SetRegulatorDigipotArgs
		{
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public CommonEEVB1.RegulatorID Regulator;
			public byte R1;
			public byte R2;

			public void Run()
			{
				Board.Set_Voltage_Regulator_Digipot(Regulator, R1, R2, (byte)0);
			}
		}

		/// <summary>The arguments of Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory.</summary>
		private class WriteRegulatorToNvmArgs
		{
			public CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> Board;
			public CommonEEVB1.RegulatorID Regulator;

			public void Run()
			{
				// The codes the digipot holds now are written again with its memory in
				// non-volatile mode, then the digipot goes back to RAM mode (as Construct2 leaves it).
				CommonEEVB1.RegulatorInfo regulator = Board.Tables.Regulators[Regulator];
				CommonEEVB1.DigipotResistors r = Board.Read_Voltage_Regulator_Digipot(Regulator);
				Board.Set_Digipot_Memory_Mode(regulator.Digipot_Num, MemoryType.NonVolatile);
				try
				{
					Board.Set_Voltage_Regulator_Digipot(Regulator, r.R1, r.R2, (byte)0);
				}
				finally
				{
					Board.Set_Digipot_Memory_Mode(regulator.Digipot_Num, MemoryType.Volatile);
				}
			}
		}

		/// <summary>
		/// Digipot numbers 1 to 7, as Digipot1 ... Digipot7 in the I2C device table.
		/// </summary>
		private static class Variables
		{
			public enum Digipot { Digipot1 = 1, Digipot2, Digipot3, Digipot4, Digipot5, Digipot6, Digipot7 }
		}

		/// <summary>
		/// MCP4161/MCP4261 memory map (datasheet): the 4-bit address of each register.
		/// </summary>
		private enum MCP4161_Registers : byte
		{
			Volatile_Wiper_0 = 0x00,
			Volatile_Wiper_1 = 0x01,
			NV_Wiper_0 = 0x02,
			NV_Wiper_1 = 0x03,
			TCON = 0x04,
			Status = 0x05
		}

		/// <summary>
		/// MCP4161/MCP4261 command bits C1:C0 (datasheet).
		/// </summary>
		private enum MCP4261_4162_Read_Write : byte
		{
			Write = 0x00,
			Increment = 0x01,
			Decrement = 0x02,
			Read = 0x03
		}

		/// <summary>
		/// The non-volatile wiper 0 address (0x02) in the upper nibble of the command byte, where
		/// the MCP4161 takes the register address.
		/// </summary>
		private enum MCP4161_Options : byte
		{
			Non_Volatile_W0_Address_MSB = (byte)MCP4161_Registers.NV_Wiper_0 << 4
		}

		/// <summary>
		/// The hidden message table the EEVB names (blank placeholder).
		/// </summary>
		private static class Messages
		{
			public static readonly string _18f0e20bf20e4f4eb0353250400347e9 = string.Empty;
		}

		private static class Pointer
		{
			public static short To_Signed(ushort raw)
			{
				return unchecked((short)raw);
			}
		}

		/// <summary>
		/// Reads one register of an MCP4161 digipot: the command byte (address in bits 7..4, read
		/// command in bits 3..2), then the two data bytes, of which the second holds D7..D0.
		/// </summary>
		private byte Digipot_Read_One_Register(Variables.Digipot digipot, MCP4161_Registers register)
		{
			var device = (CommonEEVB1.I2CDevice)((int)CommonEEVB1.I2CDevice.Digipot1 + (int)digipot - 1);
			I2C_Write(device, (byte)(((int)register << 4) | ((int)MCP4261_4162_Read_Write.Read << 2)));
			return I2C_Read(device, 2)[1];
		}

		private ushort Read_Temperature_Sensor_Raw()
		{
			byte[] raw = DUT_Board_Temperature_Sensor();
			return (ushort)((raw[0] << 8) | raw[1]);
		}

		private uint Raw_Read_ADC(CommonEEVB1.ADCChannel channel)
		{
			byte[] raw = Read_ADC_Raw(channel);
			return (uint)((raw[0] << 8) | raw[1]);
		}

		private void Digipot_Delay()
		{
			Pause(DIGIPOT_NVM_WRITE_HOLD_TIME);
		}

		private double Measure_With_Current_Mux(CurrentMuxMeasurement measurement)
		{
			return Read_ADC_Measurement(measurement);
		}

		private void Reset_Current_Mux()
		{
			Turn_All_Output_Muxes_Off();
		}

		private void Select_Current_Mux_Channel(CommonEEVB1.CurrentMuxChannel channel)
		{
			Set_Internal_Measurement_To_Switch_Mux(channel);
		}

		private void Trace_ADC_Gain_Offset(string log_name, CommonEEVB1.ADCGainOffsetEepromLoc location)
		{
			Write_Eeprom_Cal(log_name, location);
		}

		private void Trace_ADC_Divide(string log_name, CommonEEVB1.ADCVoltageDividerEepromLoc location)
		{
			Write_Eeprom_ADC_Divide(log_name, location);
		}

		/// <summary>
		/// Sets one expander pin's direction in the TCA9539 configuration register (6 + port),
		/// where a 0 bit drives the pin (Construct2 writes 0 to make every pin an output) and a 1
		/// bit makes it an input.
		/// </summary>
		private void Configure_Expander_Signal(CommonEEVB1.ExpanderSignalID id, SignalDirection direction)
		{
			CommonEEVB1.ExpanderSignalConnection signal = Tables.Expanders[id];
			byte config = I2C_Read_Register(signal.Device, (byte)(signal.Port + 6), 1)[0];
			config = direction == SignalDirection.Input ? (byte)(config | signal.Mask) : (byte)(config & ~signal.Mask);
			I2C_Write(signal.Device, (byte)(signal.Port + 6), config);
		}

		/// <summary>
		/// The level at one expander pin, from the TCA9539 input port register (0 + port).
		/// </summary>
		private SignalState Read_Expander_Input(CommonEEVB1.ExpanderSignalID id)
		{
			CommonEEVB1.ExpanderSignalConnection signal = Tables.Expanders[id];
			byte input = I2C_Read_Register(signal.Device, signal.Port, 1)[0];
			return (input & signal.Mask) != 0 ? SignalState.Logic1 : SignalState.Logic0;
		}

		private void Init_objFGTM_Controller()
		{
			// The FGTM getter builds the controller right after this; nothing precedes it.
		}

		/// <summary>
		/// Construct2 reads the board's EEPROM by location, so the EEPROM map must be in place:
		/// it is filled by the My_Deposit_EEPROM_Default_Values of each class of the board, which
		/// are called by reflection (base class first), as that method's comment says.
		/// </summary>
		private void Assert_Safe_For_Direct_Construction()
		{
			if (Tables.Eeprom.Blocks.Count > 0)
				return;
			var types = new List<Type>();
			for (Type t = GetType(); t != null; t = t.BaseType)
				types.Insert(0, t);
			foreach (Type t in types)
			{
				var deposit = t.GetMethod("My_Deposit_EEPROM_Default_Values", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
				if (deposit != null)
					deposit.Invoke(this, null);
			}
		}

		private void Write_Extended_Eeprom_Defaults_Supporting_MANY_DEFINITIONS()
		{
			// Which locations beyond Write_Eeprom_Defaults' get defaults, and their values, is
			// not stated anywhere in the code.
			throw new NotSupportedException("Write_Extended_Eeprom_Defaults_Supporting_MANY_DEFINITIONS");
		}

		private void Init_Device_And_Check_Build_And_Revision()
		{
			// The spare I/O, the DC test bus select and the pull-up/down gain lines sit on
			// Expander2, which boards before revision 3 lack.
			Assert_Rev3();
		}
	}
}
