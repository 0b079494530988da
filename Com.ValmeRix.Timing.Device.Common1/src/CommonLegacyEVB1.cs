/*
 * Drives a legacy evaluation board through a CommonLegacyMCU1-derived controller, giving register
 * access to the device under test over a bridged I2C link. The constructor reads the board serial
 * number, the firmware version and the board type from the controller. The base DUT byte methods
 * first send a set-address command with Set_DUT_Page_And_Address, then send a single read or write
 * command through MCU2.Communicate_With_DUT. The multi-byte and I2C helpers loop over those
 * single-byte methods, and each operation is wrapped in a Run_And_Log helper. Derived classes
 * supply regulator and signal measurement through abstract readers, which Measure_Regulator
 * combines under a lock.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using System.Threading;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    /// <summary>
    /// TMCU is the concrete controller type that MCU2 casts to. TRegulatorID and TSignalID are
    /// value-type keys that are only passed through to the abstract measurement methods that
    /// derived classes implement.
    /// </summary>
    public abstract class CommonLegacyEVB1<TDesign, TMCU, TRegulatorID, TSignalID> : EVB<TDesign>, IEVBWithOutputRegulators, ICommonEVB1 
        where TDesign : ISingleDeviceDesign
        where TMCU : CommonLegacyMCU1
        where TRegulatorID : struct
        where TSignalID : struct
    {
        #region Fields

        /// <summary>
        /// Used here only by Format_Address, where it sets the hex digit width of logged addresses
        /// to two digits per byte; it does not change how many address bytes are sent.
        /// </summary>
        protected int Num_Address_Bytes = 2;
        /// <summary>
        /// Serializes Measure_Regulator calls, so the three readings in one measurement are not
        /// interleaved with another thread's readings.
        /// </summary>
        private readonly object rw_lock = new object();

        private CommonMCU1 m_MCU;
        private string m_MCU_board_serialnum;
        private Version m_MCU_firmware_version;
        private bool m_Maintain_current_voltage_when_powering_on_DUT_during_programming;

        private EventHandler m_DUTModeUpdated;

        private PartID m_Board_ID;
        private PartID m_Part_ID;
        private PartID m_Part_ID_Or_Fallback;
        private PartFamilyID m_Part_Family_ID;
        private bool m_DUT_Use_SPI_Burst_Write;
        private DUTCommandMode m_DUT_Command_Mode;
        private BoardType m_Board_Type;

        private DUTI2CConfig m_DUT_I2C;

        private bool m_Supports_DUT_C1;
        private bool m_Supports_DUT_Register_ReadWrite;

        private byte? m_Forced_DUT_I2C_address;

        private byte[] m_DUT_Target_Values;
        private byte m_DUT_Target;



        // Delimited list of enumerations
        public enum BoardType
        {
            Performance = 1, Customer = 4, Field = 5, Si5356_EVB = 6,
            MSOP_10_Legacy = 7, QSOP_24 = 8, QFN_20 = 9, Timestick = 10,
            QFN_16 = 11, MSOP_10 = 13, Unknown = 99
        };



        // Holds the PIC command byte for the Get Board Type command
        protected static byte OP_EVB_Type = 0x81;
        protected static byte DUT_I2C_ADDR = 0x60;
        protected static byte I2C_SLAVE_ADDR = 0x80;

        protected static byte I2C_WRITE = 0x40;
        protected static byte I2C_READ = 0xC0;
        protected static byte I2C_SET_ADDR = 0x00;
        protected static byte I2C_WRITE_ARRAY = 0x20;

        protected static byte MUX_I2C_ADDR_U6 = 0x4C;
        protected static byte MUX_I2C_ADDR_U7 = 0x4D;

        protected static byte MUX_WR_CMD = 0x01;

        protected static double REGULATOR_RESISTANCE = 20;

        #endregion

        #region Constructors

        /// <summary>
        /// The controller must be assigned first, because every later step in this constructor
        /// reads it back through the MCU property.
        /// </summary>
        public CommonLegacyEVB1(CommonLegacyMCU1 mcu) : base(mcu.USB)
        {
            MCU = mcu;
            MCU_Board_Serial_Number = MCU.USB.Strings.SerialNumber;
            MCU_Firmware_Version = MCU.Firmware_Version;
            // A two-byte transaction is requested, and the byte at index 1 of the reply is cast to
            // BoardType. A value outside the enum's named members is still stored; it just has no
            // name.
            Board_Type = (BoardType)MCU.Do_Transaction(new byte[] { OP_EVB_Type }, 2, "Get EVB Type", 0, true)[1];
        }

        #endregion

        #region Properties

        public CommonMCU1 MCU
        {
            get { return m_MCU; }
            protected set { m_MCU = value; }
        }

        public TMCU MCU2
        {
            // The cast goes through object because the stored field is typed CommonMCU1. If the
            // controller passed to the constructor is not actually a TMCU, this throws
            // InvalidCastException on each access rather than at construction.
            get { return (TMCU)((Object)MCU); }
        }

        public String MCU_Board_Serial_Number
        {
            get { return m_MCU_board_serialnum; }
            protected set { m_MCU_board_serialnum = value; }
        }

        public Version MCU_Firmware_Version
        {
            get { return m_MCU_firmware_version; }
            protected set { m_MCU_firmware_version = value; }
        }

        public bool Maintain_Current_Voltage_When_Powering_On_DUT_During_Programming
        {
            get { return m_Maintain_current_voltage_when_powering_on_DUT_during_programming; }
            set { m_Maintain_current_voltage_when_powering_on_DUT_during_programming = value; }
        }

        #endregion
        public void Set_DUT_Signal(IDUTSignal signal, bool state)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }

        public void Set_DUT_Signal(IDUTSignal signal, SignalState state)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }

        public SignalState Read_DUT_Signal(IDUTSignal signal)
        {
            Utils.Thrower.ThrowNotImplementedException();
            return new SignalState();
        }

        #region ICommonEVB1
        bool ICommonEVB1.Is_SPI_Indirect_Based { get { return false; } }
        void ICommonEVB1.Set_DUT_To_SPI_Bridged_Mode()
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        #endregion

        #region ICommonEVB1Regulator
        public virtual void Set_Output_Regulator_Level(int output_index, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }

        public virtual void Set_Output_Regulator_Enable(int output_index, bool enabled, bool pause_for_settle_time = false)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        #endregion

        #region IDUTModeControl
        public event EventHandler DUTModeUpdated
        {
            add
            {
                // Lock-free subscription: it combines the delegate it last saw with the new
                // handler, then swaps the result in only if the field still holds the delegate it
                // saw. If another thread changed the field in the meantime, CompareExchange
                // returns the newer delegate and the loop retries with it, so no concurrent
                // subscription is lost.
                EventHandler handler = m_DUTModeUpdated;
                EventHandler handler_assumed;
                do
                {
                    handler_assumed = handler;
                    EventHandler handler_new = (EventHandler)Delegate.Combine(handler_assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_DUTModeUpdated, handler_new, handler_assumed);
                } while (handler != handler_assumed);
            }
            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove. Removing a handler
                // that was never added leaves the delegate unchanged, and the loop exits after one
                // pass.
                EventHandler handler = m_DUTModeUpdated;
                EventHandler handler_assumed;
                do
                {
                    handler_assumed = handler;
                    EventHandler handler_new = (EventHandler)Delegate.Remove(handler_assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_DUTModeUpdated, handler_new, handler_assumed);
                } while (handler != handler_assumed);
            }
        }

        public PartID Board_ID
        {
            get { return m_Board_ID; }
            private set { m_Board_ID = value; }
        }

        public PartID Part_ID
        {
            get { return m_Part_ID; }
            protected set { m_Part_ID = value; }
        }

        public PartID Part_ID_Or_Fallback
        {
            get { return m_Part_ID_Or_Fallback; }
            protected set { m_Part_ID_Or_Fallback = value; }
        }

        public PartFamilyID Part_Family_ID
        {
            get { return m_Part_Family_ID; }
            protected set { m_Part_Family_ID = value; }
        }

        public DUTCommunicationMode DUT_Communication_Mode
        {
            // Fixed to bridged I2C, matching Supports_DUT_I2C being the only DUT transport
            // reported as true.
            get { return DUTCommunicationMode.I2CBridged; }
        }

        public bool DUT_Use_SPI_Burst_Write
        {
            get { return m_DUT_Use_SPI_Burst_Write; }
            set { m_DUT_Use_SPI_Burst_Write = value; }
        }

        public DUTCommandMode DUT_Command_Mode
        {
            get { return m_DUT_Command_Mode; }
            set { m_DUT_Command_Mode = value; }
        }

        public bool DUT_Board_Has_I2C_SEL { get { return false; } }

        public BoardType Board_Type
        {
            get { return m_Board_Type; }
            protected set { m_Board_Type = value; }
        }

        public void Set_I2C_Slave_Address(byte address)
        {
            // When Fast_Mode is above zero, the log text is not formatted and an empty string is
            // passed instead, which avoids the String.Format cost on every call.
            String log_string = Fast_Mode > 0 ? "" : String.Format("/Set_DUT_I2C_Addr/Address({0})", Format_Address((uint)address));
            Run_And_Log_Void(log_string, () =>
            {
                // Sends the slave-address command byte followed by the new address, so later DUT
                // transfers go to that device.
                MCU2.Communicate_With_DUT(I2C_SLAVE_ADDR, address);
            });
        }

        public virtual void Write_DUT_Byte(uint address, byte data)
        {
            String log_string = Fast_Mode > 0 ? "" : String.Format("/Write_DUT_Byte/Address({0}),data({1})", Format_Address((uint)address), Utils.ByteArray.ToHex2(data));
            Run_And_Log_Void(log_string, () =>
            {
                // The register address must be set before the write command; without it, the data
                // byte would land at whatever address the previous transfer left behind.
                Set_DUT_Page_And_Address(address);
                MCU2.Communicate_With_DUT(I2C_WRITE, data);
            });
        }

        public virtual byte Read_DUT_Byte(uint address)
        {
            String log_string = Fast_Mode > 0 ? "" : String.Format("/Read_DUT_Byte/Address({0})", Format_Address((uint)address));
            return Run_And_Log_And_Return(log_string, () =>
            {
                Set_DUT_Page_And_Address(address);
                // The read command carries 0xFF as its data byte, and the value read from the DUT
                // comes back at index 1 of the reply.
                return MCU2.Communicate_With_DUT(I2C_READ, 0xFF)[1];
            });
        }

        public byte[] Read_DUT_Bytes(uint address, int numBytes)
        {
            String log_string = Fast_Mode > 0 ? "" : String.Format("/Read_DUT_Bytes/Address({0}),numBytes({1})", Format_Address((uint)address), numBytes);
            return Run_And_Log_And_Return(log_string, () =>
            {
                // Each byte costs two transactions, set-address then read, because the virtual
                // Read_DUT_Byte is called per offset. For example, address 0x10 with numBytes 3
                // reads 0x10, 0x11 and 0x12 into indexes 0 to 2. A numBytes of zero returns an
                // empty array, and a negative value throws when the array is allocated.
                byte[] bytes = new byte[numBytes];
                for (uint offset = address; offset < address + numBytes; offset++)
                {
                    bytes[offset - address] = Read_DUT_Byte(offset);
                }
                return bytes;
            });
        }

        public void Write_DUT_Bytes(uint address, byte[] data)
        {
            String log_string = Fast_Mode > 0 ? "" : String.Format("/Write_DUT_Bytes/Address({0}),data({1})", Format_Address((uint)address), Utils.ByteArray.ToHex2(data));
            Run_And_Log_Void(log_string, () =>
            {
                // Bytes are written one at a time through the virtual Write_DUT_Byte, so a
                // subclass override applies to every byte. Empty data makes no DUT transaction,
                // but the call is still run through the logging wrapper.
                for (uint offset = 0; offset < data.Length; offset++)
                {
                    this.Write_DUT_Byte(address + offset, data[(int)offset]);
                }
            });
        }

        public virtual void Set_Voltage_Regulators_Enable(bool enable, bool pause_for_settle_time = false)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }

        public int Regulator_Settle_Time(bool turned_on)
        {
            // Returns the same value whether the regulator is being turned on or off.
            return 75;
        }

        public abstract double Read_Regulator_Current(TRegulatorID regulator_id);
        public abstract double Read_Regultator_Pin_Voltage(TRegulatorID regulator_id);
        public abstract double Read_Regulator_Voltage(TRegulatorID regulator_id);
        public abstract double Read_Signal_Voltage(TSignalID signal_id);
        public abstract void Select_Signal_To_Measure(TSignalID signal_id);
        public uint Get_SPI_Speed()
        {
            Utils.Thrower.ThrowNotImplementedException();
            return 0;
        }

        public RegulatorMeasurement Measure_Regulator(TRegulatorID regulator_id)
        {
            // The lock is taken outside the logging wrapper, so the log call and all three reads
            // happen under it.
            lock (rw_lock)
            {
                String log_string = Fast_Mode > 0 ? "" : String.Format("/Measure_Regulator({0})", regulator_id.ToString());
                return Run_And_Log_And_Return(log_string, () =>
                {
                    RegulatorMeasurement measurements = new RegulatorMeasurement();
                    // Readings are taken in this fixed order: current, regulator voltage, then pin
                    // voltage.
                    measurements.Current = Read_Regulator_Current(regulator_id);
                    measurements.Voltage_Reg = Read_Regulator_Voltage(regulator_id);
                    measurements.Voltage_Pin = Read_Regultator_Pin_Voltage(regulator_id);
                    // Power uses the regulator voltage, not the pin voltage. For example, a
                    // current of 0.05 and a regulator voltage of 3.3 give 0.165.
                    measurements.Power = measurements.Current * measurements.Voltage_Reg;
                    return measurements;
                });
            }
        }

        public void Set_DUT_To_I2C_Mode(SignalState a0_pin_state, SignalState a1_pin_state)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        public void Set_DUT_To_I2C_Bridged_Mode(byte i2c_address)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        public void Set_DUT_To_SPI_Mode(SPIMode mode)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        public void Set_I2C_Speed(I2CSpeed speed)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        public I2CSpeed Get_I2C_Speed()
        {
            Utils.Thrower.ThrowNotImplementedException();
            return new I2CSpeed();
        }
        public void Set_SPI_Speed(double speed)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        public String DUT_Modes_Summary()
        {
            return String.Empty;
        }

        public void I2C_Write(I2CBus bus, byte address, params byte[] data)
        {
            // Only the DUT bus is accepted; any other bus throws before anything is sent.
            if (bus != I2CBus.DUT)
            {
                throw new InvalidOperationException("invalid i2c bus");
            }

            // The address byte is passed on as the starting DUT register address, and the data is
            // written to consecutive registers from there.
            Write_DUT_Bytes(address, data);
        }

        public byte[] I2C_Read(I2CBus bus, byte address, byte number_bytes_to_read)
        {
            if (bus != I2CBus.DUT)
            {
                throw new InvalidOperationException("invalid i2c bus");
            }

            // Like I2C_Write, the address becomes the first DUT register address, and
            // number_bytes_to_read consecutive registers are read one by one.
            return Read_DUT_Bytes(address, number_bytes_to_read);
        }

        public byte[] I2C_Read_Register(I2CBus i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read)
        {
            if (i2c_bus != I2CBus.DUT)
            {
                throw new InvalidOperationException("invalid i2c bus");
            }

            // Unlike I2C_Read, this bypasses the set-address and read-command path. It sends the
            // single command or register byte to the given slave and reads the reply in one call.
            return MCU2.Communicate_With_Slave_Device(i2c_slave_address, new byte[] { command_or_register }, number_bytes_to_read, 0);
        }

        public byte Decode_I2C_Address(SignalState a0_pin_state, SignalState a1_pin_state)
        {
            Utils.Thrower.ThrowNotImplementedException();
            return new byte();
        }

        public byte[] Read_DUT_Bytes_Indirect_I2C(I2CBus i2c_bus, byte i2c_address, ushort reg_address, byte count)
        {
            Utils.Thrower.ThrowNotImplementedException();
            return null;
        }

        public void Write_DUT_Bytes_Indirect_I2C(I2CBus i2c_bus, byte i2c_address, ushort reg_address, byte write_mode, params byte[] data)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        public void Set_DUT_To_I2C_Mode()
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        public void Set_DUT_To_C2OverI2C_Mode()
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        public bool Supports_DUT_C2OverI2C { get { return false; } }
        public DUTI2CConfig DUT_I2C
        {
            get { return m_DUT_I2C; }
            protected set { m_DUT_I2C = value; }
        }
        public bool Supports_DUT_SPI { get { return false; } }
        public bool Supports_DUT_I2C { get { return true; } }
        public bool Supports_DUT_GPIO { get { return false; } }
        public bool Supports_DUT_Mode_Config { get { return false; } }

        public bool Supports_DUT_C1
        {
            get { return m_Supports_DUT_C1; }
            private set { m_Supports_DUT_C1 = value; }
        }
        public bool Supports_DUT_Register_Read_Write
        {
            get { return m_Supports_DUT_Register_ReadWrite; }
            private set { m_Supports_DUT_Register_ReadWrite = value; }
        }
        public byte? Forced_DUT_I2C_Address
        {
            get { return m_Forced_DUT_I2C_address; }
            set { m_Forced_DUT_I2C_address = value; }
        }
        #endregion

        #region IEVBWithIC1
        public void C1_Set_Address(byte dut_select, byte address, bool enable_auto_increment)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }

        public byte C1_Read_Data(byte dut_select)
        {
            Utils.Thrower.ThrowNotImplementedException();
            return new byte();
        }

        public void C1_Write_Data(byte dut_select, byte data)
        {
            Utils.Thrower.ThrowNotImplementedException();
        }
        #endregion
        public bool Is_I2C_Indirect_Based
        {
            get { return false; }
        }

        public bool Skip_Regulator_Setup_In_Design_Sync { get { return true; } }

        public byte[] DUT_Target_Values
        {
            get { return m_DUT_Target_Values; }
            private set { m_DUT_Target_Values = value; }
        }

        public byte DUT_Target
        {
            get { return m_DUT_Target; }
            private set { m_DUT_Target = value; }
        }

        #region IEVBWithIBridgedSPI
        BridgedSPIHelper ICommonEVB1.BSPI
        {
            get { return null; }
        }

        MCUDeviceSPIDriver ICommonEVB1.MSPI
        {
            get { return null; }
        }
        #endregion

        #region IEVBWithIMCUI2C
        MCUDeviceI2CDriver ICommonEVB1.MI2C
        {
            get { return null; }
        }
        #endregion


        #region Methods

        protected virtual void Set_DUT_Page_And_Address(uint address)
        {
            // Only the low 8 bits of the address are sent, so for example 0x1A3 selects 0xA3. The
            // reply is not checked.
            byte[] response = MCU2.Communicate_With_DUT(I2C_SET_ADDR, (byte)(address & 0xFF));
        }

        protected virtual String Format_Address(uint address)
        {
            // With the default two address bytes the width is 4, so address 0x1A is shown as
            // "0x001A". Larger values are not cut off, so 0x12345 is shown in full as "0x12345".
            int format_width = Num_Address_Bytes * 2;
            return String.Format("0x{0:X" + format_width.ToString() + "}", address);
        }

        #endregion
    }
}
