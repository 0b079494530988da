/*
 * Lists indexed clocks by name or by position and filters those in the frequency plan; new makes
 * these indexers take precedence over inherited ones with the same signature.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignClockConfigList : IDesignClockConfigListBase, IEnumerable<IClockIndexedConfig> {
      new IClockIndexedConfig this[string clock_name] { get; }
      new IClockIndexedConfig this[int i] { get; }
      IEnumerable<IClockIndexedConfig> Find_Included_In_Freq_Plan();
   }
}
