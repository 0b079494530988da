// Stand-in for the maker's USB firmware-update library (UserUSB and its device record), which the
// board firmware upgrade view calls. No boards are attached on this machine: discovery finds
// no device, and reading or updating one fails with a USBXpressException, as for a missing device.
using System.Collections.ObjectModel;

namespace Com.ValmeRix.Timing.USBXp
{
	public class UserUSBDevice
	{
		public string Serial_Number { get; set; }
		public object Firmware { get; set; }
		public string DLL_Version { get; set; }
	}

	public static class UserUSB
	{
		public static ReadOnlyCollection<UserUSBDevice> Discover_Devices()
		{
			return new ReadOnlyCollection<UserUSBDevice>(new UserUSBDevice[0]);
		}

		public static void Perform_Firmware_Update(string image_file, string eeprom_bnd_file)
		{
			throw new USBXpressException(USBXpress.SI_DEVICE_NOT_FOUND, "No USB device is attached.");
		}

		public static byte[] Read_Memory(uint address, uint length, string serial_number)
		{
			throw new USBXpressException(USBXpress.SI_DEVICE_NOT_FOUND, "No USB device is attached.");
		}
	}
}
