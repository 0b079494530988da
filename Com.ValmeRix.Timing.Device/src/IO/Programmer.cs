using MathNet.Numerics.Statistics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using FlexCel.Core;
using FlexCel.XlsAdapter;

using Free.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.QA;

namespace Com.ValmeRix.Timing.Device.IO {
    /// <summary>
    /// Contract for the programmer board as a whole. It combines board control (regulators, LEDs,
    /// MCU signals, bus modes) with every register-access interface, so one instance can serve all
    /// of those roles.
    /// </summary>
    public interface IFieldProgrammer : II2CBridgeCapableBoard, IBoard, IEVB, IRequestAPIBase, IRegisterProgrammerMultiByte, IRegisterProgrammer, II2CDriver, IBridgedRegisterProgrammer {

        event EventHandler<FieldProgrammer.SocketChangedEventArgs> SocketChanged;
        event EventHandler<FieldProgrammer.DUTPowerChangedEventArgs> DUTPowerChanged;

        /// <summary>
        /// Lower-level MCU command surface. Members here that take SignalState, bus or pin
        /// arguments map onto the calls exposed by this object.
        /// </summary>
        IFieldProgrammerMCU MCU { get; }

        FieldProgrammer.SocketInfo Socket { get; }
        FieldProgrammer.InfoTables  Tables { get; }

        /// <summary>
        /// Reports the DUT power state as seen in socketed use. It is separate from Is_Socketed,
        /// because a socket can be present while power is off.
        /// </summary>
        bool Is_Socket_DUT_Power_On { get; }

        bool DUT_Board_Has_I2C_SEL { get; }

        bool Is_Socketed { get; }
        bool Is_Wired { get; }

        FieldProgrammerTarget Target { get; }
        string Target_Label { get; }

        /// <summary>
        /// Off and on orders are exposed as separate arrays because the sequence matters. Callers
        /// should walk them in the given order rather than sorting or reusing one order reversed.
        /// </summary>
        FieldProgrammer.RegulatorID[] Regulator_Power_Off_Order { get; }
        FieldProgrammer.RegulatorID[] Regulator_Power_On_Order { get; }

        DUTCommunicationMode DUT_Communication_Mode { get; }

        bool DUT_Use_SPI_Burst_Write { get; set; }

        DUTCommandMode DUT_Command_Mode { get; set; }

        /// <summary>
        /// Nullable, so no value means no forced address. Any value given is a 7-bit address, as on
        /// the II2CDriver methods.
        /// </summary>
        byte? Forced_DUT_I2C_Address { get; set; }

        bool Supports_DUT_SPI { get; }
        bool Supports_DUT_I2C { get; }

        bool Supports_DUT_GPIO { get; }

        bool Supports_DUT_Mode_Config { get; }

        bool Supports_DUT_C1 { get; }

        bool Supports_DUT_C2OverI2C { get; }

        bool Supports_DUT_Register_Read_Write { get; }

        /// <summary>
        /// Selects among the entries of DUT_Target_Values, which lists the values this board
        /// accepts.
        /// </summary>
        byte DUT_Target { get; set; }
        byte[] DUT_Target_Values { get; }

        IEnumerable<FieldProgrammer.RegulatorID> VDDO_Regulators { get; }
        bool Is_I2C_Indirect_Based { get; }
        bool Skip_Regulator_Setup_In_Design_Sync { get; }

        FieldProgrammer.SocketInfo Detect_Socket();
        FieldProgrammer.SocketAndDUTState Check_Socket_And_DUT_State();

        /// <summary>
        /// Returns SignalState rather than bool, so a read can report more than a plain logic
        /// level. Use the SignalState overload of Set_MCU_Signal when the bool form cannot express
        /// the wanted state.
        /// </summary>
        SignalState Read_MCU_Signal(FieldProgrammer.MCUSignalID signal_id);
        void Set_MCU_Signal(FieldProgrammer.MCUSignalID signal_id, bool state);
        void Set_MCU_Signal(FieldProgrammer.MCUSignalID signal_id, SignalState state);

        /// <summary>
        /// With pause_for_settle_time true, the call waits for the regulator to settle before
        /// returning. Regulator_Settle_Time gives that delay, which differs for turning on and off.
        /// </summary>
        void Set_Voltage_Regulator_Enable(FieldProgrammer.RegulatorID regulator_id, bool enabled, bool pause_for_settle_time = false);
        bool Read_Voltage_Regulator_Enable(FieldProgrammer.RegulatorID regulator_id);

        // This version allows for "custom" regulator voltages that can only be set by
        // specifying them.  You'll need to either hardcode the enum in or supply it from
        // a user input box.
        void Set_Voltage_Regulator_Level(FieldProgrammer.RegulatorID regulator_id, FieldProgrammerRegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false);

        // This version MAY set a custom regulator level if the level matches a custom level.
        // Otherwise it uses one of the standard levels
        void Set_Voltage_Regulator_Level(FieldProgrammer.RegulatorID regulator, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);

        /// <summary>
        /// Has the same shape as Set_Voltage_Regulator_Enable. Both take the settle pause as an
        /// option.
        /// </summary>
        void Enable_Regulator(FieldProgrammer.RegulatorID regulator_id, bool enabled, bool pause_for_settle_time = false);

        double Read_VDD_Current();

        void Set_LED_Busy();
        void Set_LED_Ready(bool force = false);
        void Set_LED_Pass();
        void Set_LED_Fail();
        void Clear_LED_Pass_Fail();
        void Set_LED(FieldProgrammer.LED led, FieldProgrammer.LEDState state);

        /// <summary>
        /// num_samples is a byte, so at most 255 samples are taken per read.
        /// </summary>
        double Read_ADC(byte num_samples);

