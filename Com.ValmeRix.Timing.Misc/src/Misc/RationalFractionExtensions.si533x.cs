using System.Numerics;

namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>
	/// RationalFraction under the names the planners call: copies, whole/fractional tests,
	/// the whole part and comparisons with a number.
	/// </summary>
	public static class RationalFractionPlannerExtensions
	{
		public static RationalFraction Copy(this RationalFraction value) { return value.Clone(); }

		/// <summary>A value not set (null) or with no denominator.</summary>
		public static bool Is_Undefined(this RationalFraction value) { return ReferenceEquals(value, null) || value.D == 0; }
		public static bool Is_Defined(this RationalFraction value) { return !value.Is_Undefined(); }

		/// <summary>True when the value is not a whole number (a fractional divider).</summary>
		public static bool IZ(this RationalFraction value) { return !value.IsWholeNumber(); }

		/// <summary>True when the value is a whole number.</summary>
		public static bool YZ(this RationalFraction value) { return value.IsWholeNumber(); }

		/// <summary>The whole part.</summary>
		public static BigInteger RF(this RationalFraction value) { return value.GetWholePart(); }
		public static BigInteger Int(this RationalFraction value) { return value.GetWholePart(); }

		/// <summary>The least whole number not below the value.</summary>
		public static RationalFraction Ceiling(this RationalFraction value)
		{
			RationalFraction floor = value.Floor();
			return floor == value ? floor : floor + 1;
		}

		public static bool Is_Not_Equal(this RationalFraction value, RationalFraction other) { return value != other; }

		public static bool GreaterThan(this RationalFraction value, RationalFraction other) { return value > other; }
		public static bool GreaterThan(this RationalFraction value, double other) { return value > other; }
		public static bool LesserThan(this RationalFraction value, RationalFraction other) { return value < other; }
		public static bool LesserThan(this RationalFraction value, double other) { return value < other; }
	}
}
