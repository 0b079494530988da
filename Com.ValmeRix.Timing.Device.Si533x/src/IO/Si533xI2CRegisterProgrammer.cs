/*
 * Sets up paged-register I2C access to an Si533x through a USBXpress device. It passes the bus and
 * device address straight through and fixes the base's last argument at 0xFF.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
	using T = Si533xI2CRegisterProgrammer;

	public class Si533xI2CRegisterProgrammer : I2CPagedRegisterProgrammer
	{
		public Si533xI2CRegisterProgrammer(USBXpressDevice usb, IMultiBusI2CDriver i2c_driver, byte dut_bus, byte device_i2c_address)
			: base(usb, i2c_driver, dut_bus, device_i2c_address, 0xFF)
		{
		}
	}
}
