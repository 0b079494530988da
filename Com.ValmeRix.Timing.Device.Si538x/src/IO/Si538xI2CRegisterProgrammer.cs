/*
 * Paged I2C register programmer for Si538x parts that forwards its arguments to the base
 * constructor with a fixed final value of 1.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
  public class Si538xI2CRegisterProgrammer : I2CPagedRegisterProgrammer
  {
    public Si538xI2CRegisterProgrammer(USBXpressDevice usb, IMultiBusI2CDriver i2c_driver, byte dut_bus, byte device_i2c_address)
      : base(usb, i2c_driver, dut_bus, device_i2c_address, 1) { }
  }
}