        /// <summary>
        /// The delay differs by direction, so pass true when powering up and false when powering
        /// down.
        /// </summary>
        int Regulator_Settle_Time(bool turned_on);

        void Set_DUT_To_I2C_Mode(byte address);

        void Enable_DUT_Power_If_Socketed();
        void Set_DUT_Power(bool power_on, bool pause_for_settle_time = false);

        /// <summary>
        /// force_spi_in_socket_mode lets SPI be chosen even when the board is in socket mode.
        /// </summary>
        void Set_Comms_And_Power_Up(FieldProgrammerInterfacePrefs prefs, bool force_spi_in_socket_mode = false);



        A.NamedMutex Mutex { get; }
        /// <summary>
        /// Declared here and on IFieldProgrammerMCU with the same type, so the board and its MCU
        /// expose matching members.
        /// </summary>
        int Fast_Mode { get; set; }

        event EventHandler<RegulatorEnableChangedEventArgs<FieldProgrammer.RegulatorID>> RegulatorEnableChanged;
        event EventHandler<RegulatorLevelChangedEventArgs<FieldProgrammer.RegulatorID, FieldProgrammerRegulatorVoltageID>> RegulatorLevelChanged;
        event EventHandler<MeasuredRegulatorEventArgs<FieldProgrammer.RegulatorID>> MeasuredRegulator;
        event EventHandler DUTModeUpdated;
        /// <summary>
        /// A0/A1 pin states select the DUT I2C address. Decode_I2C_Address gives the address a
        /// given pin pair produces.
        /// </summary>
        void Set_DUT_To_I2C_Mode(SignalState a0_pin_state, SignalState a1_pin_state);
        void Set_DUT_To_I2C_Mode();
        void Set_DUT_To_I2C_Bridged_Mode(byte i2c_address);
        void Set_DUT_To_SPI_Mode(SPIMode mode);
        void Set_DUT_To_C2OverI2C_Mode();

        void Set_I2C_Speed(I2CSpeed speed);
        I2CSpeed Get_I2C_Speed();
        /// <summary>
        /// Takes a double here but the MCU takes and returns uint. Get_SPI_Speed reports the uint
        /// value, which can differ from the requested double.
        /// </summary>
        void Set_SPI_Speed(double speed);
        uint Get_SPI_Speed();

        string DUT_Modes_Summary();


        byte Decode_I2C_Address(SignalState a0_pin_state, SignalState a1_pin_state);

        void Set_Voltage_Regulators_Enable(bool enable, bool pause_for_settle_time = false);

        /// <summary>
        /// supply_index is a numbered output supply. Supply_Regulator maps it to the RegulatorID
        /// that actually gets set.
        /// </summary>
        void Set_Output_Regulator_Level(int supply_index, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
        void Set_Output_Regulator_Enable(int supply_index, bool enabled, bool pause_for_settle_time = false);
        FieldProgrammer.RegulatorID Supply_Regulator(int supply_index);

        /// <summary>
        /// With enable_auto_increment true, successive C1 data reads and writes move through
        /// consecutive addresses without resetting the address.
        /// </summary>
        void C1_Set_Address(byte c1_target, byte address, bool enable_auto_increment);
        byte C1_Read_Data(byte c1_target);
        void C1_Write_Data(byte c1_target, byte data);
        bool Auto_Detect_Socket_Change { get; set; }
    }

    /// <summary>
    /// Raw MCU commands sent over USB. Overloads taking I2CBus and taking byte address the same
    /// buses in two forms.
    /// </summary>
    public interface IFieldProgrammerMCU {
        void Enable_DUT_I2C_Mode(SignalState a0_state, SignalState a1_state, byte i2c_address);

        void Enable_DUT_SPI_3WIRE_Mode();
        void Enable_DUT_SPI_4WIRE_Mode();

        void Set_I2C_Speed(I2CSpeed speed);
        I2CSpeed Get_I2C_Speed();
        void Set_SPI_Speed(uint speed);
        uint Get_SPI_Speed();

        /// <summary>
        /// Names the MCU port and pin used as the I2C select line.
        /// </summary>
        void Configure_I2C_SEL(byte i2c_sel_port, byte i2c_sel_pin);

        void Disable_All_Comms();

        void Enable_All_Comms();

        void I2C_Write(I2CBus i2c_bus, byte i2c_slave_address, params byte[] data);
        void I2C_Write(byte i2c_bus, byte i2c_slave_address, params byte[] data);

        byte[] I2C_Read(I2CBus i2c_bus, byte i2c_slave_address, byte number_bytes_to_read);
        byte[] I2C_Read(byte i2c_bus, byte i2c_slave_address, byte number_bytes_to_read);

        /// <summary>
        /// With ignore_ack_nack true, the message is sent without failing on a missing acknowledge.
        /// </summary>
        void I2C_Send_Message(byte i2c_bus, bool ignore_ack_nack, params byte[] data);

        byte[] I2C_Read_Register(I2CBus i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read);
        byte[] I2C_Read_Register(byte i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read);

        /// <summary>
        /// Address, read and write calls work on an address register. The _And_Increment forms
        /// advance it after each byte, so a run of them touches consecutive registers.
        /// </summary>
        void SPI_Set_Address(byte address);
        void SPI_Write_Byte(byte data);
        void SPI_Write_Byte_And_Increment(byte data);
        byte SPI_Read_Byte();
        byte SPI_Read_Byte_And_Increment();
        void SPI_Burst_Write(byte address, params byte[] data);

        void Configure_GPIO(byte port_index, byte pin_index, F32xGPIOMode mode);
        void Set_GPO(byte port_index, byte pin_index, SignalState state);
        void Set_GPO(byte port_index, byte pin_index, bool logic_1);
        SignalState Read_GPI(byte port_index, byte pin_index);

