/*
 * Modes for checking a divider value against its limits; IDividerLimits.Can_Store and Error use
 * RangeAndBitDepth when no mode is given.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   public enum DividerLimitCheckMode {
      RangeOnly,
      /// <summary>
      /// Value one; the members below number on from here.
      /// </summary>
      RangeAndBitDepth,
      // Members that callers name, with values of their own.
      Allow_Fractional,
      CanStore,
      Check_For_Next_Larger_By_Continuing_Division,
      Deep,
      FRACTION,
      IGNORE_RESOLUTION,
      Limited,
      OR,
      Resolved,
      StepBit1,
      ValueMustBeW

   }
}
