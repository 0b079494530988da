/*
 * Adds output details to an indexed clock: driver and supply indexes and names, a format, an
 * object-typed PLL that callers must cast, and its pair, JESD204 and 1PPS groupings.
 */
using A;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignClockOutputConfig : IClockIndexedConfig {
      int Driver_Index { get; }
      bool Is_Common_Supply_Output { get; }
      string Driver_Name { get; }
      int Supply_Index { get; }
      string Supply_Name { get; }
      IClockOutputFormat Format { get; }
      object PLL { get; set; }

      bool Supports_Phase_Noise_Sim { get; }

      IClockPairConfig Pair { get; }
      IClockPairConfig JESD204 { get; }
      IClockPairConfig One_PPS { get; }
   }
}