        /// <summary>
        /// Returns a raw summed or averaged count as UInt32, not volts. num_samples is limited to
        /// 255.
        /// </summary>
        UInt32 Read_ADC(byte port_index, byte pin_index, byte num_samples);

        String Read_Daughterboard_Serial_Number(HexFormat hex_format = HexFormat.Uppercase_0x);
        String Read_Motherboard_Serial_Number(HexFormat hex_format = HexFormat.Uppercase_0x);

        void Refresh_Firmware_Version();
        Version Firmware_Version { get; }

        void Goto_Bootloader();

        /// <summary>
        /// c1_bus selects which C1 bus to use. auto_increment has the same meaning as in
        /// C1_Set_Address.
        /// </summary>
        byte C1_Read(C1Target target, byte c1_bus);
        void C1_Write(C1Target target, byte c1_bus, byte data, bool auto_increment);

        /// <summary>
        /// Dispatches to the Via_I2C or Via_SPI forms by mode. use_spi_burst_write only affects SPI
        /// writes.
        /// </summary>
        void Reg_Write(DUTCommunicationMode mode, bool use_spi_burst_write, UInt16 reg_address, params byte[] data);
        /// <summary>
        /// Register addresses here are 16-bit, while Write_DUT_Byte and Read_DUT_Byte take UInt32.
        /// Reads are capped at 255 bytes by the byte count.
        /// </summary>
        byte[] Reg_Read(DUTCommunicationMode mode, UInt16 reg_address, byte number_bytes_to_read);

        void Reg_Write_Via_I2C(UInt16 reg_address, params byte[] data);
        byte[] Reg_Read_Via_I2C(UInt16 reg_address, byte number_bytes_to_read);

        void Reg_Write_Via_SPI_Burst(UInt16 reg_address, params byte[] data);
        void Reg_Write_Via_SPI(UInt16 reg_address, params byte[] data);
        byte[] Reg_Read_Via_SPI(UInt16 reg_address, byte number_bytes_to_read);

        void Reset_USB_Communication();

        /// <summary>
        /// timeout_ms defaults to -1. has_status_code_in_return_packet tells the reply parser
        /// whether the first returned byte is a status code rather than data.
        /// </summary>
        byte[] Do_Transaction(byte[] packet, int num_bytes_to_read, string request_overiew_msg, int timeout_ms = -1, bool has_status_code_in_return_packet = true, bool excluding_presence_timeout = false);

        void Dispose();


        // Exclusive access for this particular instance
        bool Is_Offline { get; }
        bool Is_Online { get; }
        USBXpressDevice USB { get; }
        A.NamedMutex Mutex { get; }
        int Fast_Mode { get; set; }
        /// <summary>
        /// Lock and Release come as a pair, so every Lock needs a matching Release, including on
        /// exception paths.
        /// </summary>
        A.JUK Lock();
        void Release();
    }

    /// <summary>
    /// One named field in the register map. It may span several registers from Start_Addr to
    /// End_Addr, with each part described by an IRegmapRegister.
    /// </summary>
    public interface IRegmapSetting {
        string Name { get; set; }

        uint Start_Addr { get; }
        uint End_Addr { get; }
        /// <summary>
        /// Number of bytes covered by the setting. Num_Bits can be smaller than Num_Bytes * 8, for
        /// example 3 bits inside one byte.
        /// </summary>
        int Num_Bytes { get; }

        int Num_Bits { get; set; }

        /// <summary>
        /// ulong limits a setting to 64 bits. For a 3-bit setting the largest value is 7.
        /// </summary>
        ulong Max_Value { get; }
        ulong Default_Value { get; set; }

        bool Is_Locked { get; set; }
        bool Is_Read_Only { get; set; }
        bool Is_Self_Clearing { get; set; }

        /// <summary>
        /// A Setting with this property true is normally hidden from the end customer
        /// of a product.  Two versions are created per device when compiled: one for
        /// the customer, and one for Engineering.
        /// </summary>
        bool Is_Hidden { get; set; }

        string Description { get; set; }

        string Location_Label();
        /// <summary>
        /// num_address_bytes controls how wide the address is printed.
        /// </summary>
        string Location_Label(int num_address_bytes);
        bool On_Addr(uint address);
        List<RegmapSettingOption> Options { get; }
        IEnumerable<IRegmapRegister> Registers { get; }
        /// <summary>
        /// With treat_locked_as_read_only true by default, locked settings are labelled like
        /// read-only ones.
        /// </summary>
        string Type_Label(bool treat_locked_as_read_only = true);
        string NVM_Type_Label(Com.ValmeRix.Timing.Device.Misc.PartID part_id);
        string NVM_Type_Label();

        /// <summary>
        /// This settings should only be writable in burn files, not in conjunction with profiles
        /// </summary>
        bool Is_NVM_Backed { get; }
        NVMType NVM_Type { get; }
    }

    /// <summary>
    /// Maps one byte of a setting. Mask selects bits within the register at Addr. Start_Bit and LSB
    /// place those bits inside the setting's value.
    /// </summary>
    public interface IRegmapRegister {
        UInt32 Addr { get; set; }
        Byte LSB { get; set; }
        Byte Mask { get; set; }
        Byte Start_Bit { get; set; }
        NVMType NVM_Type { get; set; }
    }

    public interface IRegmapData {
        IEnumerable<IRegmapSetting> Settings { get; }
    }

    /// <summary>
    /// Member values come from declaration order, so inserting or reordering members changes the
    /// numeric value of later members.
    /// </summary>
    public enum NVMType{
        /// <summary>
        /// Setting cannot be stored in an NVM like USER or F800, and thus cannot
        ///     be written to by profiles or burn files.  The setting is read-only
        ///     for all intents and purposes as NVM cannot save it and is always
        ///     calculated by the firmware at power on, or at times of config change.
        /// </summary>
        None,


