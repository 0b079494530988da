/*
 * Bounds on a divider as RationalFraction Min and Max, and a check of whether a given value fits.
 */
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan {
   public interface IDividerLimits {
      /// <summary>
      /// With no mode given, both checks use RangeAndBitDepth; Error takes the same arguments as
      /// Can_Store.
      /// </summary>
      bool Can_Store(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth);
      string Error(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth);

      RationalFraction Min {get;}
      RationalFraction Max {get;}
      bool Integer_Only { get; }
   }

   public interface IRDividerLimits : IDividerLimits {
      ulong Modulo { get; }
   }

}
