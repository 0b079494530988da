/*
 * Applies Si533x-specific limits to fractional dividers: fixed base limits plus a caller-supplied
 * range, with one extra rejection tested before the base checks run.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
    public class Si533xFractionalDividerLimits : FractionalWNDDividerLimits
    {
        public Si533xFractionalDividerLimits(RationalFraction min, RationalFraction max) : 
            base(128, 0, 18, 30, 30, min, max)
        {
        }

        public override string Error(RationalFraction fraction,
            DividerLimitCheckMode mode = DividerLimitCheckMode.Deep)
        {
            // Checked first, so the errata message takes precedence over any base error, whatever
            // the mode.
            if (fraction.Int() == 8 && fraction.LesserThan(4) && fraction.LesserThan(6))
                return "Si5332 Errata violation";
            return base.Error(fraction, mode);
        }

    }
}
