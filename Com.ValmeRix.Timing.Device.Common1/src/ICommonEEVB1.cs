/*
 * Declares the contract for an extended evaluation board built on ICommonEVB1WithTables. It covers
 * regulator enable, level, digipot and calibration control, EEPROM calibration storage, muxed
 * voltage and current measurement, board I2C devices, spare GPIO, reference clock programming and
 * SRAM operations. Regulators are keyed by RegulatorID, and ICommonEEVB1WithRegulatorClasses adds
 * regulator objects that can be looked up by ID or by common ID.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.QA;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    /// <summary>
    /// Extends ICommonEVB1Tables with the EEPROM layout, expander signals, regulator info and
    /// voltages, and voltage and current mux descriptions, so DUT_Signals stays available alongside
    /// them.
    /// </summary>
    public interface ICommonEEVB1Tables : ICommonEVB1Tables {
        CommonEEVB1.EepromMap Eeprom { get; }
        CommonEEVB1.ExpanderSignalConnectionDictionary Expanders { get; }
        CommonEEVB1.RegulatorInfoDictionary Regulators { get; }
        CommonEEVB1.RegulatorVoltageDictionary Regulator_Voltages { get; }
        CommonEEVB1.VoltageMuxInfoDictionary Voltage_Muxes { get; }
        CommonEEVB1.CurrentMuxInfoDictionary Current_Muxes { get; }
    }

    public interface ICommonEEVB1VoltageRegulator : IVoltageRegulator {
        /// <summary>
        /// Holds an array of common IDs, so a single regulator object can stand for more than one
        /// RegulatorID.
        /// </summary>
        CommonEEVB1.RegulatorID[] Common_IDs { get; }
        /// <summary>
        /// Is nullable, so a regulator with no VDDO number reports null instead of a sentinel
        /// value.
        /// </summary>
        int? VDDO_Number { get; }
    }

    public interface ICommonEEVB1WithRegulatorClasses : ICommonEEVB1 {
        ICommonEEVB1VoltageRegulator[] Regulators { get; }
        IEnumerable<ICommonEEVB1VoltageRegulator> Regulators_Power_On_Order { get; }
        IEnumerable<ICommonEEVB1VoltageRegulator> Regulators_Power_Off_Order { get; }
        ICommonEEVB1VoltageRegulator Regulator(object reg_id);
        IEnumerable<ICommonEEVB1VoltageRegulator> Regulators_From_Common(IEnumerable<CommonEEVB1.RegulatorID> common_reg_ids);
    }

    public interface ICommonEEVB1 :ICommonEVB1WithTables {
        event EventHandler<RegulatorEnableChangedEventArgs<CommonEEVB1.RegulatorID>> RegulatorEnableChanged;
        event EventHandler<RegulatorLevelChangedEventArgs<CommonEEVB1.RegulatorID ,CommonEEVB1.RegulatorVoltageID>> RegulatorLevelChanged;
        event EventHandler<MeasuredRegulatorEventArgs<CommonEEVB1.RegulatorID>> MeasuredRegulator;

        /// <summary>
        /// Uses new so that, seen through ICommonEEVB1, Tables has the narrower ICommonEEVB1Tables
        /// type. Because the two Tables members differ in type, an implementing class must
        /// implement one of them explicitly.
        /// </summary>
        new ICommonEEVB1Tables Tables { get; }
        CommonEEVB1.DUTBoardActualInfo DUT_Board { get; }
        string DUT_Board_Serial_Number { get; }
        /// <summary>
        /// Gives the power-on and power-off sequences as two separate arrays, so the off order is
        /// not implied to be the reverse of the on order.
        /// </summary>
        CommonEEVB1.RegulatorID[] Regulator_Power_On_Order { get; }
        CommonEEVB1.RegulatorID[] Regulator_Power_Off_Order { get; }
        string Regulator_Label(CommonEEVB1.RegulatorID regulator_id);
        bool Is_Regulator_Used(CommonEEVB1.RegulatorID regulator_id);

        A.NamedMutex Mutex { get; }
        int Fast_Mode { get; set; }

        CommonEEVBBoardIdentificationType Board_Identification_Type { get; }
        CommonEEVB1.DUTBoardActualInfo Read_DUT_Board_Type();

        void Refresh_DUT_Board_Info();

        double Read_Temperature();

        void Write_Eeprom(UInt16 address, byte[] data);
        byte[] Read_Eeprom_Raw(UInt16 address, int num_bytes);
        byte[] Read_Eeprom_Raw(CommonEEVB1.EepromLoc loc, int num_bytes = -1);
        CommonEEVB1.DigipotOffsets Read_Eeprom_Digipot_Offset(CommonEEVB1.RegulatorID regulator, CommonEEVB1.RegulatorVoltageID voltage);

        /// <summary>
        /// Stores offsets per regulator and named voltage as two signed bytes, so each offset lies
        /// in the range -128 to 127.
        /// </summary>
        void Write_Eeprom_Digipot_Offsets(CommonEEVB1.RegulatorID regulator, CommonEEVB1.RegulatorVoltageID voltage, sbyte r1_offset, sbyte r2_offset);
        void Write_Eeprom_Defaults();
        /// <summary>
        /// Fills the EEPROM from start_addr to end_addr with one byte value, and both bounds are
        /// 16-bit values from 0 to 65535.
        /// </summary>
        void Write_Repeating_To_Eeprom(byte byte_to_write_repeatibly, UInt16 start_addr, UInt16 end_addr);

        /// <summary>
        /// Returns the same Int16GainOffsetCalibration type that the first write overload takes, so
        /// a value read here can be passed straight back; the second write overload takes gain and
        /// offset as separate Int16 values.
        /// </summary>
        Int16GainOffsetCalibration Read_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc loc);

        void Write_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc loc, Int16GainOffsetCalibration cal);
        
        void Write_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc loc, Int16 gain, Int16 offset);

        float Read_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc loc);
        void Write_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc loc, float value);
        void Save_Eeprom_Report(string outfile, Com.ValmeRix.Timing.Misc.LineOutputFormat format);

        void Set_Expander_Signal(CommonEEVB1.ExpanderSignalID id, bool state);
        void Set_Expander_Signal(CommonEEVB1.ExpanderSignalID id, SignalState state);
        SignalState Read_Expander_Signal(CommonEEVB1.ExpanderSignalID id);

        void Set_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID regulator, bool enabled, bool pause_for_settle_time=false);
        bool Read_Voltage_Regulator_Enable(CommonEEVB1.RegulatorID regulator);

        /// <summary>
        /// Defaults enable_after_set to true in both level overloads, so a plain call also requests
        /// that the regulator be enabled; pass false to change only the level.
        /// pause_for_settle_time defaults to false.
        /// </summary>
        void Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID regulator, CommonEEVB1.RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
        /// <summary>
        /// Takes the level as a double instead of a named RegulatorVoltageID.
        /// </summary>
        void Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID regulator, double voltage, bool enable_after_set = true, bool pause_for_settle_time=false);
        void Set_Voltage_Regulator_Digipot(CommonEEVB1.RegulatorID regulator, CommonEEVB1.DigipotResistors r);
        void Set_Voltage_Regulator_Digipot(CommonEEVB1.RegulatorID regulator, byte r1, byte r2, int delay_after_write = 0);
        CommonEEVB1.DigipotResistors Read_Voltage_Regulator_Digipot(CommonEEVB1.RegulatorID regulator);

        void Write_Regulator_Levels_And_Enables_To_Non_Volatile_Memory();
        void Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory(CommonEEVB1.RegulatorID regulator_id);

        /// <summary>
        /// Is nullable, so callers must handle a regulator for which no RegulatorVoltageID is
        /// reported.
        /// </summary>
        Nullable<CommonEEVB1.RegulatorVoltageID> Read_Voltage_Level(CommonEEVB1.RegulatorID regulator_id);

        int Read_ADC(CommonEEVB1.ADCChannel channel);
        /// <summary>
        /// Limits num_samples to 255 per call because it is a byte, and returns a uint rather than
        /// the int of the channel overload.
        /// </summary>
        uint Read_ADC(byte port_index, byte pin_index, byte num_samples);

        double Measure_Internal_Voltage(CommonEEVB1.VoltageMuxChannel channel);
        double Measure_Internal_Voltage(CommonEEVB1.RegulatorID regulator_id);
        double Measure_Regulator_Voltage(CommonEEVB1.RegulatorID regulator);
        double Measure_External_Voltage();

        double Measure_Internal_Current(CommonEEVB1.CurrentMuxChannel channel);
        double Measure_Internal_Current(CommonEEVB1.RegulatorID regulator_id);
        double Measure_Regulator_Current(CommonEEVB1.RegulatorID regulator);
        double Measure_External_Current(bool usb_sense_jumper_on = false);


        void Set_Voltage_Mux(CommonEEVB1.VoltageMuxChannel channel);
        void Set_Current_Mux(CommonEEVB1.CurrentMuxChannel channel);
        void Set_Instrument_Amplifier_Mux(CommonEEVB1.InstrumentAmplifierMuxChannel channel);

        void Calibrate_Regulators();
        void Calibrate_Regulator(CommonEEVB1.RegulatorID regulator_id);

        void Calibrate_Regulator(CommonEEVB1.RegulatorID regulator_id, CommonEEVB1.RegulatorVoltageID voltage_id);

        /// <summary>
        /// Addresses board-level I2C devices by I2CDevice ID, while the bus-and-address overloads
        /// inherited from ICommonEVB1 stay available. The params array lets callers list bytes
        /// inline, for example I2C_Write(dev, 0x01, 0xFF).
        /// </summary>
        void I2C_Write(CommonEEVB1.I2CDevice deviceId, params byte[] data);
        byte[] I2C_Read(CommonEEVB1.I2CDevice deviceId, byte number_bytes_to_read);
        byte[] I2C_Read_Register(CommonEEVB1.I2CDevice device_id, byte command_or_register, byte number_bytes_to_read);

        bool Has_MAX14661_Mux { get; }

        FGTMController FGTM { get; }

        IEmbeddedDUTDriver Embedded_DUT_Driver(CommonEEVB1.EmbeddedDUT dut_id);

        int Board_Revision { get; }
        double Measure_DC_TestBus(CommonEEVB1.MeasureMode mode);

        void Set_Spare_GPIO(int channel, SignalState state);
        SignalState Read_Spare_GPIO(int channel);
        void Configure_Spare_GPIO(int channel, SignalDirection direction);

        double Measure_PullDown_Internal(int channel, SenseResistor sense_resistor, double pulldown_voltage);
        double Measure_PullUp_Internal(int channel, SenseResistor sense_resistor, double pulldown_voltage);
        double Measure_PullUp_External(int channel, double pulldown_voltage);
        double Measure_PullDown_External(int channel, double pulldown_voltage);


        /// <summary>
        /// Programs the 5338 clock from an NVM file, a project path or a single-device design; the
        /// 5346 overloads take a project path or a design.
        /// </summary>
        void Program_Ref_Clock_5338(string nvmfile_path);
        void Program_Ref_Clock_5338_Project(string project_path);
        void Program_Ref_Clock_5338_Design(Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign design);
        void Program_Ref_Clock_5346(string project_path);
        void Program_Ref_Clock_5346(Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign design);

        // SRAM Functions
        void SRAM_Write_Address_Look_Up_Table(byte table_address_msb, byte table_address_lsb, byte sram_page, byte sram_register);
        /// <summary>
        /// Passes SRAM and DUT addresses as separate msb and lsb bytes, so 0x1234 is given as 0x12
        /// then 0x34. number_of_registers is a byte, which allows at most 255 registers per call.
        /// </summary>
        void SRAM_Write_DUT_To_Memory(byte dut_address_start_msb, byte dut_address_start_lsb, byte number_of_registers, byte sram_address_start_msb, byte sram_address_start_lsb);
        byte SRAM_Read_From_Memory(byte sram_address_msb, byte sram_address_lsb);
        void SRAM_Monitor_DUT_Register(byte sram_address_msb, byte sram_address_lsb, byte dut_address_msb, byte dut_address_lsb, byte number_of_reads);
        void SRAM_Flush_Memory();
        void SRAM_Test_Memory();
        void SRAM_Write_To_Memory(byte sram_address_msb, byte sram_address_lsb, byte data);
        void SRAM_Instruction_Loop(int function_number, byte instruction_address_start, byte number_of_loops);

    }

}
