using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
   // The device library's exact fractions convert to the legacy planner's form, and back, by a cast.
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

      // And back: the whole part plus n / d (a zero denominator carries no fraction).
      public static explicit operator Com.ValmeRix.Timing.Misc.RationalFraction(LegacyRationalFraction r)
      {
         if (ReferenceEquals(r, null))
            return null;
         if (r.d == 0)
            return new Com.ValmeRix.Timing.Misc.RationalFraction(new System.Numerics.BigInteger(r.w));
         return new Com.ValmeRix.Timing.Misc.RationalFraction(r.w, r.n, r.d);
      }
   }
}
