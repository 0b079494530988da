using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
   // The device library's exact fractions convert to the legacy planner's form by a cast.
   public partial class LegacyRationalFraction
   {
      // Converts the device library's fraction; it must be non-negative.
      public static explicit operator LegacyRationalFraction(Com.ValmeRix.Timing.Misc.RationalFraction f)
      {
         if (ReferenceEquals(f, null))
            return null;
         if (f.N < 0 || f.D <= 0)
            throw new ArgumentOutOfRangeException("f", "Rational Fractions only support positive numbers");
         System.Numerics.BigInteger whole = System.Numerics.BigInteger.Divide(f.N, f.D);
         LegacyRationalFraction r = new LegacyRationalFraction();
         r.w = (UInt64)whole;
         r.n = (UInt64)(f.N - whole * f.D);
         r.d = (UInt64)f.D;
         r.SimplifyMyself();
         return r;
      }
   }
}
