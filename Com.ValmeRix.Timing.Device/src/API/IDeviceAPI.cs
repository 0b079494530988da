/*
 * Common contract for one connected or simulated board: its USB device, MCU, board type, family
 * labels and logger, plus locking through Lock and Release and the polling hooks. DeviceAPIFactory
 * lists these and disposes each one once its device is gone.
 */
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.EC;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using System;
using Lock_Token = A.JUK;

namespace Com.ValmeRix.Timing.Device.API;

public interface IDeviceAPI: IDisposable 
{
  USBXpressDevice USB {get;}

  bool Is_Attached {get;}

  MCU MCU {get;}
  
  BoardTypeID Board_Type {get;}

  bool Is_Programming_Board {get;}

  void Ready_For_Programming (ReadyForProgrammingScan scan = ReadyForProgrammingScan.None);

  string Family_Label {get;}
  string Board_Label_Long {get;}
  string Board_Label_Short {get;}
  PartFamilyID Part_Family_ID {get;}
  PartFamily Part_Family {get;}
  SimpleTimingLogger Logger {get;}

  bool Is_Offline {get;}
  bool Is_Online {get;}
  
  Lock_Token Lock();
  void Release();

  int Skip_Polling {get; set;}
  PartFamilyService Family_Service {get;}

  Action Poll();
  void Polling_Starting();
  void Polling_Stopped();
  string Unique_ID {get;}
  bool Supports_Write_CLI {get;}
  bool Supports_Read_CLI {get;}
  bool Is_Mostly_Read_Only {get;}
}
