/*
 * Drives a DUT register interface over the MCU's SPI port: each operation is one SPI transfer that
 * starts with an opcode byte, followed by address, length or data bytes. Read and Write first
 * select the address, choosing the 16- or 24-bit form, then move data with single-byte or
 * incrementing burst opcodes, splitting long data into bursts. Replies come back from the same
 * transfer: HandShake pads the write with one byte per expected reply byte and keeps the tail of
 * what comes back. Every size limit is derived from the MCU's maximum SPI transfer, minus the
 * opcode and command bytes each frame carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	public class MCUDeviceSPIDriver : MCUDeviceDriverBase, IMCURegisterProgrammer
	{
		/// <summary>
		/// SPI is set to slave mode, leading phase and active-high polarity, and the speed is set
		/// to 500000, before any transfer can run.
		/// </summary>
		public MCUDeviceSPIDriver(CommonMCU1 mcu)
			: base(mcu)
		{
			mcu.Enable_DUT_SPI_Any_Mode(new CommonMCU1.EnableSPIConfig
			{
				Mode = SPIMode.Slave,
				Phase = SPIPhase.Leading,
				Polarity = SPIPolarity.ActiveHigh
			});
			mcu.Set_SPI_Speed(500000U);
		}

		#region SPI-specific

		/// <summary>
		/// One byte of each transfer is used by the opcode. For example, a 64-byte MCU limit leaves
		/// 63 data bytes per burst.
		/// </summary>
		public int Max_Burst_Bytes
		{
			get { return MCU.Max_Num_Bytes_SPI_Transfer - 1; }
		}

		#endregion

		#region Register Access
		public void SETOFFSET(byte addr_low)
		{
			this.Run_And_Log_Void(
				Fast_Mode > 0 ? "" : string.Format("Set offset low to {0}", addr_low),
				delegate
				{
					MCU.SPI_Transfer(0x00, addr_low);
				}
			);
		}

		public void SETADDR(byte addr_low, byte addr_mid)
		{
			this.Run_And_Log_Void(
				Fast_Mode > 0 ? "" : string.Format("Set address {0},{1}", addr_low, addr_mid),
				delegate
				{
					byte[] reply = MCU.SPI_Transfer(0x10, addr_low, addr_mid);
				}
			);
		}

		/// <summary>
		/// Sends opcode 0x10 followed by data[1] and then data[0] of the converted address.
		/// </summary>
		public void SETADDR(UInt16 addr16)
		{
			string debug = Fast_Mode > 0 ? "" : string.Format("Set address {0}", addr16);
			byte[] data = addr16.To_Bytes();
			this.Run_And_Log_Void(
				debug,
				delegate
				{
					byte[] reply = MCU.SPI_Transfer(0x10, data[1], data[0]);
				}
			);
		}

		public void SETADDR24(byte addr_low, byte addr_mid, byte addr_high)
		{
			this.Run_And_Log_Void(
				Fast_Mode > 0 ? "" : string.Format("Set address {0},{1},{2}", addr_low, addr_mid, addr_high),
				delegate
				{
					MCU.SPI_Transfer(0x20, addr_low, addr_mid, addr_high);
				}
			);
		}

		/// <summary>
		/// Values above 0x00FFFFFF are rejected before anything is sent. Sends opcode 0x20 followed
		/// by data[2], data[1] and data[0].
		/// </summary>
		public void SETADDR24(UInt32 addr24)
		{
			if (addr24 > 0x00FFFFFF)
				throw new ArgumentOutOfRangeException("Address out of range.  Must fit in 24 bits.");
			string debug = Fast_Mode > 0 ? "" : string.Format("Set address {0,6:X}", addr24);
			byte[] data = addr24.To_Bytes();
			this.Run_And_Log_Void(
				debug,
				delegate
				{
					MCU.SPI_Transfer(0x20, data[2], data[1], data[0]);
				}
			);
		}

		public void SETBLEN(UInt16 length)
		{
			string debug = Fast_Mode > 0 ? "" : string.Format("Set burst length {0}", length);
			byte[] d = length.To_Bytes();
			this.Run_And_Log_Void(
				debug,
				delegate
				{
					MCU.SPI_Transfer(0x30, d[1], d[0]);
				}
			);
		}

		public void WDATA(byte data)
		{
			this.Run_And_Log_Void(
				Fast_Mode > 0 ? "" : string.Format("Write byte {0:X2}", data),
				delegate
				{
					MCU.SPI_Transfer(0x40, data);
				}
			);
		}

		/// <summary>
		/// The data is copied after opcode 0x50 into a single frame, so the data length plus one
		/// must fit within one MCU transfer.
		/// </summary>
		public void WBURST(params byte[] data)
		{
			ValidateTransferSize("Write burst", data.Length);
			string debug = Fast_Mode > 0 ? "" : "Write burst " + data.To_List_String() + "...";
			byte[] write = new byte[data.Length + 1];
			write[0] = 0x50;
			data.CopyTo(write, 1);
			this.Run_And_Log_Void(
				debug,
				delegate
				{
					MCU.SPI_Transfer(write);
				}
			);
		}

		public void WDATAU(byte data)
		{
			this.Run_And_Log_Void(
				Fast_Mode > 0 ? "" : string.Format("Write unincremented byte {0:X2}", data),
				delegate
				{
					MCU.SPI_Transfer(0x60, data);
				}
			);
		}

		public void WBURSTU(params byte[] data)
		{
			ValidateTransferSize("Write burst unincremented", data.Length);
			string debug = Fast_Mode > 0 ? "" : "Write burst unincremented " + data.To_List_String() + "...";
			byte[] write = new byte[data.Length + 1];
			write[0] = 0x70;
			data.CopyTo(write, 1);
			this.Run_And_Log_Void(
				debug,
				delegate
				{
					MCU.SPI_Transfer(write);
				}
			);
		}

		public byte RDATA()
		{
			return HandShake(
				Fast_Mode > 0 ? "" : "Read",
				new byte[] { 0x80 },
				1
			)[0];
		}

		/// <summary>
		/// The size limit is checked before the zero check, so an oversized request reports the
		/// size error.
		/// </summary>
		public byte[] RBURST(int num_bytes)
		{
			ValidateTransferSize("Read burst", num_bytes);
			if (num_bytes < 1)
				throw new ArgumentException("Read burst requires at least 1 byte.");
			return HandShake(
				Fast_Mode > 0 ? "" : string.Format("Read burst {0} bytes", num_bytes),
				new byte[] { 0x90 },
				num_bytes
			);
		}

		public byte RDATAU()
		{
			return HandShake(
				Fast_Mode > 0 ? "" : "Read unincremented",
				new byte[] { 0xA0 },
				1
			)[0];
		}

		public byte[] RBURSTU(int num_bytes)
		{
			ValidateTransferSize("Read burst unincremented", num_bytes);
			return HandShake(
				Fast_Mode > 0 ? "" : string.Format("Read burst unincremented {0}", num_bytes),
				new byte[] { 0xB0 },
				num_bytes
			);
		}

		/// <summary>
		/// The index is checked against the length of the macro table, and the table's byte at that
		/// index is sent alone as the frame.
		/// </summary>
		public void TRIG(byte macro_index)
		{
			if (macro_index >= Opcodes.Macros.Length)
				throw new ArgumentOutOfRangeException("Invalid macro index.");
			this.Run_And_Log_Void(
				Fast_Mode > 0 ? "" : string.Format("Trigger macro at index {0}", macro_index),
				delegate
				{
					MCU.SPI_Transfer(Opcodes.Macros[macro_index]);
				}
			);
		}

		/// <summary>
		/// The limit covers written and read bytes together, because HandShake sends one padding
		/// byte for each byte to be read.
		/// </summary>
		public byte[] Xfer_Any(byte[] write_data, int read_length)
		{
			if (write_data.Length + read_length > Max_Xfer_Any_Bytes)
				throw new Exception(string.Format("Transfer is too large.{0}The total of write and read bytes must not exceed {1}.", "\r\n", Max_Xfer_Any_Bytes));
			return HandShake(
				Fast_Mode > 0 ? "" : string.Format("Write {0}, Read {1}", write_data.To_List_String(), read_length),
				write_data,
				read_length
			);
		}
		#endregion
		/// <summary>
		/// Two bytes of each transfer go to the 0xC0 opcode and the command byte.
		/// </summary>
		public override int Max_API_COMMAND_Arguments_Bytes
		{
			get { return MCU.Max_Num_Bytes_SPI_Transfer - 2; }
		}

		public override int Max_API_REPLY_Bytes
		{
			get { return MCU.Max_Num_Bytes_SPI_Transfer - 1; }
		}

		public int Max_Xfer_Any_Bytes
		{
			get { return MCU.Max_Num_Bytes_SPI_Transfer; }
		}

		public static class Opcodes
		{
			public static byte SETOFFSET;
			public static byte SETADDR;
			public static byte SETADDR24;
			public static byte SETBLEN;
			public static byte WDATA;
			public static byte WBURST;
			public static byte WDATAU;
			public static byte WBURSTU;
			public static byte RDATA;
			public static byte RBURST;
			public static byte RDATAU;
			public static byte RBURSTU;
			public static byte COMMAND;
			public static byte REPLY;
			public static readonly byte[] Macros = new byte[] { 0xE0, 0xE4, 0xE8, 0xEC, 0xF0, 0xF4, 0xF8, 0xFC };
		}

		public byte[] Read(UInt32 addr, int num_bytes)
		{
			return Run_And_Log_And_Return(
				Fast_Mode > 0 ? "" : string.Format("Read from {0,6:X} {1} bytes", addr, num_bytes),
				delegate
				{
					SET_DUT_ADDR(addr);
					if (num_bytes == 1)
						return new[] { RDATA() };
					else
					{
						byte[] data = new byte[num_bytes];
						// Each chunk is read with the incrementing burst, so every chunk continues
						// where the previous one ended. For example, with a burst limit of 63, 100
						// bytes are read as 63 bytes and then 37 bytes, copied to offsets 0 and
						// 63.
						foreach (var i in 0.Chunks(num_bytes, Max_Burst_Bytes))
							RBURST(i.count).CopyTo(data, i.start);
						return data;
					}
				}
			);
		}

		public void Write(UInt32 addr, params byte[] data)
		{
			this.Run_And_Log_Void(
				Fast_Mode > 0 ? "" : string.Format("Write to {0,6:X}, Data: {1}", addr, data.To_List_String()),
				delegate
				{
					SET_DUT_ADDR(addr);
					// A single byte uses the one-byte write opcode. Longer data is split into
					// chunks no larger than Max_Burst_Bytes, and each chunk is sent as an
					// incrementing burst.
					if (data.Length == 1)
						WDATA(data[0]);
					else
						foreach (var chunk in 0.Chunks(data.Length, Max_Burst_Bytes))
						{
							byte[] chunk_data = data.Sub_Array(chunk.start, chunk.count);
							WBURST(chunk_data);
						}
				}
			);
		}

		/// <summary>
		/// Addresses above 0xFFFF use the 24-bit form. For example, 0x12345 is set with SETADDR24,
		/// while 0x1234 is set with the 16-bit SETADDR.
		/// </summary>
		private void SET_DUT_ADDR(UInt32 addr24)
		{
			if (addr24 > 0xFFFF)
				SETADDR24(addr24);
			else
				SETADDR((UInt16)addr24);
		}

		/// <summary>
		/// Opcode, command and arguments go out in one transfer. The bytes read back are not used.
		/// </summary>
		protected override void Do_COMMAND(string debug, byte command, IList<byte> arguments)
		{
			Run_And_Log_Void(debug,
				delegate
				{
					// Write Command Opcode
					byte[] write = new byte[arguments.Count + 2];
					write[0] = 0xC0;
					write[1] = command;

					// Write Arguments
					arguments.CopyTo(write, 2);

					// Send everything at once directly over SPI
					byte[] read = MCU.SPI_Transfer(write);
				});
		}

		protected override byte[] Do_REPLY(string debug, int num_bytes)
		{
			return HandShake(debug, new byte[] { 0xD0 }, num_bytes);
		}

		/// <summary>
		/// The written frame is the header followed by zero bytes, one for each expected reply
		/// byte. A reply of a different length throws. For example, header {0x90} with reply_count
		/// 4 writes 5 bytes and returns reply bytes 1 through 4.
		/// </summary>
		private byte[] HandShake(string DEBUG, byte[] header, int reply_count)
		{
			byte[] write_message = new byte[header.Length + reply_count];
			header.CopyTo(write_message, 0);
			return Run_And_Log_And_Return(DEBUG,
				delegate
				{
					byte[] ret = MCU.SPI_Transfer(write_message);
					int expected = header.Length + reply_count;
					if (ret.Length != expected)
						throw new Exception(DEBUG + ".  Reply size mismatch.");
					return ret.Sub_Range(ret.Length - reply_count, ret.Length - 1).ToArray();
				}
			);
		}

		/// <summary>
		/// Only the upper bound is checked here. Callers that need a minimum check it themselves.
		/// </summary>
		private void ValidateTransferSize(string debug, int count)
		{
			if (count > Max_Burst_Bytes)
				throw new Exception(string.Format("{0}: transfer of {1} bytes is too large for the MCU maximum SPI transfer of {2} bytes.", debug, count, Max_Burst_Bytes));
		}
	}
}
