/*
 * Limits for integer-only dividers with ulong bounds. A value passes Error only if its denominator
 * is 1 and it lies within [Min, Max]. Can_Store reports true exactly when that message is empty.
 */
using A;
using Com.ValmeRix.Timing.Misc;



namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    public class IntegerDividerLimits : DividerLimits<ulong>, IDividerLimits
    {

        public IntegerDividerLimits(ulong min, ulong max) : base(min, max) { }

        /// <summary>
        /// The minimum is fixed at 1, and the maximum is num_bits.DZ() cast to ulong.
        /// </summary>
        public IntegerDividerLimits(int num_bits) : this(1, (ulong)num_bits.DZ()) { }

        public override bool Integer_Only
        {
            get { return true; }
        }

        /// <summary>
        /// mode is accepted but has no effect here; there is no bit-depth test beyond the range.
        /// </summary>
        public override string Error(RationalFraction frac, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth)
        {
            // A value whose denominator is not 1 is rejected before the range is tested.
            if (frac.D != 1)
                return "Divider value must be integer";

            if (frac < Min)
                return "Divider value must be greater than MINIMUM divider:";

            if (frac > Max)
                return "Divider value must be less than MAXIMUM divider:";

            return "";
        }

        public override bool Can_Store(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth)
        {
            return string.IsNullOrEmpty(Error(fraction, mode));
        }

        public override string ToString()
        {
            return string.Format("[{0},{1}]", Min, Max);
        }

        /// <summary>
        /// The ulong limits are returned as RationalFraction through conversion to satisfy
        /// IDividerLimits.
        /// </summary>
        RationalFraction IDividerLimits.Min
        {
            get { return Min; }
        }

        RationalFraction IDividerLimits.Max
        {
            get { return Max; }
        }
    }
}