        /// <summary>
        /// Setting is part of the user setup defining the default startup configs.
        /// </summary>
        User,


        Internal,


        /// <summary>
        /// Indicates a variable that should never be burned.  The writes are put in a bankless
        /// write that should be applied to the complete F800 stamp.
        /// </summary>
        Bankless,

        /// <summary>
        /// These NVM settings are a value that is either writeable (when profiles are loading) to USER or BANKLESS
        /// locations, or burnable (when profiles are not loading).
        /// </summary>
        Special,
        // Members that callers name, with the same value where only the spelling differs.
        ACCESS = 5,
        ALL,
        Complete_NVM,
        Config,
        CustomerReadOnly,
        FACTORY,
        FLASH,
        ICS,
        LastCustFuse,
        MCU_FIRMWARE,
        MultiProfileNVM,
        NVM,
        No_Bank_NVM,
        NoneVolatile,
        NotSpecified,
        NvmB,
        NvmY,
        O1,
        O2,
        OTP,
        PTE,
        Permanent,
        RAM,
        RAM_One_Time_Write,
        REI,
        RER,
        Read_Only,
        Read_Write,
        Runtime,
        Temporary,
        Traditional,
        ULOCKWR,
        Undefined,
        UserFuse,
        UserVolatileNonVolatile,
        User_NVM,
        ValmeRix_NVM,
        Valmerix,
        Volatile,
        Volatile_HID,
        Volatile_Only,
        Volatile_User,
        ZALVOLIX,
        Flash = FLASH,
        VOLATILE = Volatile,
        VolatileOnly = Volatile_Only

    }

    /// <summary>
    /// Interface for intermediate-level I2C commands.  For our products, this will almost always
    /// be the I2C over USB command to an EVB MCU.  This level of command should not be involved in 
    /// low-level details like slave addressing, it expects to be already set for a specific device.
    /// </summary>
    public interface II2CDriver {
        /// <summary>
        /// Write the specified data bytes to the specified slave address.
        /// </summary>
        /// <param name="i2c_slave_address">7-bit I2C slave address</param>
        /// <param name="data">Array of bytes to be written</param>
        void I2C_Write(byte i2c_slave_address, params byte[] data);

        /// <summary>
        /// Read the specified number of bytes from the DUT
        /// </summary>
        /// <param name="i2c_slave_address">7-bit I2C slave address</param>
        /// <param name="number_bytes_to_read">Number of bytes to read</param>
        /// <returns>The data returned from the read operation</returns>
        byte[] I2C_Read(byte i2c_slave_address, byte number_bytes_to_read);

        /// <summary>
        /// Write a command/register address and read all necessary bytes back from
        /// from the slave device.
        /// </summary>
        /// <param name="i2c_slave_address">7-bit I2C slave address</param>
        /// <param name="command_or_register">Command number (C2) for register (non-C2) transaction</param>
        /// <param name="number_bytes_to_read">Total number of bytes required for the operation</param>
        /// <returns>The data returned from the read operation</returns>
        byte[] I2C_Read_Register(byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read);

        /// <summary>
        /// The timeout applies to all I2C calls on this driver.
        /// </summary>
        Int32 Timeout_I2C { get; set; }
    }

    /// <summary>
    /// Same operations as II2CDriver with an explicit bus index. Valid indexes run from 0 to
    /// Num_I2C_Buses - 1, matching I2C_Bus_Names.
    /// </summary>
    public interface IMultiBusI2CDriver {

        void I2C_Write(byte i2c_bus, byte i2c_slave_address, params byte[] data);
        byte[] I2C_Read(byte i2c_bus, byte i2c_slave_address, byte number_bytes_to_read);
        byte[] I2C_Read_Register(byte i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read);

        int Num_I2C_Buses { get; }
        string[] I2C_Bus_Names { get; }
        int Timeout_I2C { get; set; }
    }

    /// <summary>
    /// Interface for intermediate-level SPI data transfer commands.
    /// </summary>
    public interface ISPIDriver {
        void SPI_Set_Address(byte address);
        void SPI_Write_Byte(byte data);
        void SPI_Write_Byte_And_Increment(byte data);
        byte SPI_Read_Byte();
        byte SPI_Read_Byte_And_Increment();
        void SPI_Burst_Write(byte address, byte[] data);

        /// <summary>
        /// Full-duplex transfer that returns the bytes clocked in while tx is sent.
        /// </summary>
        byte[] SPI_Transfer(params byte[] tx);
    }

    /// <summary>
    /// Shared by every register-programming interface, so one Lock and Release pair guards all of
    /// them.
    /// </summary>
    public interface IRequestAPIBase {
        bool Is_Offline { get; }
        bool Is_Online { get; }
        USBXpressDevice USB { get; }
        A.JUK Lock();
        void Release();
    }

    public interface IRegisterProgrammer : IRequestAPIBase {
        void Write_DUT_Byte(UInt32 address, byte data);
        byte Read_DUT_Byte(UInt32 address);
    }

    public interface IRegisterProgrammerMultiByteLimits {
        /// <summary>
        /// Upper bounds on a single Write_DUT_Bytes or Read_DUT_Bytes call. Larger transfers need
        /// splitting by the caller.
        /// </summary>
        int Max_Num_Multibyte_Write_Bytes { get; }
        int Max_Num_Multibyte_Read_Bytes { get; }
    }

    public interface IRegisterProgrammerMultiByte : IRegisterProgrammer, IRequestAPIBase {
        /// <summary>
        /// Uses a UInt32 address and an int count, unlike the 16-bit, byte-count MCU calls.
        /// </summary>
        byte[] Read_DUT_Bytes(UInt32 address, int numBytes);
        void Write_DUT_Bytes(UInt32 address, params byte[] data);
    }

