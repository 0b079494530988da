/*
 * Input counterpart of the clock list: lookups by name or index and the frequency-plan filter all
 * return IDesignClockInputConfig, and the new indexers take precedence over inherited ones.
 */
using Com.ValmeRix.Timing.Device.Misc;
using System.Collections.Generic;
using A;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignClockInputConfigList : IDesignClockConfigListBase, IEnumerable<IDesignClockInputConfig> {
      new IDesignClockInputConfig this[string clock_name] { get; }
      new IDesignClockInputConfig this[int i] { get; }
      IEnumerable<IDesignClockInputConfig> Find_Included_In_Freq_Plan();
   }
}
