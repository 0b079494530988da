/*
 * Names the two states a relay can take; Closed is zero.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Data {
   public enum RelayState {
      Closed, Open
   }
}
