/*
 * Sends I2C frames to a digital potentiometer through the board MCU, using a device address
 * supplied by the caller. Each of the three methods builds the same control byte from the port and
 * the two enable flags. Each then sends a frame whose first byte is an opcode: 1 for an
 * instruction, 2 for a write that also carries the data byte, and 0 for a read. The read returns
 * the second byte of the reply. When Fast_Mode is positive the log message is left empty.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.USBXp;
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
	[Serializable]
	public class Si533xCEVBMCU : CommonLegacyMCU1
	{
		public Si533xCEVBMCU(USBXpressDevice usb)
			: base(usb)
		{
		}

		public Si533xCEVBMCU(bool offline)
			: base(offline)
		{
		}

		public void Digipot_Write_Instruction(byte i2c_address, Si533xCEVB.DigipotPort port, ref bool[] enabled)
		{
			string message = (Fast_Mode > 0) ? "" : A.HYL.GZ(A.KSA.ZZ(7877), new object[0]);
			// The control byte puts enabled[0] in bit 2, enabled[1] in bit 1 and the port in bits
			// 5 and up. For example, port value 1 with both flags set gives 0x20|4|2 = 0x26. A
			// non-null array shorter than two elements throws here.
			byte b = 0;
			if (enabled != null)
			{
				if (enabled[0])
				{
					b = (byte)(b | 4);
				}
				if (enabled[1])
				{
					b = (byte)(b | 2);
				}
			}
			b = (byte)(b | ((byte)port << 5));
			Run_And_Log_Void(message, delegate
			{
				byte[] data = new byte[2]
				{
					1,
					b
				};
				Communicate_With_Slave_Device(i2c_address, data, 2u, 0);
			});
		}

		public void Digitpot_Write(byte i2c_address, Si533xCEVB.DigipotPort port, byte port_data, ref bool[] enabled)
		{
			string message = (Fast_Mode > 0) ? "" : A.HYL.GZ(A.KSA.ZZ(7932), new object[0]);
			byte b = 0;
			if (enabled != null)
			{
				if (enabled[0])
				{
					b = (byte)(b | 4);
				}
				if (enabled[1])
				{
					b = (byte)(b | 2);
				}
			}
			b = (byte)(b | ((byte)port << 5));
			Run_And_Log_Void(message, delegate
			{
				byte[] data = new byte[3]
				{
					2,
					b,
					port_data
				};
				Communicate_With_Slave_Device(i2c_address, data, 2u, 0);
			});
		}

		public byte Digitpot_Read(byte i2c_address, Si533xCEVB.DigipotPort port, ref bool[] enabled)
		{
			string message = (Fast_Mode > 0) ? "" : A.HYL.GZ(A.KSA.ZZ(7965), new object[0]);
			byte b = 0;
			if (enabled != null)
			{
				if (enabled[0])
				{
					b = (byte)(b | 4);
				}
				if (enabled[1])
				{
					b = (byte)(b | 2);
				}
			}
			b = (byte)(b | ((byte)port << 5));
			// The read frame uses opcode 0 and the same control byte as the instruction frame.
			return Run_And_Log_And_Return(message, delegate
			{
				byte[] data = new byte[2]
				{
					0,
					b
				};
				// Only index 1 of the reply is returned, so the reply must hold at least two
				// bytes.
				return Communicate_With_Slave_Device(i2c_address, data, 2u, 0)[1];
			});
		}
	}
}
