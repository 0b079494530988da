/*
 * Pairs one supply index with a set of outputs and their count.
 */
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignClockOutputCommonSupplyGroup {
      int Supply_Index { get; }
      int Count { get; }
      IEnumerable<IDesignClockOutputConfig> Outputs { get; }
   }
}