    /// <summary>
    /// In-memory register image of a device, keyed by address. Fill copies from a live device and
    /// Write copies back to it.
    /// </summary>
    public interface IOfflineDUT {
        IDUTRegisterMap Reg_Map { get; }
        /// <summary>
        /// Register contents keyed by UInt32 address with one byte per address.
        /// </summary>
        Com.ValmeRix.Timing.Device.Misc.ZeroGCDictionary<UInt32, Byte> Bytes { get; }
        void Clear();
        PartFamily Family { get; }
        /// <summary>
        /// A null include_setting_callback applies no filter.
        /// </summary>
        void Fill(IDUT dut, IncludeSettingDelegate include_setting_callback = null);
        void Fill(IDUT dut, IEnumerable<uint> addresses);
        string Export(OfflineDUT.ExportType type, DUTSettingOrder order);
        string Export(OfflineDUT.ExportType type);
        void Export(string filename, OfflineDUT.ExportType type, DUTSettingOrder order);
        void Export(string filename, OfflineDUT.ExportType type);
        string Export_Settings_Report(LineOutputFormat format, bool include_eng_names, DUTSettingOrder order = DUTSettingOrder.ByAddress);
        void Export_Settings_Report(string filename, LineOutputFormat format, bool include_eng_names, DUTSettingOrder order = DUTSettingOrder.ByAddress);
        string Export_Register_Report(LineOutputFormat format, OfflineDUT.DUTRegisterOrder order = OfflineDUT.DUTRegisterOrder.ByAddress);
        void Export_Register_Report(string filename, LineOutputFormat format, OfflineDUT.DUTRegisterOrder order = OfflineDUT.DUTRegisterOrder.ByAddress);

        List<DUTSetting> Ordered_Settings(DUTSettingOrder order);
        
        bool Has_Setting(string setting_id);
        bool Has_Address(uint address);

        /// <summary>
        /// The bool, UInt64 and bit overloads all address a setting by its id. Has_Setting tells
        /// whether an id exists in this image.
        /// </summary>
        void Set(string setting_id, bool value);
        void Set(string setting_id, UInt64 value);
        void Set_Bit(string setting_id, int bit_index, bool value);
        void Set_Bit(string setting_id, int bit_index, int value);
        void Set_Reg(uint reg_address, byte reg_value);
        /// <summary>
        /// Writes the register values of this offline dut to an actual device.
        /// </summary>
        void Write(IDUT dut, OfflineDUT.WriteMode write_mode, DUTSettingOrder write_order);
        /// <summary>
        /// Writes the register values of this offline dut to an actual device.
        /// </summary>
        void Write(IDUT dut, OfflineDUT.WriteMode write_mode);
        /// <summary>
        /// Writes the register values of this offline dut to an actual device.
        /// </summary>
        void Write(IDUT dut);

        RegisterAddrValuePair Register(uint address);
        /// <summary>
        /// Brings the registers that follow from others (CRC and the like) up to date before the
        /// registers are read out.
        /// </summary>
        void Apply_Updates();
        List<RegisterAddrValuePair> Registers(OfflineDUT.DUTRegisterOrder order = OfflineDUT.DUTRegisterOrder.ByAddress);
        IEnumerable<uint> Addresses(OfflineDUT.DUTRegisterOrder order = OfflineDUT.DUTRegisterOrder.ByAddress);
        void Clear_Register_Defaults();

        void Define_Register_Defaults(DUTBaseline baseline);
        void Define_Register_Defaults(IEnumerable<DUTSetting> settings);
        /// <summary>
        /// Nullable, so a missing value can be told apart from zero.
        /// </summary>
        UInt64? Get(string setting_id);

        void Fill(IDUT dut, IEnumerable<IRegmapSetting> settings);
        void Fill(IDUT dut, IEnumerable<string> setting_ids);
    }

    public interface IStatusSnapshot {
        IStatusMap Status_Map { get; }

        /// <summary>
        /// Information about every status item in the snapshot.
        /// </summary>
        IEnumerable<IStatusGroupSnapshot> Groups { get; }

        /// <summary>
        /// This gives the collection (read-only) as a basic IOfflineDUT version.  Has no reference to live data from the device.
        /// </summary>
        IOfflineDUT DUT_Cache { get; }

        /// <summary>
        /// A null include_group_test applies no group filter.
        /// </summary>
        A.SiTable As_Table(bool compact = true, StatusSnapshot.GroupSnapshotTestDelegate include_group_test = null);
        string ToString();
        string Gen_Report(StatusSnapshot.ReportOptions opts = null);
        void Save_Report(string text_filename, StatusSnapshot.ReportOptions opts = null);

        StatusMap.ValueInfoBase Value_Info(IStatusGroupInfo group_info, ulong value);

        StatusMap.ValueColors Value_Colors(StatusMap.ValueMeaning meaning);
    }

    public interface IStatusGroupInfo {
        string Section_Name { get; }
        int Section_Num { get; }
        StatusMap.StatusLevel Level { get; }
        StatusMap.SettingInfo Live { get; }
        bool Matches(string live_or_flag_setting_pattern_or_setting_name);
        StatusMap.SettingInfo Flag { get; }
        StatusMap.WhenSettingInfo[] When { get; }
        StatusMap.WhenCondition When_Condition { get; }
        string When_Description { get; }
        bool Factory_Only { get; }
        string Description { get; }
        string Notes { get; }
        int Num_Items { get; }
        void Clear_Flags(IDUT dut);
        StatusMap.ValueInfo[] Values { get; }
        StatusMap.ValueMode Value_Mode { get; }
    }

    public interface IStatusGroupSnapshot {
        IStatusSnapshot Snapshot { get; }

        IStatusGroupInfo Group_Info { get; }
        IStatusMap Status_Map { get; }

        StatusMap.SettingInfo Status_Info(StatusSnapshot.StatusType type);

