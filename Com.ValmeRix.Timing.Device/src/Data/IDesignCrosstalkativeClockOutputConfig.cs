/*
 * Output configuration extended with crosstalk data: a settable score, integration bandwidth and
 * its mode, pin anchoring and warnings. It also has calls that compute a rollup or describe one
 * aggressor-victim pair.
 */
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using static Com.ValmeRix.Timing.Device.Data.Crosstalk;

namespace Com.ValmeRix.Timing.Device.Data {
   public interface IDesignCrosstalkativeClockOutputConfig : IDesignClockOutputConfig, ICrosstalkState {
      double Crosstalk_Score { get; set; }
      IntegrationBandwidthMode Integration_Bandwidth_Mode { get; set; }
      RationalFraction Integration_Bandwidth { get; set; }
      bool Anchored_To_Pin { get; set; }
      IEnumerable<string> Crosstalk_Warnings { get; }
      CrosstalkRollup Compute_Crosstalk(List<CrosstalkDescriptor> caller_collector, bool persist);
      bool Is_LVCMOS { get; }
      bool Is_Relocatable_Output { get; }
      /// <summary>
      /// Parameter order is aggressor then victim, and both must be crosstalk-capable outputs.
      /// </summary>
      CrosstalkDescriptor Describe_Crosstalk(IDesignCrosstalkativeClockOutputConfig aggressor, IDesignCrosstalkativeClockOutputConfig victim);
      bool Show_Crosstalk_Indicator { get; }
   }
}
