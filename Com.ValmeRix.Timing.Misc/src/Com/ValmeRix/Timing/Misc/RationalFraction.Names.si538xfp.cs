using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The names under which the Si538x frequency planners call RationalFraction's conversions and tests.</summary>
    public partial class RationalFraction
    {
        /// <summary>True for no value (null).</summary>
        public static bool KA(RationalFraction a) { return ReferenceEquals(a, null); }

        /// <summary>A whole number as a fraction.</summary>
        public static RationalFraction Approximate(ulong value) { return new RationalFraction((long)value); }

        /// <summary>The largest quotient b / k (k a whole number) that is not above a, or b itself when b is below a.</summary>
        public static RationalFraction Floor(RationalFraction a, RationalFraction b)
        {
            var k = (b / a).Ceiling();
            if (k < 1) k = new RationalFraction(1);
            return b / k;
        }
    }
}