        /// <summary>
        /// Enabled, Live and Flag are per-item arrays sized by Num_Items. Entries of Live and Flag
        /// can be null.
        /// </summary>
        bool[] Enabled { get; }
        bool Has_Enable { get; }

        ulong?[] Live { get; }
        ulong?[] Flag { get; }

        int Num_Items { get; }

        IEnumerable<int> Enabled_Indexes { get; }

        /// <summary>
        /// index runs from 0 to Num_Items - 1.
        /// </summary>
        ulong? Status(StatusSnapshot.StatusType what, int index);
        string Label_And_Status(StatusSnapshot.StatusType what, int index, bool customer_mode, string sep = "=");
        string Label(StatusSnapshot.StatusType what, int index, bool customer_mode);
        string Pattern_Label(StatusSnapshot.StatusType what, StatusMap.SettingInfo setting_info, bool customer_mode);
        string Labels_And_Status(StatusSnapshot.StatusType what, bool include_pattern_for_multi = true, bool customer_mode = true, string label_sep = "=", string multi_pattern_sep = ": ");
        IEnumerable<string[]> Enables_State_Description();

    }

    public interface IStatusMap {
        IDUTRegisterMap Regmap { get; }

        Dictionary<StatusMap.SettingType, List<IRegmapSetting>> Settings{get;}

        IEnumerable<IStatusGroupInfo> Groups { get; }

        IStatusSnapshot Take_Snapshot(IDUT dut);

        void Clear_Flags(IDUT dut);

        StatusMap.ValueBreakoutScheme Bitflag_Value_Label_Scheme(IStatusGroupInfo group_info);

    }

    /// <summary>
    /// Single regulator. Level and enable are set and read separately, and each change raises its
    /// own event.
    /// </summary>
    public interface IVoltageRegulator {
        event EventHandler<VoltageRegulatorLevelChangedEventArgs> LevelChanged;
        event EventHandler<VoltageRegulatorEnableChangedEventArgs> EnableChanged;


        string Label { get; }

        IEnumerable<ISupportedRegulatorVoltage> Supported_Levels { get; }
        bool Supports_Current_Read { get; }
        /// <summary>
        /// Accepts null and maps a voltage to one of Supported_Levels.
        /// </summary>
        ISupportedRegulatorVoltage Supported_Level(double? voltage);

        void Set_Level(double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
        /// <summary>
        /// Nullable, so an unknown or unreadable state comes back as null rather than a value.
        /// </summary>
        double? Read_Level();


        void Set_Enable(bool enabled, bool pause_for_settle_time = false);
        bool? Read_Enable();


        double Measure_Voltage();
        double Measure_Current();

        int Regulator_Settle_Time(bool turned_on);
    }

    /// <summary>
    /// The IEquatable implementation should agree with Equals(object) and GetHashCode so levels
    /// behave consistently in sets and dictionaries.
    /// </summary>
    public interface ISupportedRegulatorVoltage:IEquatable<ISupportedRegulatorVoltage> {
        string Label { get; }
        double Value { get; }
    }


    /// <summary>
    /// Serializable enum whose values come from order, so reordering changes persisted values.
    /// </summary>
    [Serializable]
    public enum SettingNameMode {
        Customer, //	the only setting name options are "Customer"
        EngineeringIfAllowedElseCustomer, //	both EC and ED are available; EC used if allowed, ED if not
        CustomerAndEngineering, // 	"Customer (Engineering)"
        EngineeringAndCustomer, //   "Engineering (Customer)" - used in Multiprofile Utility
        Engineering, //  the only setting name options are "Engineering"
        // Members that callers name, with values of their own.
        CustomerLabel,
        CustomerLabelAndName,
        English,
        FirmwareName,
        Hex,
        Name_Only,
        RadCOS,
        RegisterName,
        Verbose

    }

    [Serializable]
    public enum SettingNameModeSimple {
        DisplayName, //  default mode, uses whatever's in the regmap file with no ExtraMode differences
        EngineeringAndCustomer, // uses engineering name, but fallsback to UI_NAME if it is valid
    }

    public enum SettingNameBasicMode {
        Customer,
        Engineering
    }

    public enum ReadyForProgrammingScan { // These three are required to eliminate the bad bool
        None, // don't scan the device before commands are run on it (the default behavior)
        ScanAndThrowExIfError, // throws exception if the app_readyForProgramming byte is not zero
        ScanAndIgnoreError, // pop a message, but process continues normally
        // Members that callers name, with values of their own.
        Dual_DUT_EEPROM_Dual_I2C = 3,
        Fail,
        Full_Search,
        Non_Scan,
        Offline,
        Post,
        Quick,
        RequireKnownPartNo,
        Scan,
        Skip,
        Skip_Until_Elapsed_Time_Up,
        Use_Prefs,
        Yes

    }

    public enum RegulatorEditType {
        Voltage,
        Enable,
        // Members that callers name, with values of their own.
        Level_Only

    }

    public enum NVMWriteOfVolatileOnlyRegisterAction {
        Ignore,
        ReadOrWriteVolatile,
        Exception,
        // Members that callers name, with values of their own.
        CausesExceptions,
        Error,
        NoCopy,
        Skip,
        Write

    }

    /// <summary>
    /// SPI3Wire and SPI4Wire correspond to Enable_DUT_SPI_3WIRE_Mode and Enable_DUT_SPI_4WIRE_Mode.
    /// </summary>
    [Serializable]
    public enum SPIMode {
        SPI3Wire,
        SPI4Wire,
        // Members that callers name, with the same value where only the spelling differs.
        AceFast = 2,
        DIRECT,
        MASTER,
        Mode1,
        Slave,
        Supports_HIRZ,
        Master = MASTER

    }

