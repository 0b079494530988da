using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using A;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   /// <summary>
   /// Governs when a plan is recomputed. The last mode also replaces a plan that is present but
   /// stale.
   /// </summary>
   public enum FrequencyPlanUpdateMode {
      NeverCalculate,
      AlwaysCalculate,
      CalculateIfNotInDesign,
      CalculateIfOutOfDateOrNotInDesign
   }

}
