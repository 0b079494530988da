/*
 * Describes the range and register widths a divider can hold, and reports why a requested ratio
 * does not fit. The generic base turns any non-empty message from Error into a false Can_Store.
 * FractionalDividerLimits works out the largest numerator and denominator from the bit widths, and
 * checks them after the Min/Max range check.
 */
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{	
	public abstract class DividerLimits<T>
	{
		public readonly T		Min, Max;

		public abstract bool		Integer_Only { get; }

		public DividerLimits(T min, T max)
		{
			Min = min;
			Max = max;
		}

		public abstract string		Error(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth);

		public virtual bool Can_Store(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth) => string.IsNullOrEmpty(Error(fraction, mode));
	}


	public partial class FractionalDividerLimits : DividerLimits<RationalFraction>, IDividerLimits
	{
		public readonly int				N_Bits;
		public readonly ulong			Max_N;
		public readonly int				D_Bits;
		public readonly ulong			Max_D;

		/// <summary>
		/// A 1-bit denominator gives Max_D = 1, so in bit-depth mode only whole ratios pass.
		/// </summary>
		public override bool	Integer_Only  => D_Bits == 1;

		public FractionalDividerLimits(int num_numerator_bits, int num_denominator_bits) : this(num_numerator_bits, num_denominator_bits, (RationalFraction)null, (RationalFraction)null) { }

		/// <summary>
		/// The numerator and denominator fields are num_numerator_bits and num_denominator_bits
		/// wide, so each holds up to 2^bits - 1.
		/// </summary>
		public FractionalDividerLimits(int num_numerator_bits, int num_denominator_bits, RationalFraction min, RationalFraction max) : base(min, max)
		{
			N_Bits = num_numerator_bits;
			D_Bits = num_denominator_bits;
			// C# masks a ulong shift count to its low six bits, so 1UL << 64 would give 1; widths
			// of 64 or more are clamped to ulong.MaxValue instead. Example: 8 bits gives 255.
			Max_N = num_numerator_bits >= 64 ? ulong.MaxValue : (1UL << num_numerator_bits) - 1;
			Max_D = num_denominator_bits >= 64 ? ulong.MaxValue : (1UL << num_denominator_bits) - 1;
		}

		public FractionalDividerLimits(int num_numerator_bits, int num_denominator_bits, ulong min, ulong max) : this(num_numerator_bits, num_denominator_bits, new RationalFraction(min), new RationalFraction(max)) { }


		/// <summary>
		/// Returns the first failed check as a message, or an empty string when all checks pass.
		/// The range is always checked, the bit widths only in RangeAndBitDepth mode. Example: with
		/// 4 numerator bits (Max_N 15), 17/2 inside the range fails on the numerator.
		/// </summary>
		public override string Error(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth)
		{
			if (fraction < Min)
				return "ERROR: Too low";
			if (fraction > Max)
				return "ERROR: Too high";

			if (mode == DividerLimitCheckMode.RangeAndBitDepth)
			{
				if (fraction.N > Max_N)
					return "ERROR: Desired numerator too large";
				if (fraction.D > Max_D)
					return "ERROR: Desired denominator too large";
			}

			return "";
		}

		public override bool Can_Store(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth) => string.IsNullOrEmpty(Error(fraction, mode));

		public override string ToString() => $"{N_Bits}/{D_Bits} {Min}-{Max}";

		/// <summary>
		/// Delegates to RationalFraction.Make_Fit with this divider's numerator and denominator
		/// widths.
		/// </summary>
		public RationalFraction Make_Fit(RationalFraction fraction) { return fraction.Make_Fit(N_Bits, D_Bits); }
		RationalFraction IDividerLimits.Min { get { return this.Min; } }
		RationalFraction IDividerLimits.Max { get { return this.Max; } }
	}
}
