/*
 * Static helpers that drive board hardware through a CommonLegacyMCU1: I2C transfers to digital
 * potentiometers and other slave devices, setting, clearing and reading port bits, reading an
 * analog voltage and switching pin drive strength. Each I2C helper builds a short byte array with
 * the command byte first and hands it to Communicate_With_Slave_Device along with the slave
 * address; the read helpers return byte 1 of the reply. Drive-strength calls go through
 * Do_Transaction on the MCU cast to Com.ValmeRix.Timing.Device.IO.MCU. Communication exceptions
 * are rethrown to the caller.
 */
using System;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
	public class MCUOperations
	{
		private static byte PORT0PIN2;
		private static byte PORT0PIN5;
		private static byte PORT2PIN4;
		private static byte PORT3PIN3;
		private static byte PORT4PIN4;
		private static byte PORT4PIN5;

		/// <summary>
		/// Declaration order gives Port1 to Port4 the values 0 to 3, which the helpers below write
		/// into the port byte.
		/// </summary>
		public enum DigipotPort
		{
			Port1,
			Port2,
			Port3,
			Port4
		}

		/// <summary>
		/// The port byte is just the enum value, so Port3 sends [0x02, 0x02, portData].
		/// DigipotWrite encodes the port differently.
		/// </summary>
		public static void Digipot5254Write(CommonLegacyMCU1 mcu, string sn, byte I2CAddress, DigipotPort port, byte portData)
		{
			byte portInfo = 0x00;
			portInfo = (byte)(portInfo + (byte)port);
			byte[] sendData = new byte[] { 0x02, portInfo, portData };
			try
			{
				mcu.Communicate_With_Slave_Device(I2CAddress, sendData, 2, 0);
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Sends the two bytes [0x01, port] and discards the reply.
		/// </summary>
		public static void Digipot5254WriteInstruction(CommonLegacyMCU1 mcu, string sn, byte I2CAddress, DigipotPort port)
		{
			byte portInfo = 0x00;
			portInfo = (byte)(portInfo + (byte)port);
			byte[] sendData = new byte[] { 0x01, portInfo };
			try
			{
				byte[] readData = mcu.Communicate_With_Slave_Device(I2CAddress, sendData, 2, 0);
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Sends [0x00, port] and returns the second byte of the reply.
		/// </summary>
		public static byte Digipot5254Read(CommonLegacyMCU1 mcu, string sn, byte I2CAddress, DigipotPort port)
		{
			byte portInfo = 0x00;
			portInfo = (byte)(portInfo + (byte)port);
			byte[] sendData = new byte[] { 0x00, portInfo };
			try
			{
				byte[] readData = mcu.Communicate_With_Slave_Device(I2CAddress, sendData, 2, 0);
				return readData[1];
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Packs the port into bits 5 and 6 and the two enable flags into bits 2 and 1. For Port3
		/// (value 2) with oEnabled {true, false}, the port byte is 0x40 | 0x04 = 0x44. A null
		/// oEnabled leaves bits 1 and 2 clear; a non-null array must hold at least two entries.
		/// </summary>
		public static void DigipotWrite(CommonLegacyMCU1 mcu, string sn, byte I2CAddress, DigipotPort port, byte portData, ref bool[] oEnabled)
		{
			byte portInfo = 0x00;

			if (oEnabled != null)
			{
				if (oEnabled[0]) portInfo |= 0x04;
				if (oEnabled[1]) portInfo |= 0x02;
			}

			portInfo = (byte)(portInfo | ((byte)port << 5));
			byte[] sendData = new byte[] { 0x02, portInfo, portData };
			try
			{
				mcu.Communicate_With_Slave_Device(I2CAddress, sendData, 2, 0);
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Uses the same port-byte layout as DigipotWrite, with leading byte 0x01 and no data byte.
		/// </summary>
		public static void DigipotWriteInstruction(CommonLegacyMCU1 mcu, string sn, byte I2CAddress, DigipotPort port, ref bool[] oEnabled)
		{
			byte portInfo = 0x00;

			if (oEnabled != null)
			{
				if (oEnabled[0]) portInfo |= 0x04;
				if (oEnabled[1]) portInfo |= 0x02;
			}

			portInfo = (byte)(portInfo | ((byte)port << 5));
			byte[] sendData = new byte[] { 0x01, portInfo };
			try
			{
				byte[] readData = mcu.Communicate_With_Slave_Device(I2CAddress, sendData, 2, 0);
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Uses the same port-byte layout as DigipotWrite, sends [0x00, port] and returns byte 1 of
		/// the reply.
		/// </summary>
		public static byte DigipotRead(CommonLegacyMCU1 mcu, string sn, byte I2CAddress, DigipotPort port, ref bool[] oEnabled)
		{
			byte portInfo = 0x00;

			if (oEnabled != null)
			{
				if (oEnabled[0]) portInfo |= 0x04;
				if (oEnabled[1]) portInfo |= 0x02;
			}

			portInfo = (byte)(portInfo | ((byte)port << 5));

			byte[] sendData = new byte[] { 0x00, portInfo };
			try
			{
				byte[] readData = mcu.Communicate_With_Slave_Device(I2CAddress, sendData, 2, 0);
				return readData[1];
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Byte 1 of the port query holds the port state, and masking it with 2^mcuPin then
		/// shifting back yields 0 or 1. With mcuPin 3 and a state of 0x0C, the result is (0x0C
		/// &amp; 0x08) &gt;&gt; 3 = 1. mcuPin must be 0 to 7 for the mask to fit in a byte.
		/// </summary>
		public static byte ReadPinOnPort(CommonLegacyMCU1 mcu, string sn, byte mcuPort, byte mcuPin)
		{
			byte selectMask = (byte)Math.Pow(2, mcuPin);
			try
			{
				byte[] readData = mcu.Query_Digital_IO_Port((CommonLegacyMCU1.PortNumberType)mcuPort);
				return (byte)((readData[1] & selectMask) >> mcuPin);
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Only the argument for the selected port carries the mask, and the other four are 0x00. A
		/// portNumber above 4 matches no case, so nothing is sent and no error is raised.
		/// </summary>
		public static void ClearMCUBit(CommonLegacyMCU1 mcu, string sn, byte portNumber, byte bitNumber)
		{
			byte selectMask = (byte)Math.Pow(2, bitNumber);
			try
			{
				{
					switch (portNumber)
					{
						case 0:
							byte[] readData = mcu.Clear_Digital_Bits(selectMask, 0x00, 0x00, 0x00, 0x00);
							break;
						case 1:
							mcu.Clear_Digital_Bits(0x00, selectMask, 0x00, 0x00, 0x00);
							break;
						case 2:
							mcu.Clear_Digital_Bits(0x00, 0x00, selectMask, 0x00, 0x00);
							break;
						case 3:
							mcu.Clear_Digital_Bits(0x00, 0x00, 0x00, selectMask, 0x00);
							break;
						case 4:
							mcu.Clear_Digital_Bits(0x00, 0x00, 0x00, 0x00, selectMask);
							break;
					}
				}
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Mirrors ClearMCUBit using Set_Digital_Bits, including sending nothing when portNumber is
		/// above 4.
		/// </summary>
		public static void SetMCUBit(CommonLegacyMCU1 mcu, string sn, byte portNumber, byte bitNumber)
		{
			byte selectMask = (byte)Math.Pow(2, bitNumber);
			try
			{
				switch (portNumber)
				{
					case 0:
						byte[] readData = mcu.Set_Digital_Bits(selectMask, 0x00, 0x00, 0x00, 0x00);
						break;
					case 1:
						byte[] readData2 = mcu.Set_Digital_Bits(0x00, selectMask, 0x00, 0x00, 0x00);
						break;
					case 2:
						byte[] readData3 = mcu.Set_Digital_Bits(0x00, 0x00, selectMask, 0x00, 0x00);
						break;
					case 3:
						mcu.Set_Digital_Bits(0x00, 0x00, 0x00, selectMask, 0x00);
						break;
					case 4:
						byte[] readData4 = mcu.Set_Digital_Bits(0x00, 0x00, 0x00, 0x00, selectMask);
						break;
				}
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Sends the two bytes [command, data] to the slave and ignores the reply.
		/// </summary>
		public static void DoAWrite(CommonLegacyMCU1 mcu, string sn, byte I2CAddress, byte command, byte data)
		{
			try
			{
				byte[] sendData = new byte[] { command, data };
				byte[] readData = mcu.Communicate_With_Slave_Device(I2CAddress, sendData, 2, 0);
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Sends the command followed by 0xFF and returns byte 1 of the two-byte reply.
		/// </summary>
		public static byte DoARead(CommonLegacyMCU1 mcu, string sn, byte I2CAddress, byte command)
		{
			try
			{
				byte[] sendData = new byte[] { command, 0xFF };
				byte[] readData = mcu.Communicate_With_Slave_Device(I2CAddress, sendData, 2, 0);

				return readData[1];
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Pure bit helper with no device access: SetBit(3, 0x01) gives 0x09, and ClearBit(0, 0x09)
		/// gives 0x08.
		/// </summary>
		public static byte SetBit(byte bitNumber, byte data)
		{
			byte bitMask = (byte)Math.Pow(2, bitNumber);
			return (byte)(data | bitMask);
		}

		public static byte ClearBit(byte bitNumber, byte data)
		{
			byte bitMask = (byte)Math.Pow(2, bitNumber);
			return (byte)(data & ~(bitMask));
		}

		/// <summary>
		/// Combines bytes 1 and 2 of the reply as a big-endian 16-bit value, so 0x03 and 0xE8 give
		/// 1000.
		/// </summary>
		public static int ReadVoltage(CommonLegacyMCU1 mcu, string sn)
		{
			try
			{
				byte[] data = mcu.Query_Analog_Voltage();
				return (data[1] << 8) + data[2];
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Sends command 0x45 with the port and a single-bit pin mask and expects one reply byte.
		/// The transaction label reports the pin as switched to 4 mA drive.
		/// </summary>
		public static void SetDriveState(CommonLegacyMCU1 mcu, string sn, byte portNumber, byte portPin)
		{
			byte mask = (byte)Math.Pow(2, portPin);
			byte[] sendData = new byte[] { 0x45, portNumber, mask };
			try
			{
				byte[] readData = ((Com.ValmeRix.Timing.Device.IO.MCU)mcu).Do_Transaction(sendData, 1, "Switch P" + portNumber.ToString() + "." + portPin.ToString() + " Drive to 4mA", 0, true);
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Counterpart of SetDriveState using command 0x46, with a label that reports switching the
		/// pin to 8 mA.
		/// </summary>
		public static void ClearDriveState(CommonLegacyMCU1 mcu, string sn, byte portNumber, byte portPin)
		{
			byte mask = (byte)Math.Pow(2, portPin);
			byte[] sendData = new byte[] { 0x46, portNumber, mask };
			try
			{
				((Com.ValmeRix.Timing.Device.IO.MCU)mcu).Do_Transaction(sendData, 1, "Switch P" + portNumber.ToString() + "." + portPin.ToString() + " Drive to 8mA", 0, true);
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}

		}

		/// <summary>
		/// Sends command 0x47 for the port and returns byte 1 of the two-byte reply.
		/// </summary>
		public static byte QueryDriveState(CommonLegacyMCU1 mcu, string sn, byte portNumber)
		{
			byte[] sendData = new byte[] { 0x47, portNumber };

			try
			{
				byte[] readData = ((Com.ValmeRix.Timing.Device.IO.MCU)mcu).Do_Transaction(sendData, 2, "Read Drive Setting for P" + portNumber.ToString(), 0, true);
				return readData[1];
			}
			catch (MCUInterfaceExpanded.CommunicationException ex)
			{
				throw ex;
			}
		}

	}
}
