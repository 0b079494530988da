/*
 * Scales a fraction's numerator and denominator up by equal powers of two, stopping at the largest
 * pair that still fits the divider's bit widths. The fraction's value does not change.
 */
using System.Numerics;

using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
	public class MaximumFractionalDivider
	{
		public BigInteger		N, D;

		public MaximumFractionalDivider() { }

		public MaximumFractionalDivider(BigInteger n, BigInteger d) { N = n;  D = d; }
		
		public MaximumFractionalDivider(FractionalDividerLimits limits, RationalFraction frac)
		{
			N = frac.N;
			D = frac.D;

			// Example: 3/5 with Max_N and Max_D of 15 becomes 6/10, since 12/20 would exceed
			// Max_D.
			while (true)
			{
				var n = N * 2;
				var d = D * 2;

				if (n > limits.Max_N)
					break;
				if (d > limits.Max_D)
					break;

				N = n;
				D = d;
			}
		}
	}
}
