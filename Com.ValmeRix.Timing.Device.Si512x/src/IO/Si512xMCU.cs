/*
 * Adds nothing to CommonMCU1. One constructor forwards a USBXpress device to the base and the
 * other forwards an offline flag.
 */
using System;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si512x.IO
{
  [Serializable]
  public class Si512xMCU : CommonMCU1
  {
    public Si512xMCU (USBXpressDevice usb)
      : base (usb)
    {    
    }
    public Si512xMCU (bool offline)
      : base (offline)
    {    
    }
  }
}
