/*
 * Non-generic view of a device API factory, so callers can discover, list and watch the APIs of
 * any family without knowing the API type.
 */
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.API;

public interface IDeviceAPIFactory
{
  event EventHandler<DeviceChangeEventArgs> DeviceChange;

  PartFamilyID Family_ID {get;}

  int Discover();
  int Discover (bool scan_usb);

  void Undiscover();

  IEnumerable<IDeviceAPI> APIs {get;}

  bool Simulate {get; set;}
  bool Supports_Simulate_Mode {get;}

  bool Supported (USBXpressDevice usb);
}
