/*
 * Tests and shrinks a fraction's numerator and denominator to fit the limit in static
 * FRACTION_MAX; the two-argument constructor overwrites that limit for all instances and later
 * calls.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	/// <summary>
	/// Summary description for MultiSynthTruncation.
	/// </summary>
	public class MultiSynthTruncation
	{
		public static ulong Si533x_MAX= 0x3fffffff;
		public static ulong SI5350_MAX= 0xfffff;
		public static ulong SI5350_MAX_NVM= 0xffff;
		public static ulong FRACTION_MAX= Si533x_MAX;

		public LegacyRationalFraction fraction;

		public MultiSynthTruncation(LegacyRationalFraction f)
		{
			fraction= f;
		}

		public MultiSynthTruncation(ulong useThisMaximum, LegacyRationalFraction f)
		{
			FRACTION_MAX = useThisMaximum;
			fraction= f;
		}
		
		public bool IsTruncationNeeded()
		{
			ulong n= fraction.n;
			ulong d= fraction.d;

			if (n>FRACTION_MAX)
				return true;
			if (d>FRACTION_MAX)
				return true;

			return false;
		}

		/// <summary>
		/// Halves n and d together until both fit, keeping w: with limit 0xffff, 150000/200000
		/// becomes 37500/50000 after two rounds.
		/// </summary>
		public LegacyRationalFraction Truncate()
		{
			ulong n= fraction.n;
			ulong d= fraction.d;

			while (n>FRACTION_MAX || d>FRACTION_MAX)
			{
				n= n / 2;
				d= d / 2;
			}

			LegacyRationalFraction result= new LegacyRationalFraction
				{
					w= fraction.w, n= n, d= d
				};

			return result;
		}
	}
}
