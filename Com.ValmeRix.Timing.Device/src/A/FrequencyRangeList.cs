using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// The frequency ranges a clock or part accepts: a list of ranges in Hz,
	/// built from bound pairs (OZ, Create) or from fixed frequencies (GZ).
	/// </summary>
	public partial class FrequencyRangeList : RangeDoubleList
	{
		public FrequencyRangeList() { }

		public FrequencyRangeList(IEnumerable<RangeDouble> ranges) : base(ranges) { }

		/// <summary>
		/// Bounds come in min, max pairs.
		/// </summary>
		public static FrequencyRangeList OZ(params double[] bounds) { return new FrequencyRangeList(FromBounds(bounds)); }

		public static FrequencyRangeList Create(double min, double max) { return OZ(min, max); }

		/// <summary>
		/// One single-point range per fixed frequency.
		/// </summary>
		public static FrequencyRangeList GZ(IEnumerable<RationalFraction> frequencies) { return new FrequencyRangeList(FromFrequencies(frequencies)); }

		/// <summary>
		/// Deep copy, so the caller may trim the ranges without changing the part's own list.
		/// </summary>
		public new FrequencyRangeList Clone() { return new FrequencyRangeList(base.Clone()); }


		public bool Is_In_Ranges(double value) { return Contains(value); }

		public new FrequencyRangeList Merge_Overlapping() { return new FrequencyRangeList(base.Merge_Overlapping()); }

		public double Min { get { return Lowest; } }
		public double Max { get { return Highest; } }

		/// <summary>
		/// Whether a frequency given in Hz lies in one of the ranges, both compared in MHz.
		/// </summary>
		public bool Contains_Frequency_Mhz(double frequency_hz)
		{
			double mhz = frequency_hz / 1e6;
			foreach (var r in this)
				if (mhz >= r.Min / 1e6 && mhz <= r.Max / 1e6)
					return true;
			return false;
		}
	}
}
