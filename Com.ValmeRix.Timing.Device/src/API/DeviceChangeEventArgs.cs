using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.API {
   /// <summary>
   /// Lists the devices that stayed the same, were added and were removed.
   /// </summary>
   public class DeviceChangeEventArgs : BOList {

      public readonly List<IDeviceAPI> Same;
      public readonly List<IDeviceAPI> Added;
      public readonly List<IDeviceAPI> Removed;

      /// <summary>
      /// Instances are created only inside this assembly, and all three lists start empty.
      /// </summary>
      internal DeviceChangeEventArgs() {
         Same = new List<IDeviceAPI>();
         Added = new List<IDeviceAPI>();
         Removed = new List<IDeviceAPI>();
      }
   }
}
