/*
 * Tells whether a USB device's lowercased serial number contains a fixed text.
 */
using Com.ValmeRix.Timing.USBXp;
using System.Linq;
using A;

namespace Com.ValmeRix.Timing.Device.Si52200.Misc
{
	public static class Si52200Utils
	{
		public static bool Is_EVB(USBXpressDevice usb_device)
		{
			return usb_device.Strings.SerialNumber.ToLower().Contains(Ti.xzLEk5YxOTc);
		}
	}
}
