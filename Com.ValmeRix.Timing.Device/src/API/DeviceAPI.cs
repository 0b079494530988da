/*
 * Holds shared predicates for filtering device APIs by board type. It also holds the process-wide
 * masquerade settings that DeviceAPIFactory discovery reads when deciding which factory owns a USB
 * device.
 */
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using System;

namespace Com.ValmeRix.Timing.Device.API;

public static class DeviceAPI
{
  public static readonly Func<IDeviceAPI, bool>
  Any_API_Selector = api => true;

  public static readonly Func<IDeviceAPI, bool>
  Non_Legacy_API_Selector = api => api.Board_Type != BoardTypeID.Legacy_Programming;

  public static readonly Func<IDeviceAPI, bool>
  FP_API_Selector = api => api.Board_Type == BoardTypeID.Programming;

  public static bool API_Masquerade_Enable;
  public static Regex API_Masquerade_Serial_Number_Regex;
  public static PartFamilyID API_Masquerade_As;

  /// <summary>
  /// Masquerade stays off unless SiMockSetup enables it. When it is enabled, a device whose serial
  /// number matches the regex is claimed only by the SiMock1 family.
  /// </summary>
  static DeviceAPI ()
  {
    API_Masquerade_Enable = false;
    API_Masquerade_Serial_Number_Regex = null;
    if (SiMockSetup.Enable_EVB_Masquerade)
    {
      API_Masquerade_Enable = true;
      API_Masquerade_As = PartFamilyID.SiMock1;
      API_Masquerade_Serial_Number_Regex = new (SiMockSetup.EVB_Serial_Number_Regex);
    }
  }
}
