/*
 * Declares the control surface for an Si538x evaluation board. It covers board and part
 * identification, the DUT's I2C, SPI and C1 interfaces and register access, and regulator level
 * and enable control with calibration data kept in the board EEPROM. It also covers ADC and mux
 * measurements, expander and DUT pin signals, and change events. Regulator methods come in
 * overloads keyed either by Si538xEEVB or by CommonEEVB1 regulator IDs, and the two
 * Map_Regulator_ID overloads convert between those sets, returning null when there is no match.
 * Lock and Release bracket exclusive board use.
 */
using System;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.QA;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{


    public interface ISi538xEEVB
    {
        /// <summary>
        /// I2C_SEL is also one of the Si538xPinID values.
        /// </summary>
        bool DUT_Board_Has_I2C_SEL { get; }

        // board id and dut board infos
        PartID Board_ID { get; } // the part number of this DUT board
        /// <summary>
        /// DUT_Board has the same type that Read_DUT_Board_Type returns.
        /// </summary>
        CommonEEVB1.DUTBoardActualInfo DUT_Board { get; }

        /// <summary>
        /// The power-on and power-off orders are two separate arrays, so the off order need not be
        /// the on order reversed.
        /// </summary>
        CommonEEVB1.RegulatorID[] Regulator_Power_On_Order { get; }
        CommonEEVB1.RegulatorID[] Regulator_Power_Off_Order { get; }

        /// <summary>
        /// Tables binds the shared CommonEEVB1 table set to this family's design, regulator, pin
        /// and signal types.
        /// </summary>
        CommonEEVB1<Si538xDesign, Si538xEEVB.RegulatorID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary, CommonEEVB1.DUTBoardInfo, CommonEEVB1.DUTBoardList, CommonEEVB1.DUTBoardActualInfo>.InfoTables Tables { get; }

        /// <summary>
        /// Only Part_ID is settable. Part_Family_ID and Part_ID_Or_Fallback are read-only.
        /// </summary>
        PartID Part_ID { get; set; }
        PartFamilyID Part_Family_ID { get; }
        PartID Part_ID_Or_Fallback { get; }

        #region Interface

        DUTI2CConfig DUT_I2C { get; }
        /// <summary>
        /// DUT_Communication_Mode has no setter. The interface switches the DUT interface through
        /// Set_DUT_To_I2C_Mode or Set_DUT_To_SPI_Mode.
        /// </summary>
        DUTCommunicationMode DUT_Communication_Mode { get; }
        bool DUT_Use_SPI_Burst_Write { get; set; }
        DUTCommandMode DUT_Command_Mode { get; set; }
        /// <summary>
        /// Nullable, so it can hold no address as well as any byte value.
        /// </summary>
        byte? Forced_DUT_I2C_Address { get; set; }

        /// <summary>
        /// Each Supports_ flag tells callers whether a feature group is available on this board
        /// before they use its members.
        /// </summary>
        bool Supports_DUT_SPI { get; }     
        bool Supports_DUT_I2C { get; }
        bool Supports_DUT_GPIO { get; }
        bool Supports_DUT_Mode_Config { get; }
        bool Supports_DUT_C1 { get; }
        bool Supports_DUT_Register_Read_Write { get; }

        // multi-DUT boards only
        byte DUT_Target { get; set; }
        /// <summary>
        /// DUT_Target_Values lists the byte values that can be offered for DUT_Target.
        /// </summary>
        byte[] DUT_Target_Values { get; }

        #endregion

        #region Context for EEVB functions

        /// <summary>
        /// Unlike most regulator members here, VDDO_Regulators yields CommonEEVB1 IDs, not
        /// Si538xEEVB IDs.
        /// </summary>
        System.Collections.Generic.IEnumerable<CommonEEVB1.RegulatorID> VDDO_Regulators { get; }
        bool Skip_Regulator_Setup_In_Design_Sync { get; }

        CommonMCU1 MCU { get; }

        // offline flag
        bool Is_Offline { get; }
        bool Is_Online { get; }

        USBXpressDevice USB { get; }
        /// <summary>
        /// Mutex to ensure mutually exclusively acccess to dll and eevb objects.
        /// </summary>
        A.NamedMutex Mutex { get; }
        /// <summary>
        /// 0 - No Fast Mode
        /// 1 - Minimal API Calls.
        /// 2 - No Caching of Reads.
        /// 3 - Aggressive Timing.
        /// Only set value 1 or bigger only if you know what you are doing.
        /// </summary>
        int Fast_Mode { get; set; }

        #endregion

        #region Map Regulator ID Mix

        /// <summary>
        /// Map Regulator ID
        /// </summary>
        /// <param name="regulator_id">Si538x Regulator ID</param>
        /// <returns>CommonEEVB1 Regulator ID</returns>
        CommonEEVB1.RegulatorID? Map_Regulator_ID(Si538xEEVB.RegulatorID regulator_id);
        /// <summary>
        /// Map Regulator ID
        /// </summary>
        /// <param name="regulator_id">CommonEEVB1 Regulator ID</param>
        /// <returns>Si538x Regulator ID</returns>
        Si538xEEVB.RegulatorID? Map_Regulator_ID(CommonEEVB1.RegulatorID regulator_id);

        #endregion

        #region EEVB Functions

        // regulator controls
        void Set_Voltage_Regulator_Level(Si538xEEVB.RegulatorID regulator, Si538xEEVB.RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
        /// <summary>
        /// This overload takes the CommonEEVB1 ID and level types. Its defaults match the Si538x
        /// overload above: enable after setting, and no settle pause.
        /// </summary>
        void Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID regulator, CommonEEVB1.RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
        /// <summary>
        /// The turned_on flag lets turn-on and turn-off report different settle times.
        /// </summary>
        int Regulator_Settle_Time(bool turned_on);

        // serial number and board type readings
        string DUT_Board_Serial_Number { get; }
        /// <summary>
        /// The message-only Obsolete attribute makes calls compile with a warning, not an error.
        /// DUT_Board_Serial_Number is the replacement.
        /// </summary>
        [Obsolete("use DUT_Board_Serial_Number property instead")]
        string Read_DUT_Board_Serial_Number();
        CommonEEVB1.DUTBoardActualInfo Read_DUT_Board_Type();

        // our temperature readings
        double Read_Temperature();

        // eeprom loc control
        void Write_Eeprom(ushort address, byte[] data);
        /// <summary>
        /// This overload reads from a raw 16-bit address and always needs an explicit byte count.
        /// Only the EepromLoc overload below lets num_bytes default to -1.
        /// </summary>
        byte[] Read_Eeprom_Raw(ushort address, int num_bytes);
        byte[] Read_Eeprom_Raw(CommonEEVB1.EepromLoc loc, int num_bytes = -1);

        // eeprom digipot offset
        CommonEEVB1.DigipotOffsets Read_Eeprom_Digipot_Offset(CommonEEVB1.RegulatorID regulator, CommonEEVB1.RegulatorVoltageID voltage);
        /// <summary>
        /// Both offsets are signed bytes. Read_Eeprom_Digipot_Offset returns them per regulator and
        /// voltage pair, so each level keeps its own pair.
        /// </summary>
        void Write_Eeprom_Digipot_Offsets(CommonEEVB1.RegulatorID regulator, CommonEEVB1.RegulatorVoltageID voltage, sbyte r1_offset, sbyte r2_offset);

        // eeprom default values
        void Write_Eeprom_Defaults();
        /// <summary>
        /// Fills the address range from start_addr to end_addr with one repeated byte value.
        /// </summary>
        void Write_Repeating_To_Eeprom(byte byte_to_write_repeatibly, ushort start_addr, ushort end_addr);

        // meausuring guys
        Int16GainOffsetCalibration Read_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc loc);
        /// <summary>
        /// Gain and offset can be written either as one Int16GainOffsetCalibration or as two raw
        /// shorts.
        /// </summary>
        void Write_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc loc, Int16GainOffsetCalibration cal);
        void Write_Eeprom_ADC_Gain_Offset(CommonEEVB1.ADCGainOffsetEepromLoc loc, short gain, short offset);

        /// <summary>
        /// The divider value is stored and read back as a float.
        /// </summary>
        float Read_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc loc);
        void Write_Eeprom_ADC_Divide(CommonEEVB1.ADCVoltageDividerEepromLoc loc, float value);

        // report save        
        void Save_Eeprom_Report(string outfile, LineOutputFormat format);

        // expander
        void Set_Expander_Signal(CommonEEVB1.ExpanderSignalID id, bool state);
        /// <summary>
        /// Takes a SignalState, unlike the bool overload above. Reads also return SignalState.
        /// </summary>
        void Set_Expander_Signal(CommonEEVB1.ExpanderSignalID id, SignalState state);
        SignalState Read_Expander_Signal(CommonEEVB1.ExpanderSignalID id);

        // menu items
        void Write_Regulator_Levels_And_Enables_To_Non_Volatile_Memory();

        // low-level ADC
        int Read_ADC(CommonEEVB1.ADCChannel channel);
        /// <summary>
        /// This overload addresses the ADC by port and pin and takes a byte sample count, so at
        /// most 255 samples. It returns a uint, where the channel overload returns an int.
        /// </summary>
        uint Read_ADC(byte port_index, byte pin_index, byte num_samples);

        // amplifier measurements
        double Measure_Internal_Voltage(CommonEEVB1.VoltageMuxChannel channel);
        double Measure_External_Voltage();
        /// <summary>
        /// usb_sense_jumper_on defaults to false.
        /// </summary>
        double Measure_External_Current(bool usb_sense_jumper_on = false);

        // gpio mux
        void Set_Voltage_Mux(CommonEEVB1.VoltageMuxChannel channel);
        void Set_Current_Mux(CommonEEVB1.CurrentMuxChannel channel);
        void Set_Instrument_Amplifier_Mux(CommonEEVB1.InstrumentAmplifierMuxChannel channel);

        // calibration
        void Calibrate_Regulators();
        /// <summary>
        /// One overload calibrates every level of a regulator, the other one level.
        /// Calibrate_Regulators covers all regulators.
        /// </summary>
        void Calibrate_Regulator(CommonEEVB1.RegulatorID regulator_id);
        void Calibrate_Regulator(CommonEEVB1.RegulatorID regulator_id, CommonEEVB1.RegulatorVoltageID voltage_id);

        // i2c interface with automatic i2c switch support
        void I2C_Write(CommonEEVB1.I2CDevice deviceId, params byte[] data);
        byte[] I2C_Read(CommonEEVB1.I2CDevice deviceId, byte number_bytes_to_read);
        byte[] I2C_Read_Register(CommonEEVB1.I2CDevice device_id, byte command_or_register, byte number_bytes_to_read);

        /// <summary>
        /// Regulator_Label takes a CommonEEVB1 ID, while Is_Regulator_Used and the double-voltage
        /// setter below take Si538xEEVB IDs.
        /// </summary>
        string Regulator_Label(CommonEEVB1.RegulatorID regulator_id);
        bool Is_Regulator_Used(Si538xEEVB.RegulatorID regulator_id);
        /// <summary>
        /// Sets an arbitrary voltage as a double rather than one of the enumerated
        /// RegulatorVoltageID levels.
        /// </summary>
        void Set_Voltage_Regulator_Level(Si538xEEVB.RegulatorID regulator_id, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);

        // low-level for regulators
        void Set_Voltage_Regulator_Digipot(Si538xEEVB.RegulatorID regulator_id, CommonEEVB1.DigipotResistors r);
        /// <summary>
        /// delay_after_write defaults to 0.
        /// </summary>
        void Set_Voltage_Regulator_Digipot(Si538xEEVB.RegulatorID regulator_id, byte r1, byte r2, int delay_after_write = 0);
        CommonEEVB1.DigipotResistors Read_Voltage_Regulator_Digipot(Si538xEEVB.RegulatorID regulator_id);
        /// <summary>
        /// Stores one regulator's level and enable. The plural method above stores them for every
        /// regulator.
        /// </summary>
        void Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory(Si538xEEVB.RegulatorID regulator_id);

        // measurement guys
        double Measure_Internal_Voltage(Si538xEEVB.RegulatorID regulator_id);
        /// <summary>
        /// Internal and regulator voltage and current are measured through separate calls.
        /// </summary>
        double Measure_Internal_Current(Si538xEEVB.RegulatorID regulator_id);
        double Measure_Regulator_Voltage(Si538xEEVB.RegulatorID regulator_id);
        double Measure_Regulator_Current(Si538xEEVB.RegulatorID regulator_id);

        void Set_Voltage_Regulator_Enable(Si538xEEVB.RegulatorID regulator_id, bool enabled, bool pause_for_settle_time = false);
        bool Read_Voltage_Regulator_Enable(Si538xEEVB.RegulatorID regulator_id);
        /// <summary>
        /// Nullable: a read may yield no enumerated level.
        /// </summary>
        CommonEEVB1.RegulatorVoltageID? Read_Voltage_Level(Si538xEEVB.RegulatorID regulator_id);

        // used for pin control
        void Set_DUT_Signal(IDUTSignal signal, bool state);
        /// <summary>
        /// DUT pins can be driven by an IDUTSignal object or by Si538xPinID, each with bool or
        /// SignalState overloads.
        /// </summary>
        void Set_DUT_Signal(IDUTSignal signal, SignalState state);
        SignalState Read_DUT_Signal(IDUTSignal signal);
        void Set_DUT_Signal(Si538xPinID signal_id, bool state);
        void Set_DUT_Signal(Si538xPinID signal_id, SignalState state);
        SignalState Read_DUT_Signal(Si538xPinID signal_id);
        /// <summary>
        /// Sets the pin's F32x GPIO mode rather than its level.
        /// </summary>
        void Configure_DUT_Signal(Si538xPinID signal_id, F32xGPIOMode mode);

        #endregion

        #region EEVB Events

        /// <summary>
        /// The regulator events carry CommonEEVB1 IDs even when the change was requested with
        /// Si538xEEVB IDs.
        /// </summary>
        event EventHandler<RegulatorEnableChangedEventArgs<CommonEEVB1.RegulatorID>> RegulatorEnableChanged;
        event EventHandler<RegulatorLevelChangedEventArgs<CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID>> RegulatorLevelChanged;
        event EventHandler<MeasuredRegulatorEventArgs<CommonEEVB1.RegulatorID>> MeasuredRegulator;
        /// <summary>
        /// DUTModeUpdated carries plain EventArgs only.
        /// </summary>
        event EventHandler DUTModeUpdated;

        #endregion

        #region Firmware and Board Info

        Version MCU_Firmware_Version { get; }
        /// <summary>
        /// As above, a message-only Obsolete that points to MCU_Firmware_Version.
        /// </summary>
        [Obsolete("use MCU_Firmware_Version property instead")]
        Version Read_Firmware_Version();
        string MCU_Board_Serial_Number { get; }
        [Obsolete("use MCU_Board_Serial_Number property instead")]
        string Read_MCU_Board_Serial_Number();

        #endregion

        #region SPI and I2C functions

        /// <summary>
        /// Set A0 and A1 to the specified states, set DUT MUXes to I2C mode and configures other multiplexers accordingly.
        /// </summary>
        /// <param name="a0_pin_state"></param>
        /// <param name="a1_pin_state"></param>
        void Set_DUT_To_I2C_Mode(SignalState a0_pin_state, SignalState a1_pin_state);

        /// <summary>
        /// SPI setup takes an SPIMode, while the I2C setup above takes the A0 and A1 pin states.
        /// </summary>
        void Set_DUT_To_SPI_Mode(SPIMode mode);

        void Set_I2C_Speed(I2CSpeed speed);
        /// <summary>
        /// The SPI speed is set as a double but read back as a uint, so the value read back can
        /// differ from the one set.
        /// </summary>
        I2CSpeed Get_I2C_Speed();

        /// <summary>
        /// This sets SCLK frequency
        /// </summary>
        /// <param name="speed"></param>
        void Set_SPI_Speed(double speed);
        /// <summary>
        /// This returns SCLK frequency.
        /// </summary>
        uint Get_SPI_Speed();

        string DUT_Modes_Summary();

        // i2c interface manually specifying i2c bus and address
        void I2C_Write(I2CBus bus, byte address, params byte[] data);
        /// <summary>
        /// These overloads take the bus and 7-bit address directly instead of a
        /// CommonEEVB1.I2CDevice.
        /// </summary>
        byte[] I2C_Read(I2CBus bus, byte address, byte number_bytes_to_read);
        byte[] I2C_Read_Register(I2CBus i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read);

        // dut reads writes
        byte Read_DUT_Byte(uint address);
        /// <summary>
        /// DUT register addresses are uint. Write_DUT_Bytes takes params, so bytes can be listed
        /// inline.
        /// </summary>
        byte[] Read_DUT_Bytes(uint address, int num_bytes);
        void Write_DUT_Byte(uint address, byte data);
        void Write_DUT_Bytes(uint address, params byte[] data);

        // utilities
        byte Decode_I2C_Address(SignalState a0_pin_state, SignalState a1_pin_state);

        #region Output Peripheral Supplies

        void Set_Voltage_Regulators_Enable(bool enable, bool pause_for_settle_time = false);
        /// <summary>
        /// Output supplies are addressed by int index. Supply_Regulator maps such an index to its
        /// CommonEEVB1 regulator.
        /// </summary>
        void Set_Output_Regulator_Level(int supply_index, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
        void Set_Output_Regulator_Enable(int supply_index, bool enabled, bool pause_for_settle_time = false);
        /// <summary>
        /// Get Regulator ID of the Regulator that supplies the given dut supply.
        /// </summary>
        CommonEEVB1.RegulatorID Supply_Regulator(int supply_index);

        #endregion

        #endregion

        #region C1 and C2 Pins

        /// <summary>
        /// C1 access takes a target byte first. Setting the address with enable_auto_increment lets
        /// repeated data reads or writes move through addresses.
        /// </summary>
        void C1_Set_Address(byte c1_target, byte address, bool enable_auto_increment);
        byte C1_Read_Data(byte c1_target);
        void C1_Write_Data(byte c1_target, byte data);

        #endregion

        #region Mutex

        /// <summary>
        /// Mutex to ensure mutually exclusive access between different commands to the board.
        /// </summary>
        A.JUK Lock();
        /// <summary>
        /// Release ends what Lock began, so every Lock needs a matching Release.
        /// </summary>
        void Release();

        #endregion

        /// <summary>
        /// Indirect access takes a 16-bit register address through an I2C device, and the write
        /// takes a mode byte.
        /// </summary>
        byte[] Read_DUT_Bytes_Indirect_I2C(I2CBus i2c_bus, byte i2c_address, ushort reg_address, byte count);
        void Write_DUT_Bytes_Indirect_I2C(I2CBus i2c_bus, byte i2c_address, ushort reg_address, byte write_mode, params byte[] data);
    }
}
