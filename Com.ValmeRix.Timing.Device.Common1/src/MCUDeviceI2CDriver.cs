/*
 * Talks to a device at I2C_Addr on I2C_Bus through a CommonMCU1, offering 16-bit register access
 * and the firmware API transport for MCUDeviceDriverBase. Register writes send the two address
 * bytes from VXK.VZ followed by the data. Register reads first write those address bytes and then
 * issue a separate read. Write and Read split ranges that start at or below 0xFFFF into pieces
 * sized by the MCU limits. Higher starting addresses go one byte at a time through WRITE24 and
 * READ24, which throw NotSupportedException. I2C_Addr and I2C_Bus are read on every transfer, so
 * changing them redirects all later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	public class MCUDeviceI2CDriver : MCUDeviceDriverBase, IMCURegisterProgrammer
	{
		public byte I2C_Addr;

		public I2CBus I2C_Bus = I2CBus.MAIN;

		public int Max_Write_Bytes
		{
			get
			{
				// Two bytes of every I2C write carry the register address, so an MCU write limit
				// of 32 leaves 30 data bytes.
				return this.MCU.Max_Num_Bytes_I2C_Write - 2;
			}
		}

		public int Max_Read_Bytes
		{
			get
			{
				return this.MCU.Max_Num_Bytes_I2C_Read;
			}
		}

		public override int Max_API_COMMAND_Arguments_Bytes
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public override int Max_API_REPLY_Bytes
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public MCUDeviceI2CDriver(CommonMCU1 mcu)
			: base(mcu)
		{
		}

		public void WRITE16(ushort addr16, params byte[] data)
		{
			// Empty data and data over Max_Write_Bytes are rejected before anything reaches the
			// bus.
			if (data.Count<byte>() == 0 || data.Count<byte>() > this.Max_Write_Bytes)
			{
				throw new ArgumentException(string.Format(GRZ.ZZ(79161), GRZ.ZZ(79238), data, this.Max_Write_Bytes));
			}
			string debug = (this.Fast_Mode <= 0) ? string.Format(GRZ.ZZ(79253), addr16, VXK.KZ(data)) : "";
			byte[] array = VXK.VZ(addr16);
			// Layout: the address bytes go at indexes 0 and 1 and the data starts at index 2, so 3
			// data bytes become a 5-byte write.
			byte[] oData = new byte[data.Length + 2];
			oData[0] = array[0];
			oData[1] = array[1];
			data.CopyTo(oData, 2);
			this.Run_And_Log_Void(debug, delegate
			{
				this.MCU.I2C_Write(this.I2C_Bus, this.I2C_Addr, oData);
			});
		}

		public byte[] READ16(ushort addr16, int num_bytes)
		{
			if (num_bytes == 0 || num_bytes > this.Max_Read_Bytes)
			{
				// Zero and counts above Max_Read_Bytes are rejected, and the count is later cast
				// to byte for I2C_Read.
				throw new ArgumentException(string.Format(GRZ.ZZ(78491), GRZ.ZZ(79302), GRZ.ZZ(78555), this.Max_Read_Bytes));
			}
			string debug = (this.Fast_Mode <= 0) ? string.Format(GRZ.ZZ(79315), addr16, num_bytes) : "";
			return this.Run_And_Log_And_Return<byte[]>(debug, delegate
			{
				byte[] array = VXK.VZ(addr16);
				// The address is set by its own write transaction, and the data comes back in a
				// second, separate read.
				this.MCU.I2C_Write(this.I2C_Bus, this.I2C_Addr, new byte[]
				{
				    array[0],
                    array[1]
				});
				return this.MCU.I2C_Read(this.I2C_Bus, this.I2C_Addr, (byte)num_bytes);
			});
		}

		public void WRITE24(uint addr24, byte data)
		{
			throw new NotSupportedException();
		}

		public byte READ24(uint addr24)
		{
			throw new NotSupportedException();
		}

		public void Write(uint start_addr, params byte[] data)
		{
			if (this.Fast_Mode <= 0)
			{
				string.Format(GRZ.ZZ(79362), start_addr, VXK.KZ(data));
			}
			this.Run_And_Log_Void("", delegate
			{
				// In the 16-bit path, each piece's WZ is added to start_addr to give its address,
				// and UFL.RZ takes data, WZ and AZ to give the bytes for that piece.
				if (start_addr <= (uint)ushort.MaxValue)
				{
					using (System.Collections.Generic.IEnumerator<VPK> enumerator = IBL.YK(0, data.Length, this.Max_Write_Bytes).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							VPK current = enumerator.Current;
							byte[] data2 = UFL.RZ(data, current.WZ, current.AZ);
							ushort addr16 = (ushort)(start_addr + (long)current.WZ);
							this.WRITE16(addr16, data2);
						}
						return;
					}
				}
				// Above 0xFFFF each byte goes to WRITE24 separately, so non-empty data throws
				// NotSupportedException on the first byte.
				for (uint num = 0u; num < (uint)data.Length; num += 1u)
				{
					uint addr2 = start_addr + num;
					this.WRITE24(addr2, data[(int)num]);
				}
			});
		}

		public byte[] Read(uint start_addr, int num_bytes)
		{
			string debug = (this.Fast_Mode <= 0) ? string.Format(GRZ.ZZ(79407), start_addr, num_bytes) : "";
			return this.Run_And_Log_And_Return<byte[]>(debug, delegate
			{
				if (start_addr <= 65535u)
				{
					byte[] array = new byte[num_bytes];
					using (System.Collections.Generic.IEnumerator<VPK> enumerator = IBL.YK(0, num_bytes, this.Max_Read_Bytes).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							VPK current = enumerator.Current;
							ushort addr16 = (ushort)(start_addr + (long)current.WZ);
							// Each piece reads AZ bytes at start_addr plus WZ and copies them into
							// the result starting at index WZ.
							this.READ16(addr16, current.AZ).CopyTo(array, current.WZ);
						}
						return array;
					}
				}
				byte[] array2 = new byte[num_bytes];
				for (uint num = 0u; num < (uint)array2.Length; num += 1u)
				{
					uint addr2 = start_addr + num;
					array2[(int)num] = this.READ24(addr2);
				}
				return array2;
			});
		}

		protected override void Do_COMMAND(string debug, byte command, IList<byte> arguments)
		{
			this.Run_And_Log_Void(debug, delegate
			{
				// Frame: 0xF0, 0x0F, then the command, then the arguments. Command 0x05 with
				// arguments {1, 2} sends F0 0F 05 01 02.
				byte[] array = new byte[arguments.Count + 3];
				array[0] = 0xF0;
				array[1] = 0x0F;
				array[2] = command;
				arguments.CopyTo(array, 3);
				this.MCU.I2C_Write(this.I2C_Bus, this.I2C_Addr, array);
			});
		}

		protected override byte[] Do_REPLY(string debug, int num_bytes)
		{
			return this.Run_And_Log_And_Return<byte[]>(debug, () =>
			{
				// API replies are read directly, with no address write first, unlike READ16.
				return this.MCU.I2C_Read(this.I2C_Bus, this.I2C_Addr, (byte)num_bytes);
			});
		}

		public static class Constants
		{
			public static byte SET_ADDR_HIGH_BYTE0;

			public static byte SET_ADDR_HIGH_BYTE1;

			public static byte API0;

			public static byte API1;
		}
	}
}
