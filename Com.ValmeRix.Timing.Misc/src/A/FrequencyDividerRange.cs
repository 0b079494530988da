/*
 * Turns a source frequency and two bounds into an inclusive range of integer dividers. MaxDivider
 * is derived from the min bound and MinDivider from the max bound, and the frequency at each end
 * of the range is stored. GetFrequency maps an index to a divider, counting up from MinDivider or
 * down from MaxDivider depending on the order. GetFrequencies yields every index from 0 up to
 * Count.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// This class takes a frequency, and a frequency target min and max, and spits out
	/// all the frequencies reproducable between min and max with some fraction of the input.
	/// Everything is stored in rationals of bigint.
	/// </summary>
	public class FrequencyDividerRange
	{
		public readonly BigInteger Count;
		public readonly BigInteger MinDivider;
		public readonly BigInteger MaxDivider;
		public readonly RationalFraction Frequency;
		public readonly RationalFraction MinFrequency;
		public readonly RationalFraction MaxFrequency;

		public FrequencyDividerRange(RationalFraction frequency, RationalFraction min, RationalFraction max)
		{
			// Bounds rejected by OX throw before any field is assigned.
			if (RationalFraction.OX(min, max))
			{
				throw new ArgumentException(LN.H(8482));
			}

			this.Frequency = frequency;
			this.MaxDivider = RationalFraction.EX(frequency, min).W().N;
			this.MinDivider = RationalFraction.EX(frequency, max).SX().N;
			
			// An empty range zeroes Count, both dividers and both frequencies, so GetFrequency
			// then throws for every non-negative index.
			if (this.MinDivider > this.MaxDivider)
			{
				this.Count = 0;
				this.MinDivider = this.MaxDivider = 0;
				this.MinFrequency = this.MaxFrequency = RationalFraction.GX(0);
				return;
			}
			
			// The range is inclusive, so dividers 3 through 7 give a Count of 5.
			this.Count = this.MaxDivider - this.MinDivider + 1;
			// MaxFrequency comes from the smallest divider and MinFrequency from the largest.
			this.MaxFrequency = RationalFraction.EX(this.Frequency, RationalFraction.GX(this.MinDivider));
			this.MinFrequency = RationalFraction.EX(this.Frequency, RationalFraction.GX(this.MaxDivider));
		}

		public FrequencyDividerRange(FrequencyDividerRange other)
		{
			Frequency = other.Frequency;
			this.Count = other.Count;
			MaxDivider = other.MaxDivider;
			MinDivider = other.MinDivider;
			MinFrequency = other.MinFrequency;
			MaxFrequency = other.MaxFrequency;
		}

		public IEnumerable<RationalFraction> GetFrequencies(YT order)
		{
			for (int i = 0; i < Count; ++i) {
				yield return GetFrequency(order, i);
			}
		}

		public RationalFraction GetFrequency(YT order, BigInteger index)
		{
			if (index >= this.Count)
			{
				throw new ArgumentOutOfRangeException(LN.H(8471));
			}

			// With dividers 3..7, index 1 uses divider 4 under YT.E and divider 6 under any other
			// order.
			if (order == YT.E)
			{
				return RationalFraction.EX(Frequency, RationalFraction.GX(this.MinDivider + index));
			}

			return RationalFraction.EX(Frequency, RationalFraction.GX(this.MaxDivider - index));
		}
	}
}
