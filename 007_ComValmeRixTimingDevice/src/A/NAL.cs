using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// The frequency ranges a clock or part accepts (FrequencyRangeList): a list of ranges in Hz,
	/// built from bound pairs (OZ, Create) or from fixed frequencies (GZ).
	/// </summary>
	public class NAL : RangeDoubleList
	{
		public NAL() { }

		public NAL(IEnumerable<RangeDouble> ranges) : base(ranges) { }

		/// <summary>
		/// Bounds come in min, max pairs.
		/// </summary>
		public static NAL OZ(params double[] bounds) { return new NAL(FromBounds(bounds)); }

		public static NAL Create(double min, double max) { return OZ(min, max); }

		/// <summary>
		/// One single-point range per fixed frequency.
		/// </summary>
		public static NAL GZ(IEnumerable<RationalFraction> frequencies) { return new NAL(FromFrequencies(frequencies)); }

		/// <summary>
		/// Deep copy, so the caller may trim the ranges without changing the part's own list.
		/// </summary>
		public new NAL Clone() { return new NAL(base.Clone()); }

		public NAL BZ() { return Clone(); }

		public bool Is_In_Ranges(double value) { return Contains(value); }
		public bool FZ(double value) { return Contains(value); }

		public new NAL Merge_Overlapping() { return new NAL(base.Merge_Overlapping()); }

		public double Min { get { return Lowest; } }
		public double Max { get { return Highest; } }

		/// <summary>
		/// Whether a range holds the frequency (the clock frequency control's name; it passes the
		/// frequency as the clock holds it, in Hz like the ranges).
		/// </summary>
		public bool Contains_Frequency_Mhz(double frequency) { return Contains(frequency); }
	}
}
