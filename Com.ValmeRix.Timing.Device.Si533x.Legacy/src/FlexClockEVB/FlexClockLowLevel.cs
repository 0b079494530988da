/*
 * Drives a device's registers through an MCU object. Each call sends one header byte plus a
 * payload through Communicate_With_DUT and rethrows any CommunicationException with added context.
 * Open makes sure an MCU for the given serial number exists and then sends the I2C slave address.
 * Register access takes two steps, SetAddress followed by Read or Write, and ReadRegisterMapFile
 * repeats that pair for every entry in a file.
 */
using System;
using System.Linq;
using System.IO;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;
using MCUInterfaceExpanded = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	public class FlexClockLowLevel : ILowLevelController
	{
		/// <summary>
		/// Stays null until the MCU-taking constructor or Open assigns it; every other method
		/// dereferences it, so one of those two must come first.
		/// </summary>
		private Common1.IO.CommonLegacyMCU1 sMCU;

		/// <summary>
		/// Each method passes one of these codes as the header argument of Communicate_With_DUT,
		/// and the pairing of code to method is fixed in the methods below.
		/// </summary>
		private static byte HEADER_I2C_ADDRESS = 0x80;
		private static byte HEADER_REGISTER_ADDRESS = 0x40;
		private static byte HEADER_DATA = 0xC0;
		private static byte CONFIG_BIT = 0x00;
		private static byte WRITE_REGISTER_ARRAY = 0x20;

		public FlexClockLowLevel()
		{
		}

		public FlexClockLowLevel(Common1.IO.CommonLegacyMCU1 mcu)
		{
			sMCU = mcu;
		}

		public void Close()
		{
		}

		public void Open(string evbSerialNumber)
		{
			// Without an explicit address, the device is reached at slave address 0x70.
			Open(evbSerialNumber, 0x70); // by default slave address is hardcoded to 0x70
		}

		public void Open(string evbSerialNumber, Int32 i2cAddress)
		{
			// The existing MCU is reused only when its serial-number string matches the one
			// requested. The slave address is sent on every Open, even when the MCU is reused.
			if (sMCU == null || sMCU.USB.Strings[USBXp.USBXpress.DeviceStringID.SerialNumber] != evbSerialNumber)
			{
				sMCU = Common1.IO.CommonLegacyMCU1.Create(evbSerialNumber);
			}
			SetI2CSlaveAddress((byte)i2cAddress);
		}

		public void ReadRegisterMapFile(string fileName)
		{
			try
			{
				MCUInterfaceExpanded.RegisterMap regMap = MCUInterfaceExpanded.DUTBase.GenericReadRegisterMapTextFile(fileName);
				for (int x = 0; x < regMap.Count; x++)
				{
					// The address has to be set before each byte is written, because Write sends
					// the data byte alone.
					SetAddress(regMap.Address(x));
					Write(regMap.Register(x));
				}
			}
			catch (MCUInterfaceExpanded.CommunicationException ce)
			{
				throw new MCUInterfaceExpanded.CommunicationException(ce.Status, "Error loading register map into device. " + ce.Message);
			}
			catch (ArgumentOutOfRangeException ce)
			{
				// Out-of-range errors from parsing or SetAddress are rethrown as
				// CommunicationException, so callers need to catch only that one type.
				throw new MCUInterfaceExpanded.CommunicationException ("Error parsing register map. " + ce.Message);
			}	
		}

		public void SetI2CSlaveAddress(byte address)
		{
			// I2C slave addresses are 7-bit, so anything above 0x7F is rejected before any traffic
			// is sent.
			if (address > 0x7F)
				throw new MCUInterfaceExpanded.CommunicationException("Error in setting I2C slave address. Address is larger than 0x7F.");
			try
			{
				byte[] retVal = sMCU.Communicate_With_DUT(HEADER_I2C_ADDRESS, address, 0);
			}
			catch (MCUInterfaceExpanded.CommunicationException e)
			{
				throw new MCUInterfaceExpanded.CommunicationException(e.Status, "Error in DUT_DS : CP2112 header (" + HEADER_I2C_ADDRESS.ToString("X2") + ") : Failed sending I2C slave address. Exception: " + e.Message);
			}
		}

		public int ReadVoltage()
		{
			int volt = 0;
			try
			{
				byte[] readVal = sMCU.Query_Analog_Voltage(); // get back 2-bytes
				// Combines the response bytes high byte first; for example, 0x01 and 0x2C give
				// 300.
				volt = (readVal[1] << 8) + readVal[2];
			}
			catch (MCUInterfaceExpanded.CommunicationException e)
			{
				throw new MCUInterfaceExpanded.CommunicationException(e.Status, "Error in reading analog voltage. " + e.Message);
			}
			return volt;
		}

		#region Public API

		#region Read

		/// <summary>
		/// Reads a byte from the I2C interface of the DUT. Requires that SetAddress be called prior to successfully reading the data
		/// </summary>
		public byte Read()
		{
			byte[] readDataArr;
			try
			{
				// The 0xFF payload is a placeholder, and the byte read comes back at index 1 of
				// the response.
				readDataArr = sMCU.Communicate_With_DUT(HEADER_DATA, 0xFF, 0); //really data is irrelevant for this case 
			}
			catch (MCUInterfaceExpanded.CommunicationException e)
			{
				throw new MCUInterfaceExpanded.CommunicationException(e.Status, "Error in DUT_DS : CP2112 header (" + HEADER_DATA.ToString("X2") + ") : Error in sending I2C command (0xFF). Exception : " + e.Message);
			}
			return readDataArr[1];
		}

		public void SetAddress(int address)
		{
			if (address > 0x1FF || address < 0)
				throw new ArgumentOutOfRangeException("DUT_DS : Error in set address.", "Address must be within 0 and 0x1FF inclusive.");

			try
			{
				int addr = address;
				// Addresses above 0xFF lose their top bit before sending, so 0x1A5 goes out as
				// 0xA5, while 0x00 to 0xFF pass unchanged.
				if (address > 0xFF)
					addr = address - 0x100;
				sMCU.Communicate_With_DUT(CONFIG_BIT, (byte)addr, 0);
			}
			catch (MCUInterfaceExpanded.CommunicationException e)
			{
				throw new MCUInterfaceExpanded.CommunicationException(e.Status, "Error in DUT_DS : CP2112 header (" + CONFIG_BIT.ToString("X2") + ") : : Error in sending I2C command (set address). Exception : " + e.Message);
			}
		}

		#endregion

		#region Write

		public void Write(byte data)
		{
			try
			{
				byte[] retVal = sMCU.Communicate_With_DUT(HEADER_REGISTER_ADDRESS, data, 0);
			}
			catch (MCUInterfaceExpanded.CommunicationException e)
			{
				throw new MCUInterfaceExpanded.CommunicationException(e.Status, "Error in DUT_DS : CP2112 header (" + HEADER_REGISTER_ADDRESS.ToString("X2") + ") : Error in sending I2C command (write). Exception : " + e.Message);
			}
		}

		public void WriteArray(byte[] data)
		{
			try
			{
				// The whole array goes out in one call; only this call passes 100 as the last
				// argument, where the others pass 0.
				sMCU.Communicate_With_DUT(WRITE_REGISTER_ARRAY, data, 100);
			}
			catch (MCUInterfaceExpanded.CommunicationException e)
			{
				throw new MCUInterfaceExpanded.CommunicationException(e.Status, "Error in DUT_DS : CP2112 header (" + WRITE_REGISTER_ARRAY.ToString("X2") + ") : Error in sending I2C command (write). Exception : " + e.Message);
			}
		}

		#endregion

		#endregion

	}
}
