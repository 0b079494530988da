/*
 * Limits for PxMx fractional dividers. Before the general FractionalDividerLimits checks, Error
 * rejects a fraction that passes both the IZ and WA tests against 5.0. Any other fraction gets the
 * base class's result.
 */
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
	public class PxMxFractionalDividerLimits : FractionalDividerLimits
	{
        public static new double Min_Frac;

		public PxMxFractionalDividerLimits(int num_numerator_bits, int num_denominator_bits, ulong min, ulong max)
			: base(num_numerator_bits, num_denominator_bits, min, max)
		{
		}

		public override string Error(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.Limited)
		{
			if (fraction.IZ() && RationalFraction.WA(fraction, 5.0))
			{
				return "PXMX dividers must be N.0 or >= " + 5.0;
			}
			return base.Error(fraction);
		}
	}
}
