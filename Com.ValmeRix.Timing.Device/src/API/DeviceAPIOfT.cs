/*
 * Base for a family's device API, wrapping one USBXpress device and an MCU of the family's type. A
 * subclass calls one Construct overload, which sets USB and creates the logger, and it sets MCU
 * and Board_Type itself. Most members read through USB or MCU, so both must be set before use.
 */
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.EC;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using System;
using Lock_Token = A.JUK;

namespace Com.ValmeRix.Timing.Device.API;

public abstract class DeviceAPI<TMCU>: IDeviceAPI where TMCU: MCU
{

  public abstract string Family_Label {get;}
  public abstract string Board_Label_Long {get;}
  public abstract string Board_Label_Short {get;}
  public abstract PartFamilyID Part_Family_ID {get;}
  
  public USBXpressDevice USB {get; private set;}
  public BoardTypeID Board_Type {get; protected set;}

  public PartFamily Part_Family => TimingDeviceGlobals.Families[Part_Family_ID];
  public PartFamilyService Family_Service => PartFamilyServices.Service (Part_Family_ID);
  
  public SimpleTimingLogger Logger {get; private set;}

  public bool Is_Offline => USB is USBXpressSimulatedDevice;
  public bool Is_Online => !Is_Offline;

  public bool Is_Programming_Board
  => Board_Type == BoardTypeID.Legacy_Programming
  || Board_Type == BoardTypeID.Programming;

  public int Skip_Polling
  {
    get => USB.Skip_Polling;
    set => USB.Skip_Polling = value;
  }

  public TMCU MCU {get; protected set;}
  MCU IDeviceAPI.MCU => MCU;
  public virtual string Unique_ID => USB.Strings.SerialNumber;
  public abstract bool Supports_Write_CLI {get;}
  public virtual bool Supports_Read_CLI => Supports_Write_CLI;
  public virtual bool Is_Mostly_Read_Only => false;

  /// <summary>
  /// Locking goes through MCU, so it fails until the subclass has set MCU.
  /// </summary>
  public Lock_Token Lock()
  => MCU.Lock();
  
  public void Release()
  => MCU.Release();

  protected DeviceAPI ()
  {}

  public virtual void Dispose ()
  {}
  
  public bool Is_Attached
  => USB.Is_Attached;

  /// <summary>
  /// The interface members forward to protected virtuals, so subclasses override these hooks
  /// without making them public; the default Poll returns null.
  /// </summary>
  Action IDeviceAPI.Poll()
  => Poll();

  void IDeviceAPI.Polling_Starting()
  => Polling_Starting();

  void IDeviceAPI.Polling_Stopped()
  => Polling_Stopped();

  public virtual void Ready_For_Programming (ReadyForProgrammingScan scan){}


  protected void Construct (bool is_offline, DoesSupportUSBXpressDeviceDelegate supported_callback=null)
  {
    if (is_offline)
      this.USB = new USBXpressSimulatedDevice();
    else
    {
      // Online construction rescans USB with the optional filter and throws when nothing is found.
      // Otherwise it takes the first entry of the global device list.
      if (USBXpressDevice.Discover (supported_callback) == 0)
        throw new Exception ("No device found");
      this.USB = USBXpressDevice.Devices [0];
    }

    construct_common();
  }
  
  protected virtual void Construct (USBXpressDevice usb)
  {
    this.USB = usb;
    construct_common();
  }

  void construct_common ()
  {
    Logger = new SimpleTimingLogger();
  }
  
  protected virtual Action Poll()
  => null;

  protected virtual void Polling_Starting()
  {}

  protected virtual void Polling_Stopped()
  {}

}
