/*
 * Declares the base contract for an evaluation board that talks to a DUT. It covers selecting and
 * reporting the DUT communication mode (I2C, bridged I2C, bridged SPI, SPI, C2 over I2C), bus
 * speeds, raw and indirect I2C transfers, regulator enabling, capability flags, C1 access and DUT
 * signal control. ICommonEVB1WithTables adds typed tables and a GPIO report, and the board's MCU
 * and its SPI and I2C drivers are exposed as properties.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Common1.IO {
public interface ICommonEVB1Tables {
    IEnumerable<ICommonDUTSignal1> DUT_Signals { get; }
}

public interface ICommonEVB1WithTables : ICommonEVB1 {
    new ICommonEVB1Tables Tables { get; }
    string Create_GPIO_Report(Com.ValmeRix.Timing.Misc.LineOutputFormat format, bool include_comm_pins);
}

public interface ICommonEVB1 : IEVBWithOutputRegulators, IBoard, IRegisterProgrammerMultiByte {
    event EventHandler DUTModeUpdated;


    /// <summary>
    /// Is read-only here, so callers change the mode through the Set_DUT_To_..._Mode methods;
    /// DUTModeUpdated is the event declared for mode updates.
    /// </summary>
    DUTCommunicationMode DUT_Communication_Mode { get; }
    bool DUT_Use_SPI_Burst_Write { get; set; }
    DUTCommandMode DUT_Command_Mode { get; set; }
    bool DUT_Board_Has_I2C_SEL { get; }
    /// <summary>
    /// Takes the same A0 and A1 pin states that Decode_I2C_Address turns into a byte address.
    /// </summary>
    void Set_DUT_To_I2C_Mode(SignalState a0_pin_state, SignalState a1_pin_state);
    void Set_DUT_To_I2C_Mode();
    void Set_DUT_To_I2C_Bridged_Mode(byte i2c_address);
    void Set_DUT_To_SPI_Bridged_Mode();
    void Set_DUT_To_SPI_Mode(SPIMode mode);
    void Set_DUT_To_C2OverI2C_Mode();
    void Set_I2C_Speed(I2CSpeed speed);
    I2CSpeed Get_I2C_Speed();
    /// <summary>
    /// Sets the speed as a double but Get_SPI_Speed returns a uint, so a fractional value cannot be
    /// read back unchanged.
    /// </summary>
    void Set_SPI_Speed(double speed);
    uint Get_SPI_Speed();
    string DUT_Modes_Summary();

    void I2C_Write(I2CBus bus, byte address, params byte[] data);

    byte[] I2C_Read(I2CBus bus, byte address, byte number_bytes_to_read);
    byte[] I2C_Read_Register(I2CBus i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read);

    byte Decode_I2C_Address(SignalState a0_pin_state, SignalState a1_pin_state);
    /// <summary>
    /// Uses a 16-bit register address and a byte count for indirect access, so one read returns at
    /// most 255 bytes.
    /// </summary>
    byte[] Read_DUT_Bytes_Indirect_I2C(I2CBus i2c_bus, byte i2c_address, ushort reg_address, byte count);
    void Write_DUT_Bytes_Indirect_I2C(I2CBus i2c_bus, byte i2c_address, ushort reg_address, byte write_mode, params byte[] data);
    void Set_Voltage_Regulators_Enable(bool enable, bool pause_for_settle_time = false);
    int Regulator_Settle_Time(bool turned_on);

    DUTI2CConfig DUT_I2C { get; }
    bool Supports_DUT_SPI { get; }
    bool Supports_DUT_I2C { get; }
    bool Supports_DUT_GPIO { get; }
    bool Supports_DUT_Mode_Config { get; }
    bool Supports_DUT_C1 { get; }
    bool Supports_DUT_C2OverI2C { get; }
    bool Supports_DUT_Register_Read_Write { get; }
    Nullable<byte> Forced_DUT_I2C_Address { get; set; }
    
    bool Is_I2C_Indirect_Based { get; }
    bool Is_SPI_Indirect_Based { get; }

    bool Skip_Regulator_Setup_In_Design_Sync { get; }

    bool Maintain_Current_Voltage_When_Powering_On_DUT_During_Programming { get; set; }

    void C1_Set_Address(byte dut_select, byte address, bool enable_auto_increment);
    byte C1_Read_Data(byte dut_select);
    void C1_Write_Data(byte dut_select, byte data);
    byte[] DUT_Target_Values { get; }
    byte DUT_Target { get; }

    CommonMCU1 MCU { get; }
    BridgedSPIHelper BSPI { get; }
    MCUDeviceSPIDriver MSPI { get; }
    MCUDeviceI2CDriver MI2C { get; }
    /// <summary>
    /// Offers bool and SignalState overloads for setting a signal, while Read_DUT_Signal returns a
    /// SignalState.
    /// </summary>
    void Set_DUT_Signal(IDUTSignal signal, bool state);
    void Set_DUT_Signal(IDUTSignal signal, SignalState state);
    SignalState Read_DUT_Signal(IDUTSignal signal);

}
}
