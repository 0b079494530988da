/*
 * Declares what a controller for the Si52200 board offers: reading the board identity and selected
 * target, switching, setting, calibrating and measuring voltage regulators, reading ADC channels
 * and temperature, I2C transfers to named devices or raw bus addresses, driving and reading device
 * pins, and byte-level device memory access. Regulator enable changes, level changes and
 * measurements are also exposed as events. Lock and Release are declared as a pair next to the
 * Mutex property.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si52200.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System;
using System.Numerics;
using System.Threading;
using System.Xml.Serialization;
using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;

namespace Com.ValmeRix.Timing.Device.Si52200.IO {
	public partial interface ISi52200EEVB {
		// From IDUTBoard
		Com.ValmeRix.Timing.Device.Misc.PartID Board_ID { get; }
		byte[] DUT_Target_Values { get; }
		byte DUT_Target { get; set; }
		DUTBoardActualInfo DUT_Board { get; }

		// From ILockable
		A.NamedMutex Mutex { get; }

		// From ICommonEEVB1
		CommonMCU1 MCU { get; }
		bool Is_Offline { get; }
		bool Is_Online { get; }
		USBXpressDevice USB { get; }
		int Fast_Mode { get; set; }

		#region Power Methods
		int Regulator_Settle_Time(bool turned_on);
		DUTBoardActualInfo Read_DUT_Board_Type();
		double Read_Temperature();

		void Set_Voltage_Regulator_Enable(Si52200EEVB.RegulatorID regulator, bool enabled, bool pause_for_settle_time = false);
		bool Read_Voltage_Regulator_Enable(Si52200EEVB.RegulatorID regulator);
		/// <summary>
		/// Setting a level also enables the regulator unless enable_after_set is passed as false.
		/// This overload takes a predefined RegulatorVoltageID, and the next one takes a plain
		/// double.
		/// </summary>
		void Set_Voltage_Regulator_Level(Si52200EEVB.RegulatorID regulator, RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
		void Set_Voltage_Regulator_Level(Si52200EEVB.RegulatorID regulator, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
		void Write_Regulator_Levels_And_Enables_To_Non_Volatile_Memory();
		void Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory(RegulatorID regulator_id);
		int Read_ADC(ADCChannel channel);
		/// <summary>
		/// Selects the ADC input by port and pin index with a sample count rather than by
		/// ADCChannel.
		/// </summary>
		UInt32 Read_ADC(Byte port_index, Byte pin_index, Byte num_samples);
		double Measure_Internal_Voltage(VoltageMuxChannel channel);
		double Measure_Internal_Voltage(RegulatorID regulator_id);
		double Measure_Regulator_Voltage(Si52200EEVB.RegulatorID regulator);
		double Measure_External_Voltage();
		double Measure_Internal_Current(CurrentMuxChannel channel);
		double Measure_Internal_Current(RegulatorID regulator_id);
		double Measure_Regulator_Current(Si52200EEVB.RegulatorID regulator);
		/// <summary>
		/// This function exists specially to do something
		/// slightly non-standard. If the VDD jumper is ON,
		/// then it will figure out how much current VDD draws.
		/// If the USB jumper is ON, it will figure out how much
		/// current is going into the Si52200, whether
		/// through VDD or VBUS.
		/// </summary>
		/// <param name="usb_sense_jumper_on"></param>
		/// <returns></returns>
		double Measure_External_Current(bool usb_sense_jumper_on = false);
		/// <summary>
		/// The nullable result leaves room for a level that matches no RegulatorVoltageID.
		/// </summary>
		RegulatorVoltageID? Read_Voltage_Level(RegulatorID regulator_id);
		void Calibrate_Regulators();
		void Calibrate_Regulator(RegulatorID regulator_id);
		void Calibrate_Regulator(RegulatorID regulator_id, RegulatorVoltageID voltage_id);
		#endregion

		#region I2C Methods
		/// <summary>
		/// Because the data parameter is params, the bytes can be passed inline, for example
		/// I2C_Write(device, 0x01, 0xFF).
		/// </summary>
		void I2C_Write(I2CDevice deviceId, params Byte[] data);
		Byte[] I2C_Read(I2CDevice deviceId, Byte number_bytes_to_read);
		byte[] I2C_Read_Register(I2CDevice device_id, Byte command_or_register, byte number_bytes_to_read);
		#endregion

		#region DUT Signal Methods
		void Set_DUT_Signal(Si52200PinID signal_id, Boolean state);
		void Set_DUT_Signal(Si52200PinID signal_id, SignalState state);
		SignalState Read_DUT_Signal(Si52200PinID signal_id);
		#endregion

		#region Events & Delegates
		event EventHandler<RegulatorEnableChangedEventArgs<RegulatorID>> RegulatorEnableChanged;
		event EventHandler<RegulatorLevelChangedEventArgs<RegulatorID, RegulatorVoltageID>> RegulatorLevelChanged;
		event EventHandler<MeasuredRegulatorEventArgs<RegulatorID>> MeasuredRegulator;
		#endregion

		void Set_I2C_Speed(I2CSpeed speed);
		I2CSpeed Get_I2C_Speed();
		/// <summary>
		/// These overloads address a raw bus and slave address instead of an I2CDevice. The
		/// register form sends a command or register byte before reading the given number of bytes.
		/// </summary>
		void I2C_Write(I2CBus bus, Byte address, params Byte[] data);
		Byte[] I2C_Read(I2CBus bus, Byte address, Byte number_bytes_to_read);
		byte[] I2C_Read_Register(I2CBus i2c_bus, Byte i2c_slave_address, Byte command_or_register, byte number_bytes_to_read);
		/// <summary>
		/// Device memory is addressed with a UInt32. The plural forms take a byte count or a params
		/// byte array.
		/// </summary>
		Byte Read_DUT_Byte(UInt32 address);
		Byte[] Read_DUT_Bytes(UInt32 address, Int32 num_bytes);
		void Write_DUT_Byte(UInt32 address, Byte data);
		void Write_DUT_Bytes(UInt32 address, params Byte[] data);
		A.JUK Lock();
		void Release();
	}

	/// <summary>
	/// Enum values are numbered from zero in declaration order: four board-ID lines, twelve OE
	/// lines numbered 0 through 11, then PWRDNB and SA. Inserting an entry shifts the numbers of
	/// every later value.
	/// </summary>
	[Serializable]
	public enum Si52200PinID {
		Board_ID_0, Board_ID_1, Board_ID_2, Board_ID_3,

		OE0B, OE1B, OE2B, OE3B, OE4B, OE5B, OE6B,
		OE7B, OE8B, OE9B, OE10B, OE11B,

		PWRDNB, SA
	}
}