    [Serializable]
    public enum SPIPhase {
        First_Edge,
        Second_Edge,
        // Members that callers name, with the same value where only the spelling differs.
        LeadingEdge,
        Rising_Trailing,
        Leading = LeadingEdge

    }

    [Serializable]
    public enum SPIPolarity {
        Low_When_Idle,
        High_When_Idle,
        // Members that callers name, with values of their own.
        ActiveHigh,
        Normal

    }

    public enum StandardExportID { Settings, Registers, Regmap, MultiProject, Firmware, Bootfiles, Burnfiles,
    // Members that callers name, with values of their own.
    BIN = 7,
    CBP,
    CSV,
    C_Header,
    Configuration_Description,
    HEADER,
    Legacy_ClockBuilder_PRO,
    MCUProgrammer_RegisterExport,
    RAW,
    RegBurstSi55xx,
    Register_List,

 }
}

namespace Com.ValmeRix.Timing.Device.Misc {

    /// <summary>
    /// Values holds one entry per compared source. A null entry means that source lacks the item.
    /// </summary>
    public interface ICompareSettingResult {
        string Name { get; }
        IList<UInt64?> Values { get; }
        bool Varies { get; }
    }

    public interface ICompareRegisterResult {
        uint Address { get; }
        IList<byte?> Values { get; }
        bool Varies { get; }
    }

    /// <summary>
    /// This interface type is an addition to checking for byte differences,
    /// it is an understanding the NVM fields rather than the raw registers
    /// </summary>
    public interface IMultiprofileNVMUsage {
        int Bytes_Needed { get; }
        int Max_Bytes_Avail { get; }
        A.SiTable Settings_Compare { get; }
    }

    public delegate bool IncludeSettingDelegate(Com.ValmeRix.Timing.Device.IO.IRegmapSetting setting);

    public interface IGetDevice {
        TimingDevice Device { get; }
    }

    /// <summary>
    /// Values come from order, so inserting members shifts the numeric value of later families.
    /// </summary>
    public enum PartFamilyID {
        None,
        Si538x_4x,
        Si535x,
        Si512xx,
        Si5302,
        Si5332,
        Si533x,
        Si52200,
        Si55xx,
        UniversalEEVB,
        SwitchMatrix,
        PTPModule,
        SiMock1,
        SiMock2,
        // Members that callers name, with values of their own.
        FP = 14,
        Generic,
        Jade,
        MOCK2,
        Not_Specified,
        Sage,
        Si5121,
        Si5332_Networking_Class,
        Si5350,
        Si535x_536x_537x_Fixed_Freq_OPN,
        Si538x_GEN_9,
        Si549,
        Si55x,
        W,
    };

    public interface IClockEdit : IDesignEdit {
        string Clock_Name { get; set; }
        ClockConfigMode Mode { get; set; }
        string Freq_Expression { get; set; }
    }

    public interface IDesignEditWithApply : IDesignEdit {
        void Apply(ISingleDeviceDesign design);
    }

    [Serializable]
    public enum DeviceGradeScheme {
        /// <summary>
        /// Standard letter ordering but grade is required always (e.g. Si570)
        /// </summary>
        FixedGradeShowAlways,

        /// <summary>
        /// Standard letter ordering; grade is ALWAYS required, but grade should be hidden by default and appropriate letter pre-selected for a project (e.g. C or X)
        /// </summary>
        FixedGradeHideUsually,

        /// <summary>
        /// Variable grade where letters are not in typical increasing order and/or some grades have grade requirement fixed (hidden or option for grade is implied)
        /// </summary>
        VariableGrade,

        /// <summary>
        /// No grade letter for this part.
        /// </summary>
        NoGrade,
        // Members that callers name, with values of their own.
        Automotive_Commercial,
        BasedOnPlanResult,
        Custom,
        END_CHARACTER,
        ID_And_Machine,
        NVMBasedGrade,
        None,
        OPN_Grade_Required,
        OPN_Only_Default_Grade,
        Speed_Grade_0_To_5,
        Supports_Fixed_Frequency_Grades_Only

    }

    /// <summary>
    /// A through Z take 0 through 25. None is 255, well outside that range.
    /// </summary>
    public enum DeviceGradeLetter:byte {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, None = byte.MaxValue
    }

    /// <summary>
    /// Internal use only - for setting up what the estimated power report shows.  NOT user editable.
    /// </summary>
    public interface IEstimatedPowerHelper {
        ISingleDeviceDesignWithPlan Design { get; }

        bool Any { get; }
        bool Any_Power { get; }
        bool Total_Power { get; }
        bool On_Chip_Power { get; }

        bool Tj { get; }

        bool Configurable_Ta { get; }
        bool Configurable_Airflow { get; }
        EstimatedPowerConfigurability Configurable_VDD { get; }


        /// <summary>
        /// Are ANY of the report-able properties configurable?  This is just a shortcut.
        /// </summary>
        bool Configurable { get; }

        bool Apply_Tj_Checks { get; }
        double Max_Tj_Warn { get; }
        double Max_Tj { get; }

        double Max_Ta { get; }

        bool Supports_ThetaJA_Custom { get; }
        bool Supports_ThetaJA_JEDEC { get; }
        bool Supports_ThetaJA_EVB { get; }

        double Theta_JA_EVB();
        double Theta_JA_JEDEC(EstimatedPowerAirflow airflow);
        IEnumerable<EstimatedPowerAirflow> Supported_JEDEC_Airflows();


        EstimatedPowerPrefs Fix_Power_Prefs(EstimatedPowerPrefs prefs);
        EstimatedPowerPrefs Create_Default_Prefs();
    }

    /// <summary>
    /// NotApplicable and None are distinct. None is an airflow of zero, while NotApplicable means
    /// airflow is not used.
    /// </summary>
    [Serializable]
    public enum EstimatedPowerAirflow {
        NotApplicable,
        None,
        OneMeterPerSecond,
        TwoMetersPerSecond,
        // Members that callers name, with values of their own.
        Option_1 = 4,
        Option_2,
        Option_3,
        low_250_LFPM,

    }

