/*
 * Validates N divider fractions against base range limits plus a minimum fractional part, and
 * flags low-jitter fractions. Error tests 15/2 first, which goes straight to the range check;
 * other non-integer fractions are then tested with WA against Min_Frac before the range check.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    public class NFractionalDividerLimits : FractionalDividerLimits
    {
        /// <summary>
        /// Set once in the constructor; a fraction with D of 1 skips this test.
        /// </summary>
        public readonly double  Min_Frac;

        public NFractionalDividerLimits( int num_numerator_bits, int num_denominator_bits, ulong min_integer, double min_frac, ulong max_integer ) : base( num_numerator_bits, num_denominator_bits, min_integer, max_integer )
        {
            Min_Frac                    = min_frac;
        }
        public override string          Error( RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeOnly )
        {
            //  A divider of 15/2 skips the minimum fraction check.
            //
            if (fraction.N == 15 && fraction.D == 2)
                return base.Error(fraction, DividerLimitCheckMode.RangeOnly);

            //  If just 1, no need to check the minimum fraction.
            //
            if (fraction.D != 1)
                if (RationalFraction.WA(fraction, Min_Frac))
                    return "Fractional divider fractional part is less than allowed: " + Min_Frac.ToString();

            return base.Error(fraction, DividerLimitCheckMode.RangeOnly);
        }


        /// <summary>
        /// 15/2 counts as low jitter outright; any other fraction defers to YZ.
        /// </summary>
        public static bool      Is_Low_Jitter( RationalFraction fraction )
        {
            if (fraction.N == 15 && fraction.D == 2)
                return true;

            return fraction.YZ();
        }
    }
}
