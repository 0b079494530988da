using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    /// <summary>
    /// Utilities for communicating with the common MCU
    /// </summary>
    public partial class CommonLegacyMCU1 : CommonMCU1
    {
        /// <summary>
        /// Holds the last slave address handed to this object; nothing shown here writes it, so it
        /// keeps its default of zero.
        /// </summary>
        byte m_current_address;
        public byte Current_Address
        {
            get
            {
                return m_current_address;
            }
            private set
            {
                m_current_address = value;
            }
        }

        /// <summary>
        /// Shared by every instance because it is static; nothing in this class reads it.
        /// </summary>
        public static int COMMUNICATION_MODE = 0;

        /// <summary>
        /// The legacy firmware reports success as zero, so this overrides the base value while the
        /// fail and zero-count codes stay as the base defines them.
        /// </summary>
        protected override byte STATUS_CODE_SUCCESS { get { return (byte)0x00; } }
        protected override byte STATUS_CODE_FAIL { get { return base.STATUS_CODE_FAIL; } }
        protected override byte STATUS_CODE_ZERO_DATA_COUNT { get { return base.STATUS_CODE_ZERO_DATA_COUNT; } }

        /// <summary>
        /// Create a Common1MCU object using USBXpress to connect to an MCU with the specified serial number.
        /// </summary>
        public static CommonLegacyMCU1 Create(string serial_number)
        {
            // Find the MCU
            USBXpressDevice.Discover(null);

            // Discover runs first so that Devices lists what is plugged in now; the first device
            // whose serial string matches exactly is used and any others with the same serial are
            // ignored.
            USBXpressDevice usb = USBXpressDevice.Devices.FirstOrDefault(d => d.Strings[USBXpress.DeviceStringID.Serial] == serial_number);

            // FirstOrDefault gives null when nothing matches, so a missing board fails here with a
            // clear message rather than later on a null connection.
            if (usb == null)
                throw new Exception("Could not find USBXpress device with serial number " + serial_number + ". Ensure device is connected before starting program.");

            return new CommonLegacyMCU1(usb);
        }

        /// <summary>
        /// Creates a Common1MCU instance using an existing USBXpress connection.
        /// </summary>
        public CommonLegacyMCU1(USBXpressDevice usb) : base(usb) { }

        /// <summary>
        /// Creates a Common1MCU instance in "offline" mode, using no hardware.
        /// Used mainly for automated testing.
        /// </summary>
        /// <param name="offline"></param>
        public CommonLegacyMCU1(bool offline) : base(offline) { }

        /// <summary>
        /// Communicates with a slave device via I2C or SMBus
        /// </summary>
        /// <param name="slave_address">Slave device address to communicate with (7-bit)</param>
        /// <param name="slave_data_packet">Slave data packet, values specified by slave</param>
        /// <param name="number_of_bytes_to_receive">Number of bytes to receive from slave</param>
        /// <param name="timeout_ms">Time in milliseconds to wait for slave to ACK address</param>
        public byte[] Communicate_With_Slave_Device(byte slave_address, byte[] slave_data_packet, uint number_of_bytes_to_receive, int timeout_ms = -1)
        {
            // Fast_Mode above zero skips building the log text, which saves the hex formatting on
            // every transfer.
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Write_Then_Read({Format_Address(slave_address)}, {USBXpressDevice.BytesToHex(slave_data_packet)}, {number_of_bytes_to_receive}, {timeout_ms})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                // With a null packet the header goes out alone, 4 bytes with a data length of
                // zero, which makes the transfer a plain read.
                byte data_packet_length = 0;
                byte[] write_packet = new byte[4];
                if (slave_data_packet != null)
                {
                    // The firmware accepts at most 28 payload bytes; with the 4-byte header that
                    // makes 32 bytes, e.g. a 28-byte packet goes out as 32 bytes.
                    if (slave_data_packet.Length > 0x1C)
                        throw new ArgumentOutOfRangeException($"Data packet cannot be larger than 28 bytes. This packet is {4 + slave_data_packet.Length} bytes.");
                    data_packet_length = (byte)slave_data_packet.Length;
                    // The payload starts at offset 4 so that the header written below can fill
                    // bytes 0 to 3 after the copy.
                    write_packet = new byte[4 + data_packet_length];
                    slave_data_packet.CopyTo(write_packet, 4);
                }
                write_packet[0] = (byte)Commands.Transfer;
                write_packet[1] = slave_address;
                write_packet[2] = data_packet_length;
                // The receive count travels in one byte, and the same value tells Do_Transaction
                // how many response bytes to expect.
                write_packet[3] = (byte)number_of_bytes_to_receive;
                return Do_Transaction(write_packet, (byte)number_of_bytes_to_receive, "Communicate_With_Slave_Device", timeout_ms);
            });
        }

        /// <summary>
        /// Enable output CMOS 
        /// </summary>
        /// <param name="port0_mask">PORT 0 mask</param>
        /// <param name="port1_mask">PORT 1 mask</param>
        /// <param name="port2_mask">PORT 2 mask</param>
        /// <param name="port3_mask">PORT 3 mask</param>
        /// <param name="port4_mask">PORT 4 mask</param>
        public byte[] Set_Digital_Bits(byte port0_mask, byte port1_mask, byte port2_mask, byte port3_mask, byte port4_mask)
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Set_Digital_Bits({USBXpressDevice.BytesToHex(new byte[]{port0_mask})}, {USBXpressDevice.BytesToHex(new byte[] { port1_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port2_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port3_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port4_mask })})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                // All five port masks are sent in one frame, so a zero mask leaves that port's
                // bits alone; the reply is expected to be 6 bytes.
                byte[] send_buffer = new byte[6] { (byte)Commands.SET_DIGITAL_BITS, port0_mask, port1_mask, port2_mask, port3_mask, port4_mask };
                return Do_Transaction(send_buffer, 6, "Set_Digital_Bits", 100);
            });
        }

        /// <summary>
        /// Disable output CMOS 
        /// </summary>
        /// <param name="port0_mask">PORT 0 mask</param>
        /// <param name="port1_mask">PORT 1 mask</param>
        /// <param name="port2_mask">PORT 2 mask</param>
        /// <param name="port3_mask">PORT 3 mask</param>
        /// <param name="port4_mask">PORT 4 mask</param>
        public byte[] Clear_Digital_Bits(byte port0_mask, byte port1_mask, byte port2_mask, byte port3_mask, byte port4_mask)
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Clear_Digital_Bits({USBXpressDevice.BytesToHex(new byte[] { port0_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port1_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port2_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port3_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port4_mask })})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                // Same frame as Set_Digital_Bits, but with the clear command; bits set in a mask
                // are cleared on that port.
                byte[] send_buffer = new byte[6] { (byte)Commands.CLEAR_DIGITAL_BITS, port0_mask, port1_mask, port2_mask, port3_mask, port4_mask };
                return Do_Transaction(send_buffer, 6, "Clear_Digital_Bits", 100);
            });
        }

        /// <summary>
        /// Toggle output CMOS 
        /// </summary>
        /// <param name="port0_mask">PORT 0 mask</param>
        /// <param name="port1_mask">PORT 1 mask</param>
        /// <param name="port2_mask">PORT 2 mask</param>
        /// <param name="port3_mask">PORT 3 mask</param>
        /// <param name="port4_mask">PORT 4 mask</param>
        public byte[] Toggle_Digital_Bits(byte port0_mask, byte port1_mask, byte port2_mask, byte port3_mask, byte port4_mask)
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Toggle_Digital_Bits({USBXpressDevice.BytesToHex(new byte[] { port0_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port1_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port2_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port3_mask })}, {USBXpressDevice.BytesToHex(new byte[] { port4_mask })})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                // Same frame as Set_Digital_Bits, but with the toggle command; bits set in a mask
                // are inverted on that port.
                byte[] send_buffer = new byte[6] { (byte)Commands.TOGGLE_DIGITAL_BITS, port0_mask, port1_mask, port2_mask, port3_mask, port4_mask };
                return Do_Transaction(send_buffer, 6, "Toggle_Digital_Bits", 100);
            });
        }

        /// <summary>
        /// Write the real imdeiate register of a specific port
        /// </summary>
        /// <param name="port_number">PORT Number, using the below convention</param>
        /// <param name="port_data">Output data for PORT</param>
        public byte[] Write_Digital_IO_Port(PortNumberType port_number, byte port_data)
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Write_Digital_IO_Port({port_number.ToString()}, {USBXpressDevice.BytesToHex(new byte[] { port_data })})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                // The port number is sent as its enum value 0 to 4, followed by the byte that is
                // written whole to that port.
                byte[] send_buffer = new byte[3] { (byte)Commands.SET_PORT, (byte)port_number, port_data };

                // Send the request and check the response
                byte[] rtn = Do_Transaction(send_buffer, 2, "Write_Digital_IO_Port", 100);
                // The firmware echoes the port value in byte 1 of its 2-byte reply, and any
                // difference from what was sent is treated as a failed write.
                if (rtn[1] != port_data)
                    throw new Exception("Write_Digital_IO_Port: Mismatch in commanded data and response. Commanded: 0x" + port_data.ToString("X2") + " Response: 0x" + rtn[1].ToString("X2") + ".");

                return rtn;
            });
        }

        /// <summary>
        /// Read the real imdeiate register of a specific port
        /// </summary>
        /// <param name="port_number">PORT Number, using the below convention</param>
        public byte[] Query_Digital_IO_Port(PortNumberType port_number)
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Query_Digital_IO_Port({port_number.ToString()})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                // The trailing zero pads the request to the 3-byte length the SET_PORT frame also
                // uses; byte 1 of the reply holds the port value.
                byte[] send_buffer = new byte[3] { (byte)Commands.GET_PORT, (byte)port_number, 0 };
                return Do_Transaction(send_buffer, 2, "Query_Digital_IO_Port", 100);
            });
        }

        /// <summary>
        /// Selects an analog pin and the amplifier gain setting.
        /// </summary>
        /// <param name="positive_mux">Single-qualified. Possible values 0 - 31.</param>
        /// <param name="negative_mux">Differential-qualified. Possible values 0 - 31.</param>
        public byte[] Set_Analog_MUX(byte positive_mux, byte negative_mux)
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Set_Analog_MUX({USBXpressDevice.BytesToHex(new byte[] { positive_mux })}, {USBXpressDevice.BytesToHex(new byte[] { negative_mux })})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                byte[] send_buffer = new byte[3] { (byte)Commands.SET_ANALOG_MUX, positive_mux, negative_mux };
                // Only a 1-byte reply is expected, which carries no data beyond the status.
                return Do_Transaction(send_buffer, 1, "Set_Analog_MUX", 100);
            });
        }

        /// <summary>
        /// Initiates an ADC conversion and returns result as a raw value
        /// </summary>
        /// <returns>2 bytes of voltage data. Needs to be converted to real value.</returns>
        public byte[] Query_Analog_Voltage()
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Query_Analog_Voltage()";

            return Run_And_Log_And_Return(log_str, () =>
            {
                byte[] send_buffer = new byte[1] { (byte)Commands.GET_ANALOG_VOLTAGE };
                // A 3-byte reply: the status byte followed by the 2 raw ADC bytes, which the
                // caller still has to scale to a voltage.
                return Do_Transaction(send_buffer, 3, "Query_Analog_Voltage", 100);
            });
        }

        /// <summary>
        /// Transfers data between the UI and the MCU as master or slave
        /// </summary>
        /// <param name="command">Command to be sent to communicate with hardware layer</param>
        /// <param name="data">Data to be sent to communicate with hardware layer</param>
        /// <param name="timeout_ms">Time in ms to wait for other side to initiate transaction</param>
        public byte[] Communicate_With_DUT(byte command, byte data, int timeout_ms = -1)
        {
            // Passing null sends only the 4-byte header, with no extra payload.
            return Communicate_With_DUT(command, data, null, timeout_ms);
        }

        /// <summary>
        /// Transfers data between the UI and the MCU as master or slave.
        /// </summary>
        /// <param name="command">Command to be sent to communicate with hardware layer</param>
        /// <param name="data">Data to be sent to communicate with hardware layer</param>
        /// <param name="optional_packet">Optional packet of data to be sent to communicate with hardware</param>
        /// <param name="timeout_ms">Time in ms to wait for other side to initiate transaction</param>        
        public byte[] Communicate_With_DUT(byte command, byte data, byte[] optional_packet, int timeout_ms)
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Communicate_With_DUT({USBXpressDevice.BytesToHex(new byte[] { command })}, {USBXpressDevice.BytesToHex(new byte[] { data })}, {USBXpressDevice.BytesToHex(optional_packet)}, {timeout_ms})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                byte[] write_packet;
                if (optional_packet == null)
                {
                    write_packet = new byte[4];
                }
                else
                {
                    // The same 28-byte payload limit as the slave transfer applies, keeping the
                    // whole frame within 32 bytes.
                    if (optional_packet.Length > 0x1C)
                        throw new ArgumentOutOfRangeException($"Data packed cannot be larger than 28 bytes. This packet is {4 + optional_packet.Length} bytes.");
                    write_packet = new byte[4 + optional_packet.Length];
                    optional_packet.CopyTo(write_packet, 4);
                }
                write_packet[0] = (byte)Commands.Communicate;
                // Byte 1 selects DUT mode, so the firmware relays the command rather than using it
                // itself.
                write_packet[1] = (byte)Communication_Modes.DUT;
                write_packet[2] = command;
                // In this form byte 3 carries the single data value, not a length, even when an
                // optional packet follows.
                write_packet[3] = data;
                try
                {
                    // A 2-byte reply is expected, unlike the 1-byte reply of the byte-array form
                    // below.
                    return Do_Transaction(write_packet, 2, "Communicate_With_DUT", timeout_ms);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            );
        }

        /// <summary>
        /// Transfers data between the UI and the MCU as master or slave.
        /// </summary>
        /// <param name="command">Command to be sent to communicate with hardware layer</param>
        /// <param name="data">Data packet to be sent to communicate with hardware layer</param>
        /// <param name="timeout_ms">Time in ms to wait for other side to initiate transaction</param>        
        public byte[] Communicate_With_DUT(byte command, byte[] data, int timeout_ms)
        {
            string log_str = (Fast_Mode > 0) ? "" : $"Device.Communicate_With_DUT({USBXpressDevice.BytesToHex(new byte[] { command })}, {USBXpressDevice.BytesToHex(data)}, {timeout_ms})";

            return Run_And_Log_And_Return(log_str, () =>
            {
                // A null data array throws here, because this form has no header-only path.
                byte[] write_packet = new byte[4 + data.Length];
                data.CopyTo(write_packet, 4);
                write_packet[0] = (byte)Commands.Communicate;
                write_packet[1] = (byte)Communication_Modes.DUT;
                write_packet[2] = command;
                // In this form byte 3 carries the payload length, so the receiver can tell how
                // many bytes follow the header.
                write_packet[3] = (byte)data.Length;
                try
                {
                    // Only the status byte is expected back.
                    return Do_Transaction(write_packet, 1, "Communicate_With_DUT", timeout_ms);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            );
        }

        /// <summary>
        /// Gets the firmware version from the MCU
        /// </summary>
        public Version Read_Firmware_Version()
        {
            // Create a buffer to SEND the requested register contents 
            byte[] buf = new byte[1] { (byte)Commands.Version };

            // Send the request and check the response
            byte[] rtn = Do_Transaction(buf, 3, "Read_Firmware_Version");
            // Byte 0 of the reply is the status, and bytes 1 and 2 hold the major and minor
            // version numbers, e.g. a reply of 00 02 05 gives version 2.5.
            int major = USBXpressDevice.BytesToInt(new byte[] { rtn[1] });
            int minor = USBXpressDevice.BytesToInt(new byte[] { rtn[2] });
            return new Version(major, minor);
        }

        /// <summary>
        /// Formats an address string for log messages.
        /// </summary>
        protected virtual string Format_Address(uint address)
        {
            // Two hex digits are printed per address byte, so with 2 bytes an address of 0x50 is
            // logged as 0x0050.
            int num_digits = Address_Byte_Count * 2;
            return string.Format("0x{0:X" + num_digits.ToString() + "}", address);
        }

        int Address_Byte_Count { get { return 2; } }

        /// <summary>
        /// The values match the port indexes that the firmware expects in byte 1 of the SET_PORT
        /// and GET_PORT frames.
        /// </summary>
        public enum PortNumberType
        {
            Port0 = 0, Port1 = 1, Port2 = 2, Port3 = 3, Port4 = 4
        }
    }
}