    public enum EstimatedPowerConfigurability {
        Never,
        Always,
        WithPassword,
        // Members that callers name, with the same value where only the spelling differs.
        CONFIGURABLE,
        Conditional,
        NOT_CONFIGURABLE,
        None,
        ReadOnly,
        Yes,
        IsNotConfigurable = NOT_CONFIGURABLE

    }

    public enum ClockEditMode {
        Constant,
        FixedList,
        Expression,
        // Members that callers name, with values of their own.
        AlwaysFixed,
        Editable,
        Freq_Advisory,
        FrequencyMaskOnly,
        Normal,
        Read_Only_Editable,
        Register,
        Single_Value,
        Standalone,
        Virtual,
        XO,

    }

    public interface IClockEditMode { ClockEditMode Edit_Mode { get; } }

    public enum EstimatedPowerSetReportScheme {
        /// <summary>
        /// Show the estimated power reports separately, one page per estimate
        /// </summary>
        Separate,

        Combo,
        // Members that callers name, with values of their own.
        Partial_HTML,
        VddoVddVddxoOutputCurrentPower,
        Worst_Case_Core_And_Stages

    }

    /// <summary>
    /// Values rise with severity: OK is 0, CloseToMaxTemp is 1, OverMaxTemp is 2.
    /// </summary>
    public enum EstimatedTemperatureStatus {
        /// <summary>
        /// All temperature based estimates are well under the maximum supported temperature.
        /// Windows should indicate Ok or show nothing.
        /// </summary>
        OK,

        /// <summary>
        /// Any temperature based estimate is either at or above maximum supported temperature, but
        /// not over it.  At least one estimate is between max temp minus warning (max_temp - 1C)
        /// and the maximum supported temperature.
        /// Windows should indicate WARNING.
        /// </summary>
        CloseToMaxTemp,

        /// <summary>
        /// At least one temperature based estimate is at or above the maximum supported temperature.
        /// Windows should indicate FAIL.
        /// </summary>
        OverMaxTemp
    }

    public interface IEstimatedPowerSet {
        EstimatedPower[] Estimates { get; }
        ISingleDeviceDesignWithPlan Design { get; }
        EstimatedPowerSetReportScheme Report_Scheme { get; }
        EstimatedTemperatureStatus Temp_Status { get; }


        string Assumptions_Html();
        string Assumptions_Text();

        DesignCheckResult Check();

        string Html_Report();
        string Html_Report(EstimatedPower.HtmlReportOptions opts);

        string Text_Report();

        EstimatedPower Estimate_For_EVB_Compare();
    }

    public interface IPhaseNoiseSimulator {
        PhaseNoiseSimulator.Result Calc(PhaseNoiseSimulator.SimConfig config);
        bool Requires_Input_Phase_Noise_CSV(IDesignClockOutputConfig output);
        /// <summary>
        /// Returns a collection of specific input configurations that likely apply to the input pin
        /// that is making use of the specific output configuration.
        /// </summary>
        IEnumerable<IDesignClockInputConfig> Inputs_For_Output(IDesignClockOutputConfig output);
        bool Uses_Input(IDesignClockOutputConfig output);
        string Format_Input_Frequency(IDesignClockInputConfig input);
        string Format_Output_Frequency(IDesignClockOutputConfig output);

        IEnumerable<A.ExtraReportSummaryRow> Define_Extra_Report_Summary_Rows(PhaseNoiseSimulator.ReportSummaryTablePosition pos);

        void Register_Recalc_Callback(Action recalc);

        double Ideal_Input_PN_Mag { get; }
    }

    public enum InternetDocumentType { FamilyReferenceManual, Datasheet, Datashort, EVBUserGuide, AppNote, Other,
    // Members that callers name, with values of their own.
    DCO,
    Errata,
    Features,
    Programmer,
    Reference_Manual,
    Schematic,
    User_Guide

 }

    public enum InternetDocumentAccess { Public, Login }
}

namespace Com.ValmeRix.Timing.Device.Logging {
    /// <summary>
    /// Each source is one bit. All is 0x3F and covers all six. Standard is 0x02|0x04|0x08|0x20 =
    /// 0x2E, which leaves out USB and FreqPlan.
    /// </summary>
    [Serializable][Flags]
    public enum LogSource:int{ None=0x00, USB=0x01, MCU=0x02, EVB=0x04, DUT = 0x08, FreqPlan = 0x10, Other = 0x20, All = 0x3F, Standard = MCU|EVB|DUT|Other,
    // Members that callers name, with values of their own.
    API = 64,
    APP,
    Algorithm,
    Auxilliary,
    BatchMODE,
    Bootloader,
    ClockBuilderProFramework,
    DAI,
    DUTMisc,
    DUT_Specific,
    Device,
    Dump,
    Error,
    Event,
    GUI,
    Hardware,
    Lab,
    MCU_API,
    Message,
    Misc,
    PROGRAMMING,
    Plan,
    Planner,
    ProgrammingDevice,
    SFR,
    Si5332EasyDUT_Plan,
    Si55xx,
    StatusControlHelper,
    USBXpressPolling,
    WPF,

 }
    public enum MessageType { RequestStart, RequestEnd, Misc, Pausing, Paused }

    /// <summary>
    /// Bit flags, so several destinations can be combined, such as StandardError|Debugger = 0x11.
    /// </summary>
    [Flags]
    public enum LogTo {
        StandardError=0x1,
        StandardOutput=0x2,
        SystemDebug = 0x4,
        SystemTrace = 0x8,
        Debugger = 0x10,
        SiLog=0x20
    }
}
