/*
 * Declares the operations callers use to work a Si5302 board and the device under test on it.
 * These cover choosing I2C, C1 or no bus for the device, setting and reading named pins, and
 * controlling, measuring and calibrating regulators. They also cover raw I2C and C1 register
 * traffic and reading board identity and firmware. Regulator changes are published through three
 * events keyed on the common board's regulator types. Lock and Release are declared as a pair,
 * next to a NamedMutex and the USB device object.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System;

namespace Com.ValmeRix.Timing.Device.Si5302.IO
{
	/// <summary>
	/// None is a third state beside the two buses, so code that reads DUT_Comm_Mode must handle
	/// neither protocol being selected.
	/// </summary>
	[Serializable]
	public enum Si5302CommMode { I2C, C1, None }
	/// <summary>
	/// Members have no explicit values, so each takes its position from zero: PIN1_DUT0 is 0,
	/// I2C_EN_DUT0 is 8 and C1_I2C_CTRL2 is 24. Inserting or reordering members renumbers every
	/// later one, which changes serialized values.
	/// </summary>
	[Serializable]
	public enum Si5302PinID
	{
    /// <summary>
    /// Pin pairs exist for four positions, DUT0 to DUT3, while the enable, select and disable lines
    /// below name only DUT0 and DUT2.
    /// </summary>
    PIN1_DUT0, PIN2_DUT0,
    PIN1_DUT1, PIN2_DUT1,
    PIN1_DUT2, PIN2_DUT2,
    PIN1_DUT3, PIN2_DUT3,
    I2C_EN_DUT0,
    DUT0_SEL_PIN1,
    DUT0_SEL_PIN2,
    DUT0_PIN_DISABLE,
    I2C_EN_DUT2,
    DUT2_SEL_PIN1,
    DUT2_SEL_PIN2,
    DUT2_PIN_DISABLE,
    OE_DUT0, OE_VC_CTRL0, C1_DUT0, C1_I2C_CTRL0, PIN4_DUT0,
    OE_DUT1, C1_DUT1, OE_VC_CTRL2, C1_I2C_CTRL2
	}
	public interface ISi5302EEVB
	{
		PartID Board_ID { get; }

		byte[] DUT_Target_Values { get; }

		#region Operation Modes
		Si5302CommMode DUT_Comm_Mode { get; set; }
		byte DUT_Target { get; set; }
		byte DUT_I2C_Address { get; set; }
		Si5302EEVB.DUTPinConfig DUT_DP_Config { get; }
		Si5302EEVB.DPConfigMode DUT_DP_Config_Mode { get; }
		/// <summary>
		/// DUT_DP_Config and DUT_DP_Config_Mode have only getters, so pin configuration changes go
		/// through this method.
		/// </summary>
		void Set_DP_Config(Si5302EEVB.DUTPinConfig config);
		void Set_DP_Digital(int dp_num, SignalState state);
		void Set_DP_Analog(Si5302EEVB.AnalogVoltage voltage);
		double Read_DP_Analog();

		void Set_Manual_C1(SignalState state);
		void Set_Manual_OE_FS(SignalState state);
		#endregion

		#region Board Status and Options

		Si5302EEVB.ActualDUTBoardInfo DUT_Board { get; }

		#endregion

		#region Host
		event EventHandler<RegulatorEnableChangedEventArgs<CommonEEVB1.RegulatorID>> RegulatorEnableChanged;
		event EventHandler<RegulatorLevelChangedEventArgs<CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID>> RegulatorLevelChanged;
		event EventHandler<MeasuredRegulatorEventArgs<CommonEEVB1.RegulatorID>> MeasuredRegulator;
		#endregion

		#region MCU
		CommonMCU1 MCU { get; }
		#endregion

		#region Online Status
		bool Is_Offline { get; }
		bool Is_Online { get; }
		#endregion

		#region USB Devices
		NamedMutex Mutex { get; }
		USBXpressDevice USB { get; }
		#endregion

		#region Fast Mode (Volatile)
		int Fast_Mode { get; set; }
		#endregion


		#region EEVB.cs
		/// <summary>
		/// Queries the settle time value from the EEVB since it may change if there is an old FM
		/// </summary>
		/// <param name="turned_on">if set to <c>true</c> [turned on], waiting for a turn on, for turn off otherwise</param>
		/// <returns></returns>
		int Regulator_Settle_Time(bool turned_on);
		#endregion

		#region MCUIO.cs
		string DUT_Board_Serial_Number { get; }
		Si5302EEVB.ActualDUTBoardInfo Read_DUT_Board_Type();
		double Read_Temperature();
		/// <summary>
		/// pause_for_settle_time defaults to false, so a plain call requests no wait.
		/// Regulator_Settle_Time reports separate turn-on and turn-off times.
		/// </summary>
		void Set_Voltage_Regulator_Enable(Si5302EEVB.RegulatorID regulator, bool enabled, bool pause_for_settle_time = false);
		bool Read_Voltage_Regulator_Enable(Si5302EEVB.RegulatorID regulator);
		/// <summary>
		/// enable_after_set defaults to true, so setting a level also requests enabling the
		/// regulator unless false is passed.
		/// </summary>
		void Set_Voltage_Regulator_Level(Si5302EEVB.RegulatorID regulator, CommonEEVB1.RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
		void Set_Voltage_Regulator_Level(Si5302EEVB.RegulatorID regulator, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
		void Write_Regulator_Levels_And_Enables_To_Non_Volatile_Memory();
    void Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory(CommonEEVB1.RegulatorID regulator_id);
    int Read_ADC(CommonEEVB1.ADCChannel channel);
    uint Read_ADC(byte port_index, byte pin_index, byte num_samples);
		double Measure_Internal_Voltage(CommonEEVB1.VoltageMuxChannel channel);
		double Measure_Internal_Voltage(CommonEEVB1.RegulatorID regulator_id);
		double Measure_Regulator_Voltage(Si5302EEVB.RegulatorID regulator);
		double Measure_External_Voltage();
		double Measure_Internal_Current(CommonEEVB1.CurrentMuxChannel channel);
		double Measure_Internal_Current(CommonEEVB1.RegulatorID regulator_id);
		double Measure_Regulator_Current(Si5302EEVB.RegulatorID regulator);
    /// <summary>
    /// Measures the current that the active GUI is sourcing from the USB port.
    /// </summary>
    /// <param name="usb_sense_jumper_on">If true, this actually reads the correct current.  
    /// If false, the jumper that connects USB to the sense circuit is not enabled
    /// so this always returns 0.</param>
    /// <returns>System.Double.</returns>
		double Measure_External_Current(bool usb_sense_jumper_on = false);
		/// <summary>
		/// The result is nullable, so callers must handle null instead of assuming one of the
		/// RegulatorVoltageID values.
		/// </summary>
		Nullable<CommonEEVB1.RegulatorVoltageID> Read_Voltage_Level(CommonEEVB1.RegulatorID regulator_id);

		void Calibrate_Regulators();
		void Calibrate_Regulator(CommonEEVB1.RegulatorID regulator_id);
		void Calibrate_Regulator(CommonEEVB1.RegulatorID regulator_id, CommonEEVB1.RegulatorVoltageID voltage_id);
		#endregion

		#region MCU_Firmware.cs
		Version MCU_Firmware_Version { get; }
		string MCU_Board_Serial_Number { get; }
		#endregion

		#region MCU_I2C.cs
		void Set_I2C_Speed(I2CSpeed speed);
		I2CSpeed Get_I2C_Speed();
		void I2C_Write(CommonEEVB1.I2CDevice deviceId, params byte[] data);
		/// <summary>
		/// The count is a byte, so one call reads at most 255 bytes; larger reads need several
		/// calls.
		/// </summary>
		byte[] I2C_Read(CommonEEVB1.I2CDevice deviceId, byte number_bytes_to_read);
		byte[] I2C_Read_Register(CommonEEVB1.I2CDevice device_id, byte command_or_register, byte number_bytes_to_read);
		void Set_DUT_Signal(Si5302PinID signal_id, bool state);
		void Set_DUT_Signal(Si5302PinID signal_id, SignalState state);
		SignalState Read_DUT_Signal(Si5302PinID signal_id);
		#endregion

		#region MCU_I2C_Bus.cs
		/// <summary>
		/// Unlike the I2CDevice overloads, these take the bus and slave address directly.
		/// </summary>
		void I2C_Write(Com.ValmeRix.Timing.Device.IO.I2CBus bus, byte address, params byte[] data);
		byte[] I2C_Read(Com.ValmeRix.Timing.Device.IO.I2CBus bus, byte address, byte number_bytes_to_read);
		byte[] I2C_Read_Register(Com.ValmeRix.Timing.Device.IO.I2CBus i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read);
		#endregion

		#region DUT_C1.cs
		byte Read_DUT_Byte(uint address);
		/// <summary>
		/// num_bytes is an int and the address a uint, so C1 block sizes are not bounded to 255 as
		/// the I2C reads are.
		/// </summary>
		byte[] Read_DUT_Bytes(uint address, int num_bytes);
		void Write_DUT_Byte(uint address, byte data);
		void Write_DUT_Bytes(uint address, params byte[] data);
		/// <summary>
		/// C1_Read_Data and C1_Write_Data take no address, so the location they use must be set
		/// beforehand, such as by this call.
		/// </summary>
		void C1_Set_Address(byte c1_target, byte address, bool enable_auto_increment);
		byte C1_Read_Data(byte c1_target);
		void C1_Write_Data(byte c1_target, byte data);
		#endregion

		#region Locking
		A.JUK Lock();
		void Release();
		#endregion
	}
}
