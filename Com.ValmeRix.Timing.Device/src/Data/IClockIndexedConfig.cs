/*
 * Gives a design clock a read-only index, a user name, an optional alternate plan number and the
 * clock that is its alternate-plan base.
 */
using System;
using A;
using Newtonsoft.Json;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IClockIndexedConfig : IDesignClockConfig, IPostDeserializeIndexedClock {
      int Index { get; }
      int? Alt_Plan_Number { get; set; } 
      IClockIndexedConfig Alt_Plan_Base_Clock { get; }
      string User_Name { get; }
   }
}
