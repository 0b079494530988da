using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   /// <summary>
   /// RangeOnly checks Min and Max only. RangeAndBitDepth also checks that the value fits the
   /// divider's bits, and it is the default in IDividerLimits.
   /// </summary>
   public enum DividerLimitCheckMode {
      RangeOnly,
      RangeAndBitDepth
   }
}
