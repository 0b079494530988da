/*
 * Reads and writes device registers over an I2C bus through a driver, using a paged address
 * scheme. Each access first writes the page byte to the device's page register. A read then writes
 * the in-page register byte on its own and reads. A write sends the register byte followed by the
 * data in one transfer. The bus number, device address and page register are fixed at
 * construction, and locking is passed through to the USB device.
 */
using USBXpressReleaser = A.JUK;
using System;

using Com.ValmeRix.Timing.USBXp;


namespace Com.ValmeRix.Timing.Device.IO
{
  public class I2CPagedRegisterProgrammer : IRegisterProgrammerMultiByte
  {

    #region:    Private data members:

    USBXpressDevice _USB;

    readonly IMultiBusI2CDriver _I2C_Driver;
    readonly byte _DUT_Device_Bus_Num;
    readonly byte _DUT_Device_I2C_Address;
    /// <summary>
    /// Device register that selects the page; it is written before every access, since the current
    /// page is not tracked here.
    /// </summary>
    readonly byte _Page_Address;

    #endregion:    Private data members:
    #region:    Constructor(s):

    public I2CPagedRegisterProgrammer(USBXpressDevice usb, IMultiBusI2CDriver i2c_driver, byte dut_bus, byte device_i2c_address, byte page_address)
    {

      this.USB = usb;
      this._I2C_Driver = i2c_driver;
      this._DUT_Device_Bus_Num = dut_bus;
      this._DUT_Device_I2C_Address = device_i2c_address;
      this._Page_Address = page_address;
    }

    #endregion:    Constructor(s):

    #region:    Properties:

    #region:    IRequestAPIBase members:

    public bool Is_Offline { get { return false ; } }
    public bool Is_Online  { get { return true  ; } }

    #endregion:    IRequestAPIBase members:

    public USBXpressDevice USB
    {
      get
      {
        return this._USB;
      }
      private set
      {
        this._USB = value;
      }
    }

    #endregion:    Properties:

    #region:    IRegisterProgrammerMultiByte members:

    public byte  Read_DUT_Byte(uint address)
    {
      // true makes the helper also send the register byte alone, setting the device's read
      // position before the read.
      this.Set_DUT_Page_And_Address(address, true);
      return this._I2C_Read(1)[0];
    }

    public byte[] Read_DUT_Bytes(uint address, int num_bytes)
    {
      this.Set_DUT_Page_And_Address(address, true);
      // num_bytes is cast to byte, so counts above 255 wrap; for example, 300 reads 44 bytes.
      return this._I2C_Read((byte)num_bytes);
    }

    public void Write_DUT_Byte(uint address, byte data)
    {
      // false leaves the register byte unsent so it can lead the data in the write itself.
      byte reg_byte = this.Set_DUT_Page_And_Address(address, false);
      this._I2C_Write(reg_byte, data);
    }

    public void Write_DUT_Bytes(uint address, byte[] data)
    {
      byte reg_byte = this.Set_DUT_Page_And_Address(address, false);
      // Register byte first, then the data, in a single I2C write; with empty data only the
      // register byte is sent.
      byte[] all_data = new byte[data.Length + 1];
      all_data[0] = reg_byte;
      Array.Copy(data, 0, all_data, 1, data.Length);
      this._I2C_Write(all_data);
    }

    #endregion:    IRegisterProgrammerMultiByte members:
    #region:    IOwnedLockable<USBXpressDevice> members:

    public USBXpressReleaser Lock()
    {
      return this.USB.Lock();
    }

    public void Release()
    {
      this.USB.Release();
    }

    #endregion:    IOwnedLockable<USBXpressDevice> members:
    #region:    Private helper functions:

    private void _I2C_Write(params byte[] data)
    {
      this._I2C_Driver.I2C_Write(this._DUT_Device_Bus_Num, this._DUT_Device_I2C_Address, data);
    }

    private byte[] _I2C_Read(byte num_bytes)
    {
      return this._I2C_Driver.I2C_Read(this._DUT_Device_Bus_Num, this._DUT_Device_I2C_Address, num_bytes);
    }

    #endregion:    Private helper functions:
    #region:    Protected helper functions:

    /// <summary>
    /// Virtual so a subclass can change how an address becomes page and register writes; returns
    /// the in-page register byte.
    /// </summary>
    protected virtual byte Set_DUT_Page_And_Address(uint address, bool write_reg_byte)
    {
      // The address is cast to ushort, so bits above 16 are dropped before PagedAddress16 splits
      // it into page and register bytes.
      PagedAddress16 pa = new PagedAddress16((ushort)address, 256u);
      this._I2C_Write(this._Page_Address, pa.Page);
      if (write_reg_byte)
      {
        this._I2C_Write(pa.Reg);
      }
      return pa.Reg;
    }
    #endregion:    Protected helper functions:
  }
}
