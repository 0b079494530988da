/*
 * Builds the command packets for a USB-attached microcontroller board and parses the replies. It
 * covers I2C on two buses, SPI, GPIO, ADC, C1, register access to a paged device, the SRAM/EMIF
 * commands, serial numbers and board ID, revision and scratch storage. Each public method does the
 * same few steps: it builds a log string, runs its body through the inherited Run_And_Log_Void or
 * Run_And_Log_And_Return, packs a byte array that starts with an opcode, and sends it through
 * Do_Transaction. It then checks status or byte-count fields in the response. Shared state is
 * limited to timeouts, the firmware version read at construction, the post-I2C delay, and a static
 * per-device record of unreadable daughterboard IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.EC;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    /// <summary>
    /// Implements the multi-bus I2C and SPI driver interfaces on top of the MCU base class, which
    /// supplies the transport (Do_Transaction), the logging wrappers, Fast_Mode, Pause and the
    /// online/offline flags.
    /// </summary>
    public class CommonMCU1 : MCU, IMultiBusI2CDriver, ISPIDriver
    {
        #region Fields
        /// <summary>
        /// Extra pause applied by Pause_After_I2C after I2C and register transactions; zero or
        /// below skips the pause entirely.
        /// </summary>
        public int Delay_After_I2C = 0;

        /// <summary>
        /// Opcodes are the first byte of every request packet. They are static and not readonly, so
        /// assigning one changes it for every instance in the process.
        /// </summary>
        protected static byte OP_CODE_I2C_WRITE = 16;
        protected static byte OP_CODE_I2C_READ = 17;
        protected static byte OP_CODE_I2C_WRITE_READ = 18;
        protected static byte OP_CODE_I2C_SEND_MESSAGE = 21;
        protected static byte OP_CODE_SPI_SET_ADDRESS = 32;
        protected static byte OP_CODE_SPI_WRITE_BYTE = 33;
        protected static byte OP_CODE_SPI_WRITE_BYTE_AND_INCREMENT = 34;
        protected static byte OP_CODE_SPI_READ_BYTE = 35;
        protected static byte OP_CODE_SPI_READ_BYTE_AND_INCREMENT = 36;
        protected static byte OP_CODE_SPI_BURST_WRITE = 37;
        protected static byte OP_CODE_SPI_TRANSFER = 41;
        protected static byte OP_CODE_REG_WRITE_VIA_I2C = 19;
        protected static byte OP_CODE_REG_READ_VIA_I2C = 20;
        protected static byte OP_CODE_REG_WRITE_VIA_SPI_BURST = 38;
        protected static byte OP_CODE_REG_WRITE_VIA_SPI = 40;
        protected static byte OP_CODE_REG_READ_VIA_SPI = 39;
        protected static byte OP_CODE_GPIO_CONFIGURE = 71;
        protected static byte OP_CODE_GPIO_SET = 72;
        protected static byte OP_CODE_GPIO_READ = 73;
        protected static byte OP_CODE_DUT_MODE_I2C = 81;
        protected static byte OP_CODE_DUT_MODE_SPI_3WIRE = 82;
        protected static byte OP_CODE_DUT_MODE_SPI_4WIRE = 83;
        protected static byte OP_CODE_DUT_MODE_SPI_ANY = 42;
        protected static byte OP_CODE_SET_I2C_SPEED = 85;
        protected static byte OP_CODE_GET_I2C_SPEED = 86;
        protected static byte OP_CODE_SET_SPI_SPEED = 87;
        protected static byte OP_CODE_GET_SPI_SPEED = 88;
        protected static byte OP_CODE_CONFIGURE_I2C_SEL = 89;
        protected static byte OP_CODE_EMIF_WRITE_ADDRESS = 144;
        protected static byte OP_CODE_EMIF_WRITE_TO_MEMORY = 145;
        protected static byte OP_CODE_EMIF_READ_FROM_MEMORY = 146;
        protected static byte OP_CODE_EMIF_MONITOR_DUT_REGISTER = 147;
        protected static byte OP_CODE_EMIF_FLUSH_MEMORY = 148;
        protected static byte OP_CODE_EMIF_DELETE_REGISTER_MEMORY = 149;
        protected static byte OP_CODE_EMIF_TEST_MEMORY = 150;
        protected static byte OP_CODE_EMIF_WRITE = 151;
        protected static byte OP_CODE_EMIF_INSTRUCTION_LOOP_1 = 152;
        protected static byte OP_CODE_EMIF_INSTRUCTION_LOOP_2 = 153;
        protected static byte OP_CODE_QUERY_FIRMWARE_VERSION = 128;
        protected static byte OP_CODE_QUERY_MOTHERBOARD_SERIAL_NUMBER = 129;
        protected static byte OP_CODE_QUERY_DAUGHTERBOARD_SERIAL_NUMBER = 130;
        protected static byte OP_CODE_C1_READ = 131;
        protected static byte OP_CODE_C1_WRITE = 132;
        protected static byte OP_CODE_GET_DAUGHTERBOARD_ID = 133;
        protected static byte OP_CODE_GET_DAUGHTERBOARD_REV = 134;
        protected static byte OP_CODE_READ_ADC = 84;
        protected static byte OP_CODE_BOOTLOADER = 240;
        protected static byte OP_CODE_DISABLE_ALL_COMMS = 97;
        protected static byte OP_CODE_ENABLE_ALL_COMMS = 98;

        /// <summary>
        /// Timeout text used when board-information commands aimed at the main board raise
        /// MCUResponseTimeoutException; the original exception is replaced by a plain Exception
        /// carrying this message.
        /// </summary>
        protected static string MAIN_BOARD_TIMEOUT_EXCEPTION_MSG = "A MCUResponseTimeoutException means that, after sending a command to the Main Board, the Host PC has not received the response it was expecting. Make sure that 1) the Main Board is plugged in and powered on, 2) the Main Board is on EVERY time the API sends a command and 3) the command was actually intended for a Main Board in this software. ";
        protected static string DAUGHTER_BOARD_TIMEOUT_EXCEPTION_MSG = "A MCUResponseTimeoutException means that, after sending a command to the daughterboard, the Host PC has not received the response it was expecting. Make sure that 1) the daughterboard is plugged in and powered on, 2) the main board (valmerix WSL) is also plugged in and powered on, 3) the daughterboard is being used in the configuration it was designed for and 4) the daughterboard ID matches with the software. ";

        /// <summary>
        /// Two bytes inserted at packet positions 1 and 2 of the set-board-ID and
        /// set-board-revision commands, ahead of the value being written.
        /// </summary>
        protected byte[] SET_BOARD_INFORMATION_PASS_CODE = { (byte)1, (byte)4 };

        /// <summary>
        /// Number of serial-number bytes copied out of the response by Read_Serial_Number; the
        /// response is read as this many bytes plus one leading byte.
        /// </summary>
        protected int Serial_Number_Size = 6;

        #endregion

        #region Constructor
        /// <summary>
        /// Convenience constructor that takes the full (non-quick) path, so the firmware version is
        /// queried from the device immediately.
        /// </summary>
        public CommonMCU1(USBXpressDevice usb) : this(usb, false)
        {
        }

        /// <summary>
        /// The offline constructor never talks to hardware, so it assigns a fixed firmware version
        /// of 2.2. That value makes Supports_EEPROM_Board_ID_Refresh true, and it means any
        /// Version_Required_For_Generic_SPI at or below 2.2 passes. Timeout_I2C is not assigned
        /// here and stays at its default of 0.
        /// </summary>
        public CommonMCU1(bool offline) : base(offline)
        {
            Firmware_Version = new Version(2, 2);
        }

        /// <summary>
        /// With quick set, the firmware-version query is skipped and Firmware_Version stays null
        /// until Refresh_Firmware_Version is called. Version comparisons made before that
        /// (Validate_Supports_Generic_SPI, Supports_EEPROM_Board_ID_Refresh) then compare against
        /// null.
        /// </summary>
        public CommonMCU1(USBXpressDevice usb, bool quick) : base(usb)
        {
            // The version query runs before Timeout_I2C is set, and Refresh_Firmware_Version
            // passes no explicit timeout, so it does not depend on this value.
            if (!quick)
                Refresh_Firmware_Version();
            // Default timeout handed to Do_Transaction for I2C, speed queries, board information,
            // scratch and paged register reads.
            this.Timeout_I2C = 100;
        }

        /// <summary>
        /// Static, so it is shared by every instance. It maps a USB device's hash code to the last
        /// daughterboard ID of 0 or 255 that was logged for it, which keeps Read_Board_ID from
        /// repeating the same log line on every call.
        /// </summary>
        private static Dictionary<int, byte> Daughterboards_EEPROM_Board_ID_EEPROM_Unavailable = new Dictionary<int, byte>();

        #endregion

        #region Properties
        /// <summary>
        /// Passed as the timeout argument to Do_Transaction by most I2C-related commands; the USB
        /// constructor sets it to 100.
        /// </summary>
        public int Timeout_I2C { get; set; }

        /// <summary>
        /// Upper bound (exclusive) for port_index in Validate_Port_Index, so valid ports are 0
        /// through 4.
        /// </summary>
        public readonly int Num_Digital_IO_Ports = 5;

        /// <summary>
        /// Timeout for the three Reg_Write_Via_* commands; paged reads use Timeout_I2C instead.
        /// </summary>
        public int Timeout_Register_Commands = 250;

        /// <summary>
        /// Timeout shared by all SRAM/EMIF commands.
        /// </summary>
        public int Timeout_SRAM_Command = 250;

        /// <summary>
        /// Compared against Version_Required_For_Generic_SPI and against 1.61 for EEPROM refresh
        /// support; set only by the constructors and Refresh_Firmware_Version.
        /// </summary>
        public Version Firmware_Version { get; private set; }

        /// <summary>
        /// The two buses match I2C_Bus_Names by index, and the bus number travels as a raw byte in
        /// the I2C packets.
        /// </summary>
        public int Num_I2C_Buses { get { return 2; } }

        public string[] I2C_Bus_Names { get { return new[] { "Main Board", "Daughter Board" }; } }

        /// <summary>
        /// A write packet carries a 4-byte header (opcode, address, count, bus) before the payload,
        /// so the payload limit is the USB packet size minus 4.
        /// </summary>
        public int Max_Num_Bytes_I2C_Write { get { return Max_Num_Bytes_In_USB_Packet - 4; } }

        /// <summary>
        /// A read response carries 2 bytes (status and count) before the data, so the readable
        /// amount is the packet size minus 2.
        /// </summary>
        public int Max_Num_Bytes_I2C_Read { get { return Max_Num_Bytes_In_USB_Packet - 2; } }

        public int Max_Num_Bytes_I2C_Send_Message { get { return Max_Num_Bytes_In_USB_Packet - 4; } }

        /// <summary>
        /// Fixed limit, independent of the USB packet size; SPI_Burst_Write adds a 3-byte header to
        /// it.
        /// </summary>
        public int Max_Num_Bytes_SPI_Burst_Write { get { return 253; } }

        /// <summary>
        /// Capped at 254 because the transfer count is sent as a single byte holding the full
        /// count, and the response adds 2 bytes to it.
        /// </summary>
        public int Max_Num_Bytes_SPI_Transfer { get { return byte.MaxValue - 1; } } // 254

        /// <summary>
        /// Each register-write command uses a 4-byte header (opcode plus page, register and count
        /// in varying order), hence the packet size minus 4.
        /// </summary>
        public int Max_Num_Bytes_Reg_Write_Via_I2C { get { return Max_Num_Bytes_In_USB_Packet - 4; } }

        public int Max_Num_Bytes_Reg_Write_Via_SPI_Burst { get { return Max_Num_Bytes_In_USB_Packet - 4; } }

        public int Max_Num_Bytes_Reg_Write_Via_SPI { get { return Max_Num_Bytes_In_USB_Packet - 4; } }

        /// <summary>
        /// Virtual so subclasses for other firmware can renumber the board-information and scratch
        /// commands without touching the methods that use them.
        /// </summary>
        protected virtual byte OP_CODE_GET_BOARD_ID { get { return 131; } }

        protected virtual byte OP_CODE_GET_BOARD_REV { get { return 132; } }

        protected virtual byte OP_CODE_SET_BOARD_ID { get { return 135; } }

        protected virtual byte OP_CODE_SET_BOARD_REV { get { return 136; } }

        /// <summary>
        /// Virtual like the board-information opcodes above; nothing in this class sends it.
        /// </summary>
        protected virtual byte OP_CODE_READ_ADC_SAMPLES { get { return 99; } }
        protected virtual byte OP_CODE_READ_SCRATCH { get { return 112; } }
        protected virtual byte OP_CODE_WRITE_SCRATCH { get { return 113; } }

        /// <summary>
        /// Motherboard board-ID responses whose byte is in this set are rejected by Read_Board_ID;
        /// the motherboard path of Read_Board_Revision also checks against this same set.
        /// </summary>
        protected virtual byte[] Unexpected_Board_IDs { get { return new byte[] { 0 }; } }

        protected virtual byte[] Unexpected_Board_Revs { get { return new byte[] { 0 }; } }

        #endregion

        #region Methods

        /// <summary>
        /// Settings for Enable_DUT_SPI_Any_Mode; the defaults are master, leading-edge sampling and
        /// a clock that idles low.
        /// </summary>
        public class EnableSPIConfig
        {
            public SPIMode Mode = SPIMode.Master;
            public SPIPhase Phase = SPIPhase.LeadingEdge;
            public SPIPolarity Polarity = SPIPolarity.Low_When_Idle;
        }

        #region Backdoor into I2C or SPI Communication

        /// <summary>
        /// Puts the board into I2C mode toward the device under test. The two pin states and the
        /// device address are sent as one 4-byte packet.
        /// </summary>
        public void Enable_DUT_I2C_Mode(SignalState a0_state, SignalState a1_state, byte i2c_address)
        {
            // When Fast_Mode is above zero the log text is left empty, which skips the string
            // formatting on hot paths. The same pattern appears throughout the class.
            string Log_Message = Fast_Mode > 0 ? "" : $"Enable_DUT_I2C_Mode(State a0 = {a0_state}, State a1 = {a1_state}, I2C Address 0x{i2c_address:X2})";
            Run_And_Log_Void(Log_Message, () => {
                // The enum values of SignalState are cast directly to bytes, so the firmware
                // receives their numeric values.
                byte[] Data = { OP_CODE_DUT_MODE_I2C, (byte)a0_state, (byte)a1_state, i2c_address };
                byte[] Response = Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// Single-byte commands like this carry no parameters and expect a 1-byte response, which
        /// is discarded.
        /// </summary>
        public void Enable_DUT_SPI_3WIRE_Mode()
        {
            string Log_Message = "Enable_DUT_SPI_3WIRE_Mode()";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_DUT_MODE_SPI_3WIRE };
                byte[] Response = Do_Transaction(Data, 1, Log_Message);
            });
        }

        public void Enable_DUT_SPI_4WIRE_Mode()
        {
            string Log_Message = "Enable_DUT_SPI_4WIRE_Mode()";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_DUT_MODE_SPI_4WIRE };
                byte[] Response = Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// Generic SPI setup needs firmware new enough for Version_Required_For_Generic_SPI, which
        /// is checked inside the logged body so that a refusal is logged too.
        /// </summary>
        public void Enable_DUT_SPI_Any_Mode(EnableSPIConfig config)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Enable_DUT_SPI_Any_Mode({config.Mode}, {config.Phase}, {config.Polarity})";
            Run_And_Log_Void(Log_Message, () => {
                Validate_Supports_Generic_SPI();
                // Mode becomes 1 for Master and 0 for anything else, while phase and polarity go
                // out as their raw enum values.
                byte[] Data = { OP_CODE_DUT_MODE_SPI_ANY, (byte)(config.Mode == SPIMode.Master ? 1 : 0), (byte)config.Phase, (byte)config.Polarity };
                byte[] Response = Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// Speed100k is sent as 0, and every other I2CSpeed value is sent as 1.
        /// </summary>
        public void Set_I2C_Speed(I2CSpeed speed)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Set_I2C_Speed({speed})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_SET_I2C_SPEED, speed == I2CSpeed.Speed100k ? (byte)0 : (byte)1 };
                byte[] Response = Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// Reads back the speed code from response byte 1, which is the inverse of the mapping in
        /// Set_I2C_Speed.
        /// </summary>
        public I2CSpeed Get_I2C_Speed()
        {
            string Log_Message = "Get_I2C_Speed";
            return Run_And_Log_And_Return<I2CSpeed>(Log_Message, () => {
                byte[] Data = { OP_CODE_GET_I2C_SPEED };
                byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_I2C);

                // Any code other than 0 or 1 raises UnexpectedException instead of being guessed.
                if (Response[1] == 0) return I2CSpeed.Speed100k;
                else if (Response[1] == 1) return I2CSpeed.Speed400k;
                else throw new UnexpectedException("I2C speed code {0} in response from USB-to-SPI board", Response[1]);
            });
        }

        /// <summary>
        /// The 32-bit speed goes in bytes 1 to 4 of a 5-byte packet, in whatever byte order the
        /// ToBytes extension produces.
        /// </summary>
        public void Set_SPI_Speed(uint speed)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Set_SPI_Speed({speed})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = new byte[5];
                Data[0] = OP_CODE_SET_SPI_SPEED;
                // ToBytes is expected to yield at least 4 bytes; exactly 4 are copied starting at
                // packet offset 1.
                Array.Copy(speed.ToBytes(), 0, Data, 1, 4);
                byte[] Response = Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// Expects a 6-byte response with the speed in bytes 2 to 5, which mirrors the 4-byte
        /// layout used by Set_SPI_Speed.
        /// </summary>
        public uint Get_SPI_Speed()
        {
            string Log_Message = "Get_SPI_Speed";
            return Run_And_Log_And_Return(Log_Message, () => {
                byte[] Data = { OP_CODE_GET_SPI_SPEED };
                byte[] Response = Do_Transaction(Data, 6, Log_Message, Timeout_I2C);

                byte[] Speed = new byte[4];
                // Bytes 0 and 1 of the response are skipped, and ToUint32 turns the remaining four
                // back into the value.
                Array.Copy(Response, 2, Speed, 0, 4);
                return Speed.ToUint32();
            });
        }

        /// <summary>
        /// Port and pin bytes are passed straight through; unlike the GPIO commands, no port-range
        /// check is made.
        /// </summary>
        public void Configure_I2C_SEL(byte i2c_sel_port, byte i2c_sel_pin)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Configure_I2C_SEL({i2c_sel_port}, {i2c_sel_pin})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_CONFIGURE_I2C_SEL, i2c_sel_port, i2c_sel_pin };
                byte[] Response = Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// Disable_All_Comms and Enable_All_Comms are matching single-opcode commands with no
        /// parameters.
        /// </summary>
        public void Disable_All_Comms()
        {
            string Log_Message = "Disable_All_Comms()";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_DISABLE_ALL_COMMS };
                byte[] Response = Do_Transaction(Data, 1, Log_Message);
            });
        }

        public void Enable_All_Comms()
        {
            string Log_Message = "Enable_All_Comms()";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_ENABLE_ALL_COMMS };
                Do_Transaction(Data, 1, Log_Message);
            });
        }
        #endregion

        #region Interface for IMultiBusI2CDriver
        /// <summary>
        /// The enum overload forwards to the virtual byte overload, so subclasses only need to
        /// override the byte version.
        /// </summary>
        public void I2C_Write(I2CBus i2c_bus, byte i2c_slave_address, params byte[] data)
        {
            I2C_Write((byte)i2c_bus, i2c_slave_address, data);
        }

        /// <summary>
        /// Packs one I2C write: opcode, 7-bit target address, payload length minus one, bus number,
        /// then the payload. For example, writing AA BB CC to address 0x68 on bus 1 sends 16 68 02
        /// 01 AA BB CC.
        /// </summary>
        public virtual void I2C_Write(byte i2c_bus, byte i2c_slave_address, params byte[] data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"I2C_Write({i2c_bus}, I2C Slave Address 0x{i2c_slave_address:X2}, {data.ToDelimitedString("X2", " ")})";
            Run_And_Log_Void(Log_Message, () => {
                // The length is checked against the USB packet budget before allocation, so
                // oversize payloads never reach the device.
                if (data.Length > Max_Num_Bytes_I2C_Write)
                    throw new ArgumentOutOfRangeException($"Cannot perform I2C write of larger than {Max_Num_Bytes_I2C_Write} bytes");

                // Allocate the packet's data array.
                int Num_Bytes_Per_Packet = data.Length + 4;
                byte[] Data = new byte[Num_Bytes_Per_Packet];

                // Set the values of the packet's data array, as described in I2C Write Command Specification.pdf
                Data[0] = OP_CODE_I2C_WRITE;
                Data[1] = i2c_slave_address;
                // The firmware counts bytes from zero, so a 1-byte write sends 0 and a 60-byte
                // write sends 59.
                Data[2] = (byte)(data.Length - 1);
                Data[3] = i2c_bus;

                Array.Copy(data, 0, Data, 4, data.Length);

                // The 2-byte response is read as a status byte followed by the count written minus
                // one.
                byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_I2C);
                // The pause runs before the result is checked, so it happens even when a NACK
                // exception follows.
                Pause_After_I2C();

                // With a 3-byte write, a returned 2 gives Num_Bytes_Written 3 and passes. A
                // returned 0 means only one byte was accepted, and a NACKException is raised.
                int Num_Bytes_Written = Response[1] + 1; // MCU Firmware returns the number of bytes written - 1. 
                                                         //If not all bytes were written likely due to NACK (no ACK) in I2C transaction, indicate exception.
                if (Is_Online && Num_Bytes_Written != data.Length)
                    throw new NACKException($"{Log_Message}: expected trasaction to write {data.Length} bytes to I2C slave, but only {Num_Bytes_Written} bytes were successfully written.");
            });
        }

        /// <summary>
        /// The enum overload forwards to the virtual byte overload; the cast keeps the bus number
        /// unchanged.
        /// </summary>
        public byte[] I2C_Read(I2CBus i2c_bus, byte i2c_slave_address, byte number_bytes_to_read)
        {
            return I2C_Read((byte)i2c_bus, i2c_slave_address, number_bytes_to_read);
        }

        /// <summary>
        /// Sends a 4-byte read request and expects number_bytes_to_read plus 2 bytes back: status,
        /// count minus one, then the data.
        /// </summary>
        public virtual byte[] I2C_Read(byte i2c_bus, byte i2c_slave_address, byte number_bytes_to_read)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"I2C_Read({i2c_bus}, I2C Slave Address 0x{i2c_slave_address:X2}, Read {number_bytes_to_read} bytes)";
            return Run_And_Log_And_Return<byte[]>(Log_Message, () => {
                // Check if we're trying to read too much data
                if (number_bytes_to_read > Max_Num_Bytes_I2C_Read)
                    throw new ArgumentOutOfRangeException($"Cannot perform I2C read of larger than {Max_Num_Bytes_I2C_Read} bytes");

                // Allocate the packet's data array.

                byte[] Data = new byte[4];

                // Set the values of the packet's data array, as described in I2C Write Command Specification.pdf
                Data[0] = OP_CODE_I2C_READ;
                // The address, count and bus bytes are placed in the same positions as in
                // I2C_Write, but no payload follows.
                Data[1] = i2c_slave_address;
                Data[2] = (byte)(number_bytes_to_read - 1);
                Data[3] = i2c_bus;

                // Reading 4 bytes expects a 6-byte response, with the data in positions 2 to 5.
                byte[] Response = Do_Transaction(Data, number_bytes_to_read + 2, Log_Message, Timeout_I2C);

                // The device must report exactly the requested count minus one; when offline the
                // check is skipped and whatever Do_Transaction returned is copied.
                if (Is_Online && (Response[1] != number_bytes_to_read - 1))
                    throw new NACKException($"Error occurs due to NACK when reading bytes: {Log_Message}");

                byte[] ReturnData = new byte[number_bytes_to_read];
                Array.Copy(Response, 2, ReturnData, 0, number_bytes_to_read);
                // The pause comes after the data has been copied, so a NACK exception above skips
                // it.
                Pause_After_I2C();
                return ReturnData;
            });
        }

        /// <summary>
        /// A raw I2C message: it has no separate slave-address byte, so the first payload byte
        /// presumably carries the address, and the flag byte tells the firmware whether to stop on
        /// NACK.
        /// </summary>
        public virtual void I2C_Send_Message(byte i2c_bus, bool ignore_ack_nack, params byte[] data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"I2C_Send_Message({i2c_bus}, ignore_ack_nack: {ignore_ack_nack}, {data.ToDelimitedString("X2", " ")})";
            Run_And_Log_Void(Log_Message, () => {
                if (data.Length > Max_Num_Bytes_I2C_Send_Message)
                    throw new ArgumentOutOfRangeException($"Cannot perform I2C Send Message of larger than {Max_Num_Bytes_I2C_Send_Message} bytes");

                // Allocate the packet's data array.
                int Num_Bytes_Per_Packet = data.Length + 4;
                byte[] Data = new byte[Num_Bytes_Per_Packet];

                // Set the values of the packet's data array, as described in I2C Write Command Specification.pdf
                Data[0] = OP_CODE_I2C_SEND_MESSAGE;
                // The header order differs from I2C_Write: the count comes right after the opcode,
                // followed by the bus and the ignore flag.
                Data[1] = (byte)(data.Length - 1);
                Data[2] = i2c_bus;
                // Convert.ToByte(bool) gives 1 for true and 0 for false.
                Data[3] = Convert.ToByte(ignore_ack_nack);


                Array.Copy(data, 0, Data, 4, data.Length);

                byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_I2C);
                Pause_After_I2C();

                // The byte count is compared the same way as in I2C_Write, but when
                // ignore_ack_nack is set a short count is accepted silently.
                int Num_Bytes_Written = Response[1] + 1; // MCU Firmware returns the number of bytes written - 1. 
                                                         //If not all bytes were written likely due to NACK (no ACK) in I2C transaction, indicate exception.
                if (Is_Online && Num_Bytes_Written != data.Length && !ignore_ack_nack)
                    throw new NACKException($"{Log_Message}: expected trasaction to write {data.Length} bytes to I2C slave, but only {Num_Bytes_Written} bytes were successfully written.");
            });
        }

        /// <summary>
        /// Delegates to the byte overload, which carries out the write-then-read.
        /// </summary>
        public byte[] I2C_Read_Register(I2CBus i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read)
        {
            // Converting to byte will not change the value of I2CBus.
            return I2C_Read_Register((byte)i2c_bus, i2c_slave_address, command_or_register, number_bytes_to_read);
        }

        /// <summary>
        /// Combined write-then-read: the register byte is appended after the usual 4-byte read
        /// header, making a 5-byte packet. The response is checked and sliced the same way as
        /// I2C_Read.
        /// </summary>
        public byte[] I2C_Read_Register(byte i2c_bus, byte i2c_slave_address, byte command_or_register, byte number_bytes_to_read)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"I2C_Read_Register({i2c_bus}, I2C Slave Address 0x{i2c_slave_address:X2}, Register 0x{command_or_register:X2}, Read {number_bytes_to_read} bytes)";
            return Run_And_Log_And_Return<byte[]>(Log_Message, () => {
                // Allocate the packet's data array.
                byte[] Data = { OP_CODE_I2C_WRITE_READ, i2c_slave_address, (byte)(number_bytes_to_read - 1), i2c_bus, command_or_register };

                // For example, reading 2 bytes from register 0x10 sends 18 addr 01 bus 10 and
                // expects 4 bytes back.
                byte[] Response = Do_Transaction(Data, number_bytes_to_read + 2, Log_Message, Timeout_I2C);

                if (Is_Online && (Response[1] != number_bytes_to_read - 1))
                    throw new NACKException($"Error occurs due to NACK when reading bytes: {Log_Message}");

                byte[] ReturnData = new byte[number_bytes_to_read];
                Array.Copy(Response, 2, ReturnData, 0, number_bytes_to_read);
                Pause_After_I2C();
                return ReturnData;
            });
        }
        #endregion

        #region Interface for ISPIDriver

        /// <summary>
        /// The SPI byte commands work against an address held on the board: SPI_Set_Address sets
        /// it, and the byte read and write commands act on it.
        /// </summary>
        public void SPI_Set_Address(byte address)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SPI_Set_Address(0x{address:X2})";
            Run_And_Log_Void(Log_Message, () => {
                // The 1-byte response carries nothing the caller uses, so it is not inspected.
                byte[] Data = { OP_CODE_SPI_SET_ADDRESS, address };
                Do_Transaction(Data, 1, Log_Message);
            });
        }

        public void SPI_Write_Byte(byte data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SPI_Write_Byte(0x{data:X2})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_SPI_WRITE_BYTE, data };
                Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// Same packet as SPI_Write_Byte; only the opcode differs, and that opcode selects the
        /// variant that advances the address.
        /// </summary>
        public void SPI_Write_Byte_And_Increment(byte data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SPI_Write_Byte_And_Increment(0x{data:X2})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_SPI_WRITE_BYTE_AND_INCREMENT, data };
                Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// The value read is response byte 1; byte 0 is not checked here.
        /// </summary>
        public byte SPI_Read_Byte()
        {
            string Log_Message = "SPI_Read_Byte()";
            return Run_And_Log_And_Return(Log_Message, () => {
                byte[] Data = { OP_CODE_SPI_READ_BYTE };
                byte[] Response = Do_Transaction(Data, 2, Log_Message);

                return Response[1];
            });
        }

        public byte SPI_Read_Byte_And_Increment()
        {
            string Log_Message = "SPI_Read_Byte_And_Increment()";
            return Run_And_Log_And_Return(Log_Message, () => {
                byte[] Data = { OP_CODE_SPI_READ_BYTE_AND_INCREMENT };
                byte[] Response = Do_Transaction(Data, 2, Log_Message);

                return Response[1];
            });
        }

        /// <summary>
        /// Burst write to a starting address with a 3-byte header of opcode, count minus one and
        /// address. Empty payloads are refused because a count of zero cannot be expressed as count
        /// minus one.
        /// </summary>
        public void SPI_Burst_Write(byte address, params byte[] data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SPI_Burst_Write(0x{address:X2}, {data.ToDelimitedString("X2", " ")})";
            Run_And_Log_Void(Log_Message, () => {
                // This zero check runs inside the logged body, so the rejection is logged like any
                // other failure.
                if (data.Length == 0)
                    throw new ArgumentOutOfRangeException("Number of bytes to write cannot be 0");

                if (data.Length > Max_Num_Bytes_SPI_Burst_Write)
                    throw new ArgumentOutOfRangeException($"Cannot perform SPI write of larger than {Max_Num_Bytes_SPI_Burst_Write} bytes");

                // Allocate the packet's data array.
                int Num_Bytes_Per_Packet = data.Length + 3;
                byte[] Data = new byte[Num_Bytes_Per_Packet];

                // Set the values of the packet's data array, as described in SPI Write Specification.pdf
                Data[0] = OP_CODE_SPI_BURST_WRITE;
                // For example, 4 bytes to address 0x20 go out as 25 03 20 followed by the data,
                // with opcode 37 shown in hex.
                Data[1] = (byte)(data.Length - 1);
                Data[2] = address;

                Array.Copy(data, 0, Data, 3, data.Length);

                byte[] Response = Do_Transaction(Data, 2, Log_Message);

                // Response byte 1 is the count minus one, so it is reversed by adding one before
                // the comparison.
                int Num_Bytes_Written = Response[1] + 1;
                if (Is_Online && Num_Bytes_Written != data.Length)
                    throw new NACKException($"{Log_Message}: expected transaction to write {data.Length} bytes to MCU, but only {Num_Bytes_Written} bytes were successfully written.");
            });
        }

        /// <summary>
        /// The array overload forwards through IList&lt;byte&gt; so that both call shapes share one
        /// body.
        /// </summary>
        public byte[] SPI_Transfer(params byte[] tx)
        {
            return SPI_Transfer((IList<byte>)tx);
        }

        /// <summary>
        /// Full-duplex transfer: every byte sent yields one byte received. The packet is opcode,
        /// count, then the bytes; the response is status, count, then the received bytes.
        /// </summary>
        public byte[] SPI_Transfer(IList<byte> tx)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SPI_Transfer(tx = {tx.ToDelimitedString("X2", " ")}, count = {tx.Count})";
            return Run_And_Log_And_Return(Log_Message, () => {
                // Generic SPI needs the firmware version check, the same as
                // Enable_DUT_SPI_Any_Mode.
                Validate_Supports_Generic_SPI();

                if (tx.Count > Max_Num_Bytes_SPI_Transfer)
                    throw new ArgumentOutOfRangeException($"Cannot perform SPI transfer of larger than {Max_Num_Bytes_SPI_Transfer} bytes");

                // Allocate the packet's data array.
                int Num_Bytes_Per_Packet = tx.Count + 2;
                byte[] Data = new byte[Num_Bytes_Per_Packet];

                // Set the values of the packet's data array, as described in "SPI Transfer Command Specification.docx"
                Data[0] = OP_CODE_SPI_TRANSFER;
                // Unlike the other commands, the count here is the real count rather than count
                // minus one, so 3 bytes send 3.
                Data[1] = (byte)tx.Count;

                tx.CopyTo(Data, 2);

                // No practical timeout is applied, because Do_Transaction waits up to int.MaxValue
                // for the response of count plus 2 bytes.
                byte[] Response = Do_Transaction(Data, tx.Count + 2, Log_Message, int.MaxValue);

                int Num_Bytes_Transferred = Response[1];
                // This count check runs whether or not the board is online, and it throws a plain
                // Exception rather than NACKException.
                if (Num_Bytes_Transferred != tx.Count)
                    throw new Exception($"{Log_Message}: expected mcu to transfer {tx.Count} bytes, but instead, it transferred {Num_Bytes_Transferred}.");

                byte[] Rx = new byte[tx.Count];
                Array.Copy(Response, 2, Rx, 0, tx.Count);

                return Rx;
            });
        }

        #endregion

        #region Interface for IGPIODriver

        /// <summary>
        /// Configures one pin's direction or drive. Any mode other than the enum's default value is
        /// sent as 1, and the default is sent as 0.
        /// </summary>
        public void Configure_GPIO(byte port_index, byte pin_index, F32xGPIOMode mode)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Configure_GPIO({port_index}, {pin_index}, {mode})";
            Run_And_Log_Void(Log_Message, () => {
                // Rejects ports 5 and above before anything is sent.
                Validate_Port_Index(port_index);
                byte[] Data = { OP_CODE_GPIO_CONFIGURE, port_index, pin_index, mode != default(F32xGPIOMode) ? (byte)1 : (byte)0 };
                Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// The SignalState value goes out as its raw numeric value in byte 3.
        /// </summary>
        public void Set_GPO(byte port_index, byte pin_index, SignalState state)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Set_GPO({port_index}, {pin_index}, {state})";
            Run_And_Log_Void(Log_Message, () => {
                Validate_Port_Index(port_index);
                byte[] Data = { OP_CODE_GPIO_SET, port_index, pin_index, (byte)state };
                Do_Transaction(Data, 1, Log_Message);
            });
        }

        /// <summary>
        /// Maps the boolean onto Logic1 or Logic0 and reuses the enum overload, including its
        /// validation.
        /// </summary>
        public void Set_GPO(byte port_index, byte pin_index, bool logic_1)
        {
            Set_GPO(port_index, pin_index, logic_1 ? SignalState.Logic1 : SignalState.Logic0);
        }

        /// <summary>
        /// Reads one input pin. Response byte 0 is treated as a status where anything above 1
        /// counts as failure, and byte 1 is cast back to SignalState.
        /// </summary>
        public SignalState Read_GPI(byte port_index, byte pin_index)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Read_GPI({port_index}, {pin_index})";
            return Run_And_Log_And_Return<SignalState>(Log_Message, () => {
                Validate_Port_Index(port_index);
                byte[] Data = { OP_CODE_GPIO_READ, port_index, pin_index };
                byte[] Response = Do_Transaction(Data, 2, Log_Message);
                if (Response[0] > 1)
                    throw new MCUCommandException($"A status GT 1 when trying to read from a GPIO pin on the MCU means that the response failed, likely due to a CRC error. Status: {Response[0]}", null);

                return (SignalState)Response[1];
            });
        }
        #endregion

        #region Interface for IADCDriver

        /// <summary>
        /// Samples an ADC pin num_samples times on the board. The response holds 3 value bytes
        /// after the status byte, which ToUint combines into the result.
        /// </summary>
        public uint Read_ADC(byte port_index, byte pin_index, byte num_samples)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Read_ADC({port_index}, {pin_index}, {num_samples})";
            // This check runs before Run_And_Log_And_Return, so a zero sample count throws without
            // being logged by the wrapper.
            if (num_samples == 0) throw new ArgumentOutOfRangeException("num_samples");
            return Run_And_Log_And_Return(Log_Message, () => {
                Validate_Port_Index(port_index);
                byte[] Data = { OP_CODE_READ_ADC, port_index, pin_index, num_samples };
                byte[] Response = Do_Transaction(Data, 4, Log_Message);
                return new byte[] { Response[1], Response[2], Response[3] }.ToUint();
            });
        }
        #endregion

        #region Interface for ISerialNumberDriver


        /// <summary>
        /// Reads the daughterboard serial number as raw bytes and formats them as hex using the
        /// chosen HexFormat.
        /// </summary>
        public string Read_Daughterboard_Serial_Number(HexFormat hex_format = HexFormat.At_2_Spaces)
        {
            return Run_And_Log_And_Return("Read_Daughterboard_Serial_Number", () => {
                byte[] Serial_Number_Bytes = Read_Serial_Number("Read_Daughterboard_Serial_Number", OP_CODE_QUERY_DAUGHTERBOARD_SERIAL_NUMBER);
                return Serial_Number_Bytes.ToHex(hex_format);
            });
        }

        public string Read_Motherboard_Serial_Number(HexFormat hex_format = HexFormat.At_2_Spaces)
        {
            return Run_And_Log_And_Return("Read_Motherboard_Serial_Number", () => {
                // Offline, a fixed four-byte array is formatted instead of querying the board, so
                // the offline string is shorter than the six bytes read online.
                byte[] Serial_Number_Bytes = Is_Offline == true ? new byte[] { 0xAA, 0xBB, 0xCC, 0xDD } : Read_Serial_Number("Read_Motherboard_Serial_Number", OP_CODE_QUERY_MOTHERBOARD_SERIAL_NUMBER);
                return Serial_Number_Bytes.ToHex(hex_format);
            });
        }
        #endregion

        #region Interface for IFirmwareVersionDriver

        /// <summary>
        /// Queries the firmware and rebuilds Firmware_Version from response byte 1 as major and
        /// byte 2 as minor. It is not wrapped in the logging helpers and is called by the non-quick
        /// constructor.
        /// </summary>
        public void Refresh_Firmware_Version()
        {
            byte[] Data = { OP_CODE_QUERY_FIRMWARE_VERSION };
            // excluding_presence_timeout is set so this query runs with the version unknown; its
            // exact effect lives in Do_Transaction.
            byte[] Response = Do_Transaction(Data, 3, "Refresh_Firmware_Version()", excluding_presence_timeout: true);

            // Each byte is widened through ToUint16 on a one-element array, so a major byte of 1
            // and a minor byte of 61 give Version 1.61.
            int Maj = (int)new[] { Response[1] }.ToUint16();
            int Min = (int)new[] { Response[2] }.ToUint16();
            Firmware_Version = new Version(Maj, Min);
        }
        #endregion

        #region Interface for IBootloadable

        /// <summary>
        /// Switches the board into its bootloader. A response length of 0 is requested, so no reply
        /// is awaited.
        /// </summary>
        public void Goto_Bootloader()
        {
            string Log_Message = "Goto_Bootloader()";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_BOOTLOADER };
                Do_Transaction(Data, 0, Log_Message, excluding_presence_timeout: true);
            });
        }
        #endregion

        #region Interface for IC1Driver

        /// <summary>
        /// Reads one byte over the C1 interface from the given target and bus; the value comes from
        /// response byte 1.
        /// </summary>
        public byte C1_Read(C1Target target, byte c1_bus)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"C1_Read({target}, {c1_bus})";
            return Run_And_Log_And_Return<byte>(Log_Message, () => {
                byte[] Data = { OP_CODE_C1_READ, (byte)target, c1_bus };

                byte[] Response = Do_Transaction(Data, 2, Log_Message);

                byte ResponseByte = Response[1];
                return ResponseByte;
            });
        }

        /// <summary>
        /// The write packet places the data byte before the bus number, which is a different order
        /// from C1_Read; the auto-increment flag goes last as 1 or 0.
        /// </summary>
        public void C1_Write(C1Target target, byte c1_bus, byte data, bool auto_increment)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"C1_Write({target}, {c1_bus}, 0x{data:X1}, {auto_increment})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_C1_WRITE, (byte)target, data, c1_bus, auto_increment ? (byte)1 : (byte)0 };

                Do_Transaction(Data, 1, Log_Message);
            });
        }
        #endregion

        #region Interface for IDUTAccessDriver

        /// <summary>
        /// Routes a register write by communication mode. I2C has a single path, while both SPI
        /// wirings share the two SPI commands, with use_spi_burst_write choosing between them.
        /// Every other mode throws, and the message says which one.
        /// </summary>
        public void Reg_Write(DUTCommunicationMode mode, bool use_spi_burst_write, ushort reg_address, params byte[] data)
        {
            switch (mode)
            {
                case DUTCommunicationMode.I2C:
                    Reg_Write_Via_I2C(reg_address, data);
                    break;
                case DUTCommunicationMode.SPI4Wire:
                case DUTCommunicationMode.SPI3Wire:
                    if (use_spi_burst_write)
                        Reg_Write_Via_SPI_Burst(reg_address, data);
                    else
                        Reg_Write_Via_SPI(reg_address, data);
                    break;
                case DUTCommunicationMode.I2C_CLIP:
                    throw new Exception("DUT communication mode I2C_CLIP not supported by CommonMCU1");
                case DUTCommunicationMode.None:
                    throw new Exception("DUT communication mode NONE will not allow for read or write operations, only useful for init operations");
                case DUTCommunicationMode.VALMERIX_USB_DEVICE:
                case DUTCommunicationMode.RAW:
                default:
                    throw new NotSupportedException($"The communication mode {mode} is not supported by the Common_MCU_1 library.");
            }
        }

        /// <summary>
        /// Routes register reads the same way as Reg_Write, except that SPI reads have no burst
        /// variant, so both SPI wirings call Reg_Read_Via_SPI.
        /// </summary>
        public byte[] Reg_Read(DUTCommunicationMode mode, ushort reg_address, byte number_bytes_to_read)
        {
            switch (mode)
            {
                case DUTCommunicationMode.I2C:
                    return Reg_Read_Via_I2C(reg_address, number_bytes_to_read);
                case DUTCommunicationMode.SPI4Wire:
                case DUTCommunicationMode.SPI3Wire:
                    return Reg_Read_Via_SPI(reg_address, number_bytes_to_read);
                case DUTCommunicationMode.I2C_CLIP:
                    throw new Exception("DUT communication mode I2C_CLIP not supported by CommonMCU1");
                case DUTCommunicationMode.None:
                    throw new Exception("DUT communication mode NONE will not allow for read or write operations, only useful for init operations");
                case DUTCommunicationMode.VALMERIX_USB_DEVICE:
                case DUTCommunicationMode.RAW:
                default:
                    throw new NotSupportedException($"The communication mode {mode} is not supported by the Common_MCU_1 library.");
            }
        }

        /// <summary>
        /// Writes registers on the device through the board's I2C register command. The 16-bit
        /// address is split by PagedAddress16 into the page and register bytes of the header.
        /// </summary>
        public void Reg_Write_Via_I2C(ushort reg_address, params byte[] data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Reg_Write_Via_I2C(Reg Address {reg_address} / 0x{reg_address:X4}, {data.ToDelimitedString("X2", " ")}";
            Run_And_Log_Void(Log_Message, () => {
                if (data.Length > Max_Num_Bytes_Reg_Write_Via_I2C)
                    throw new ArgumentOutOfRangeException($"Cannot perform Reg write of larger than {Max_Num_Bytes_Reg_Write_Via_I2C} bytes");

                PagedAddress16 pa = new PagedAddress16(reg_address, 256);

                // Allocate the packet's data array.
                int Num_Bytes_Per_Packet = data.Length + 4;
                byte[] Data = new byte[Num_Bytes_Per_Packet];

                // Set the values of the packet's data array, as described in I2C Write Command Specification.pdf
                Data[0] = OP_CODE_REG_WRITE_VIA_I2C;
                // The header order is page, count minus one, then register. The two other
                // register-write commands use different orders, so their builders are not
                // interchangeable.
                Data[1] = pa.Page;
                Data[2] = (byte)(data.Length - 1);
                Data[3] = pa.Reg;

                Array.Copy(data, 0, Data, 4, data.Length);

                // Register writes use Timeout_Register_Commands rather than Timeout_I2C.
                byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_Register_Commands);
                Pause_After_I2C();

                // The count check works the same way as in I2C_Write: the count comes back as
                // count minus one and is skipped when offline.
                int Num_Bytes_Written = Response[1] + 1; // MCU Firmware returns the number of bytes written - 1. 
                                                         //If not all bytes were written likely due to NACK (no ACK) in I2C transaction, indicate exception.
                if (Is_Online && Num_Bytes_Written != data.Length)
                    throw new NACKException($"{Log_Message}: expected trasaction to write {data.Length} bytes to I2C slave, but only {Num_Bytes_Written} bytes were successfully written.");
            });
        }

        /// <summary>
        /// Delegates to Read_Paged_Registers with the I2C register-read opcode.
        /// </summary>
        public byte[] Reg_Read_Via_I2C(ushort reg_address, byte number_bytes_to_read)
        {
            return Read_Paged_Registers("Reg_Read_Via_I2C", OP_CODE_REG_READ_VIA_I2C, reg_address, number_bytes_to_read);
        }

        /// <summary>
        /// Burst register write over SPI, with the header order count minus one, page, then
        /// register.
        /// </summary>
        public void Reg_Write_Via_SPI_Burst(ushort reg_address, params byte[] data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Reg_Write_Via_SPI_Burst(Reg Address {reg_address} / 0x{reg_address:X4}, {data.ToDelimitedString("X2", " ")}";
            Run_And_Log_Void(Log_Message, () => {
                if (data.Length > Max_Num_Bytes_Reg_Write_Via_SPI_Burst)
                    throw new ArgumentOutOfRangeException($"Cannot perform Reg write of larger than {Max_Num_Bytes_Reg_Write_Via_SPI_Burst} bytes");

                PagedAddress16 pa = new PagedAddress16(reg_address, 256);

                // Allocate the packet's data array.
                int Num_Bytes_Per_Packet = data.Length + 4;
                byte[] Data = new byte[Num_Bytes_Per_Packet];

                // Set the values of the packet's data array, as described in "SPI Burst Write Command Specification.docx"
                Data[0] = OP_CODE_REG_WRITE_VIA_SPI_BURST;
                Data[1] = (byte)(data.Length - 1);
                Data[2] = pa.Page;
                Data[3] = pa.Reg;

                Array.Copy(data, 0, Data, 4, data.Length);

                byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_Register_Commands);
                // The post-I2C pause is applied after SPI register writes as well, so
                // Delay_After_I2C affects these too.
                Pause_After_I2C();

                int Num_Bytes_Written = Response[1] + 1; // MCU Firmware returns the number of bytes written - 1. 
                                                         //If not all bytes were written likely due to NACK (no ACK) in I2C transaction, indicate exception.
                if (Is_Online && Num_Bytes_Written != data.Length)
                    throw new NACKException($"{Log_Message}: expected trasaction to write {data.Length} bytes to I2C slave, but only {Num_Bytes_Written} bytes were successfully written.");
            });
        }

        /// <summary>
        /// Non-burst register write over SPI, with the header order page, register, then count
        /// minus one.
        /// </summary>
        public void Reg_Write_Via_SPI(ushort reg_address, params byte[] data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"Reg_Write_Via_SPI(Reg Address {reg_address} / 0x{reg_address:X4}, {data.ToDelimitedString("X2", " ")}";
            Run_And_Log_Void(Log_Message, () => {
                if (data.Length > Max_Num_Bytes_Reg_Write_Via_SPI)
                    throw new ArgumentOutOfRangeException($"Cannot perform Reg write of larger than {Max_Num_Bytes_Reg_Write_Via_SPI} bytes");

                PagedAddress16 pa = new PagedAddress16(reg_address, 256);

                // Allocate the packet's data array.
                int Num_Bytes_Per_Packet = data.Length + 4;
                byte[] Data = new byte[Num_Bytes_Per_Packet];

                // Set the values of the packet's data array, as described in "SPI Write Command Specification.docx
                Data[0] = OP_CODE_REG_WRITE_VIA_SPI;
                Data[1] = pa.Page;
                Data[2] = pa.Reg;
                Data[3] = (byte)(data.Length - 1);

                Array.Copy(data, 0, Data, 4, data.Length);

                byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_Register_Commands);
                Pause_After_I2C();

                int Num_Bytes_Written = Response[1] + 1; // MCU Firmware returns the number of bytes written - 1. 
                                                         //If not all bytes were written likely due to NACK (no ACK) in I2C transaction, indicate exception.
                if (Is_Online && Num_Bytes_Written != data.Length)
                    throw new NACKException($"{Log_Message}: expected trasaction to write {data.Length} bytes to I2C slave, but only {Num_Bytes_Written} bytes were successfully written.");
            });
        }

        /// <summary>
        /// Same packet and response handling as Reg_Read_Via_I2C; only the opcode differs.
        /// </summary>
        public byte[] Reg_Read_Via_SPI(ushort reg_address, byte number_bytes_to_read)
        {
            return Read_Paged_Registers("Reg_Read_Via_SPI", OP_CODE_REG_READ_VIA_SPI, reg_address, number_bytes_to_read);
        }

        #endregion

        #region Interface for ISRAMAccessDriver

        /// <summary>
        /// Stores one entry in the board's address look-up table, mapping a two-byte table address
        /// to an SRAM page and register.
        /// </summary>
        public void SRAM_Write_Address_Look_Up_Table(byte table_address_msb, byte table_address_lsb, byte sram_page, byte sram_register)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SRAM_Write_Address_Look_Up_Table(EMIF addr msb = {table_address_msb}, EMIF addr lsb = {table_address_lsb}, SRAM Page = {sram_page}, SRAM Register = {sram_register})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_EMIF_WRITE_ADDRESS, table_address_msb, table_address_lsb, sram_page, sram_register };
                byte[] Response = Do_Transaction(Data, 1, Log_Message, Timeout_SRAM_Command);
            });
        }

        public void SRAM_Write_DUT_To_Memory(byte dut_address_start_msb, byte dut_address_start_lsb, int number_of_registers, byte sram_address_start_msb, byte sram_address_start_lsb)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SRAM_Write_DUT_To_Memory(DUT address start msb = {dut_address_start_msb}, DUT address start lsb = {dut_address_start_lsb}, Num Of Regs = {number_of_registers}, SRAM address start msb = {sram_address_start_msb}, SRAM address start lsb = {sram_address_start_lsb})";
            Run_And_Log_Void(Log_Message, () => {
                // Convert.ToByte on the int count throws OverflowException for values outside 0 to
                // 255, so at most 255 registers can be requested per call.
                byte[] Data = { OP_CODE_EMIF_WRITE_TO_MEMORY, dut_address_start_msb, dut_address_start_lsb, Convert.ToByte(number_of_registers), sram_address_start_msb, sram_address_start_lsb };
                byte[] Response = Do_Transaction(Data, 1, Log_Message, Timeout_SRAM_Command);
            });
        }
        /// <summary>
        /// Returns the single byte at the given SRAM address, taken from response byte 1.
        /// </summary>
        public byte SRAM_Read_From_Memory(byte sram_address_msb, byte sram_address_lsb)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SRAM_Read_From_Memory(SRAM addr msb = {sram_address_msb}, SRAM addr lsb = {sram_address_lsb})";
            return Run_And_Log_And_Return(Log_Message, () => {
                byte[] Data = { OP_CODE_EMIF_READ_FROM_MEMORY, sram_address_msb, sram_address_lsb };
                byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_SRAM_Command);
                return Response[1];
            });
        }


        /// <summary>
        /// The read count is narrowed with Convert.ToByte, so values above 255 or below 0 throw
        /// before any packet is built.
        /// </summary>
        public void SRAM_Monitor_DUT_Register(byte sram_address_msb, byte sram_address_lsb, byte dut_address_msb, byte dut_address_lsb, int number_of_reads)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SRAM_Monitor_DUT_Register(DUT address msb = {dut_address_msb}, DUT address lsb = {dut_address_lsb}, SRAM address msb = {sram_address_msb}, SRAM address lsb = {sram_address_lsb}, Num Of Reads = {number_of_reads})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_EMIF_MONITOR_DUT_REGISTER, sram_address_msb, sram_address_lsb, dut_address_msb, dut_address_lsb, Convert.ToByte(number_of_reads) };
                byte[] Response = Do_Transaction(Data, 1, Log_Message, Timeout_SRAM_Command);
            });
        }

        /// <summary>
        /// Parameterless SRAM commands send only their opcode and ignore the 1-byte response.
        /// </summary>
        public void SRAM_Flush_Memory()
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SRAM_Flush_Memory()";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_EMIF_FLUSH_MEMORY };
                Do_Transaction(Data, 1, Log_Message, Timeout_SRAM_Command);
            });
        }

        public void SRAM_Test_Memory()
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SRAM_Test_Memory()";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_EMIF_TEST_MEMORY };
                Do_Transaction(Data, 1, Log_Message, Timeout_SRAM_Command);
            });
        }

        /// <summary>
        /// Writes one byte at a two-byte SRAM address.
        /// </summary>
        public void SRAM_Write_To_Memory(byte sram_address_msb, byte sram_address_lsb, byte data)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SRAM_Write_To_Memory(SRAM addr msb = {sram_address_msb}, SRAM addr lsb = {sram_address_lsb}, SRAM write data = {data})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_EMIF_WRITE, sram_address_msb, sram_address_lsb, data };
                byte[] Response = Do_Transaction(Data, 1, Log_Message, Timeout_SRAM_Command);
            });
        }

        /// <summary>
        /// Function numbers 1 and 2 select one of the two loop opcodes. This is checked before the
        /// logged body, so other values throw without being logged by the wrapper.
        /// </summary>
        public void SRAM_Instruction_Loop(int function_number, byte instruction_address_start, int number_of_loops)
        {
            string Log_Message = Fast_Mode > 0 ? "" : $"SRAM_Instruction_Loop(Function number = {function_number}, Instruction address start = {instruction_address_start}, Num Of Loops = {number_of_loops})";

            if (function_number < 1 || function_number > 2)
                throw new ArgumentOutOfRangeException("Function Number", "function_number must be 1 or 2");

            Run_And_Log_Void(Log_Message, () => {
                // The loop count is narrowed with Convert.ToByte, so counts above 255 throw
                // OverflowException.
                byte[] Data = { function_number == 1 ? OP_CODE_EMIF_INSTRUCTION_LOOP_1 : OP_CODE_EMIF_INSTRUCTION_LOOP_2, instruction_address_start, Convert.ToByte(number_of_loops) };
                byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_SRAM_Command);
            });
        }
        #endregion

        #region Interface for IScratch

        /// <summary>
        /// Reads a board ID from the motherboard or the daughterboard. Response timeouts are turned
        /// into plain Exceptions with a troubleshooting message suited to each board.
        /// </summary>
        public byte Read_Board_ID(EEPROMTarget target)
        {
            string Log_Message = string.Format("Read_Board_ID({0})", target);
            return Run_And_Log_And_Return(Log_Message, () => {
                if (target == EEPROMTarget.Motherboard)
                {
                    byte[] Data = { OP_CODE_GET_BOARD_ID };

                    byte[] Response;
                    try
                    {
                        Response = Do_Transaction(Data, 2, Log_Message, Timeout_I2C);

                        // An ID found in Unexpected_Board_IDs (by default only 0) is rejected
                        // rather than returned.
                        if (Unexpected_Board_IDs.Contains(Response[1]))
                            throw new Exception($"Board ID of 0 means the Main Board is not connected to a daughterboard or the daughterboard's ID is mismatched. ");
                        return Response[1];
                    }
                    catch (MCUResponseTimeoutException)
                    {
                        throw new Exception(MAIN_BOARD_TIMEOUT_EXCEPTION_MSG);
                    }
                }
                //Daughterboard path
                else
                {
                    byte[] Data = { OP_CODE_GET_DAUGHTERBOARD_ID };
                    try
                    {
                        byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_I2C);

                        byte DB_ID = Response[1];
                        // The USB object's hash code identifies the device in the static
                        // dictionary, so instances that share a USB object share one entry.
                        int Device_HashCode = USB.GetHashCode();

                        // Daughterboard ID of 0 or 255 is reported once per device until it changes
                        if (DB_ID == 0 || DB_ID == 255)
                        {
                            // A 0 or 255 result is logged only when it differs from the value last
                            // recorded for this device. For example, the reads 0, 0, 255, 0, 5 log
                            // on the first 0, on 255 and on the second-to-last 0, and the final 5
                            // clears the entry.
                            if (!Daughterboards_EEPROM_Board_ID_EEPROM_Unavailable.ContainsKey(Device_HashCode) || Daughterboards_EEPROM_Board_ID_EEPROM_Unavailable[Device_HashCode] != DB_ID)
                            {
                                Com.ValmeRix.Timing.Misc.Log.Write_Line(string.Format("Daughterboard EEPROM data could not be read. Returned {0}", DB_ID));
                                Daughterboards_EEPROM_Board_ID_EEPROM_Unavailable[Device_HashCode] = DB_ID;
                            }
                        }
                        else
                        {
                            // A valid ID clears the record, so a later 0 or 255 is logged again.
                            Daughterboards_EEPROM_Board_ID_EEPROM_Unavailable.Remove(Device_HashCode);
                        }
                        return Response[1];
                    }
                    catch (MCUResponseTimeoutException)
                    {
                        throw new Exception(DAUGHTER_BOARD_TIMEOUT_EXCEPTION_MSG);
                    }
                }
            });
        }

        /// <summary>
        /// Reads a board revision. The daughterboard path rejects 0 directly, while the motherboard
        /// path checks against Unexpected_Board_IDs.
        /// </summary>
        public byte Read_Board_Revision(EEPROMTarget target)
        {
            string Log_Message = "Read_Board_Revision()";
            return Run_And_Log_And_Return(Log_Message, () => {
                if (target == EEPROMTarget.Motherboard)
                {
                    byte[] Data = { OP_CODE_GET_BOARD_REV };

                    byte[] Response;
                    try
                    {
                        Response = Do_Transaction(Data, 2, Log_Message, Timeout_I2C);

                        if (Unexpected_Board_IDs.Contains(Response[1]))
                            throw new Exception($"Board Revision of 0 means the Main Board is not connected to a daughterboard or the daughterboard's ID is mismatched. ");
                        return Response[1];
                    }
                    catch (MCUResponseTimeoutException)
                    {
                        throw new Exception(MAIN_BOARD_TIMEOUT_EXCEPTION_MSG);
                    }
                }
                else
                {
                    byte[] Data = { OP_CODE_GET_DAUGHTERBOARD_REV };
                    try
                    {
                        byte[] Response = Do_Transaction(Data, 2, Log_Message, Timeout_I2C);

                        if (Response[1] == 0)
                            throw new Exception($"Board Revision of 0 usually means the Main Board is not connected to a daughterboard or the daughterboard's ID is mismatched. ");

                        return Response[1];
                    }
                    catch (MCUResponseTimeoutException)
                    {
                        throw new Exception(DAUGHTER_BOARD_TIMEOUT_EXCEPTION_MSG);
                    }
                }
            });
        }

        /// <summary>
        /// Reads one byte from the board's scratch storage at the given index, taken from response
        /// byte 1.
        /// </summary>
        public byte Read_Scratch(byte index_to_read)
        {
            string Log_Message = $"Read_Scratch({index_to_read})";
            return Run_And_Log_And_Return(Log_Message, () => {
                byte[] Data = { OP_CODE_READ_SCRATCH, index_to_read };
                return Do_Transaction(Data, 2, Log_Message, Timeout_I2C)[1];
            });
        }


        /// <summary>
        /// Writes a byte data to specific index
        /// </summary>
        /// <param name="index_to_write"></param>
        /// <param name="data"></param>
        public void Write_Scratch(byte index_to_write, byte data)
        {
            // The 1-byte response is not inspected, so a failed write is caught only if
            // Do_Transaction itself fails.
            string Log_Message = $"Write_Scratch({index_to_write}, {data})";
            Run_And_Log_Void(Log_Message, () => {
                byte[] Data = { OP_CODE_WRITE_SCRATCH, index_to_write, data };
                Do_Transaction(Data, 1, Log_Message, Timeout_I2C);
            });
        }

        /// <summary>
        /// Writes a board ID to the chosen EEPROM target. The packet carries the two information
        /// bytes before the ID and the target, and the board must echo the ID back in response byte
        /// 1.
        /// </summary>
        public void Write_Board_ID(EEPROMTarget target, byte board_id)
        {
            string Log_Message = $"Write_Board_ID({target}, {board_id})";
            Run_And_Log_Void(Log_Message, () => {
                try
                {
                    byte[] Data = { OP_CODE_SET_BOARD_ID, SET_BOARD_INFORMATION_PASS_CODE[0], SET_BOARD_INFORMATION_PASS_CODE[1], board_id, (byte)target };
                    if (Do_Transaction(Data, 2, Log_Message, Timeout_I2C)[1] != board_id)
                        throw new Exception("Board ID was not set.");
                }
                catch (MCUResponseTimeoutException)
                {
                    // A timeout is reported with the message that matches the target board.
                    string MessageToThrow = (target == EEPROMTarget.Daughterboard) ? DAUGHTER_BOARD_TIMEOUT_EXCEPTION_MSG : MAIN_BOARD_TIMEOUT_EXCEPTION_MSG;
                    throw new Exception(MessageToThrow);
                }
            });
        }

        /// <summary>
        /// Same flow as Write_Board_ID, but for the revision. The echo in response byte 1 must
        /// equal board_revision.
        /// </summary>
        public void Write_Board_Revision(EEPROMTarget target, byte board_revision)
        {
            string Log_Message = $"Write_Board_Revision({target}, {board_revision})";
            Run_And_Log_Void(Log_Message, () => {
                try
                {
                    byte[] Data = { OP_CODE_SET_BOARD_REV, SET_BOARD_INFORMATION_PASS_CODE[0], SET_BOARD_INFORMATION_PASS_CODE[1], board_revision, (byte)target };
                    if (Do_Transaction(Data, 2, Log_Message, Timeout_I2C)[1] != board_revision)
                        throw new Exception("Board ID was not set.");
                }
                catch (MCUResponseTimeoutException)
                {
                    throw new Exception((target == EEPROMTarget.Daughterboard ? DAUGHTER_BOARD_TIMEOUT_EXCEPTION_MSG : MAIN_BOARD_TIMEOUT_EXCEPTION_MSG));
                }
            });
        }
        #endregion

        /// <summary>
        /// Sends a single-opcode query and returns response bytes 1 to 6; byte 0 is not checked.
        /// Both serial-number readers share this helper.
        /// </summary>
        private byte[] Read_Serial_Number(string message, byte op_code)
        {
            byte[] Data = { op_code };
            byte[] Response = Do_Transaction(Data, Serial_Number_Size + 1, message, excluding_presence_timeout: true);


            var Serial_Number_Bytes = new byte[Serial_Number_Size];
            Array.Copy(Response, 1, Serial_Number_Bytes, 0, Serial_Number_Size);
            return Serial_Number_Bytes;
        }

        /// <summary>
        /// Guards the GPIO and ADC commands against port numbers of Num_Digital_IO_Ports (5) or
        /// more.
        /// </summary>
        private void Validate_Port_Index(byte port_index)
        {
            if (port_index >= Num_Digital_IO_Ports)
                throw new ArgumentOutOfRangeException("Port Index (zero-indexed) must be SLT than " + (Num_Digital_IO_Ports - 1).ToString());
        }

        /// <summary>
        /// Called after I2C reads and writes and all three register-write paths, so one setting
        /// paces them all.
        /// </summary>
        private void Pause_After_I2C()
        {
            if (Delay_After_I2C > 0)
                Pause(Delay_After_I2C, "Pausing for Clock Chip bootup/init");
        }

        /// <summary>
        /// Null means no minimum version. Subclasses return a version to make
        /// Validate_Supports_Generic_SPI reject older firmware.
        /// </summary>
        public virtual Version Version_Required_For_Generic_SPI()
        {
            return null;
        }

        /// <summary>
        /// Version compares major first and then minor as integers, so 1.7 counts as below 1.61
        /// because 7 is less than 61, while the offline default of 2.2 is above it.
        /// </summary>
        public bool Supports_EEPROM_Board_ID_Refresh { get { return Firmware_Version >= new Version(1, 61); } }
        #endregion

        #region Private Methods

        /// <summary>
        /// Throws NotSupportedException only when a minimum version is defined and the stored
        /// firmware version is below it.
        /// </summary>
        protected void Validate_Supports_Generic_SPI()
        {
            Version Required_Version = Version_Required_For_Generic_SPI();
            if (Required_Version != null)
                if (Firmware_Version < Required_Version)
                    throw new NotSupportedException($"This method requires version {Required_Version} or later, but the XBee/USB is version {Firmware_Version}");
        }

        /// <summary>
        /// Read from the DUT
        /// </summary>
        /// <param name="reg_message"></param>
        /// <param name="op_code"></param>
        /// <param name="reg_address"></param>
        /// <param name="number_bytes"></param>
        /// <returns></returns>
        private byte[] Read_Paged_Registers(string reg_message, byte op_code, ushort reg_address, byte number_bytes)
        {
            // Shared by both paged register reads: the packet is opcode, page, register, then
            // count minus one, and the response is checked like I2C_Read.
            string Log_Message = Fast_Mode > 0 ? "" : $"{reg_message}({reg_address}, {number_bytes})";
            return Run_And_Log_And_Return<byte[]>(Log_Message, () => {
                PagedAddress16 pa = new PagedAddress16(reg_address, 256);
                byte[] Data = { (byte)op_code, pa.Page, pa.Reg, (byte)(number_bytes - 1) };

                // Paged reads use Timeout_I2C, unlike the register writes, which use
                // Timeout_Register_Commands.
                byte[] Response = Do_Transaction(Data, number_bytes + 2, Log_Message, Timeout_I2C);
                // Offline, the count check is skipped and the bytes returned by Do_Transaction are
                // copied as they are.
                if (Is_Online)
                    if (Response[1] != number_bytes - 1)
                        throw new NACKException($"Error occurs due to NACK when reading bytes: {Log_Message}");

                byte[] ReturnData = new byte[number_bytes];
                Array.Copy(Response, 2, ReturnData, 0, number_bytes);
                Pause_After_I2C();
                return ReturnData;
            });
        }


        #endregion
    }
}
