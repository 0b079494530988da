using System;
using System.Collections;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	// The short names under which the Si538x configurations call the base library's helpers.
	public static partial class IBL
	{
		/// <summary>Swaps the two values.</summary>
		public static void FK<T>(ref T a, ref T b) { T t = a; a = b; b = t; }
		/// <summary>The value rounded to the nearest whole number.</summary>
		public static double FL(double value) { return Math.Round(value); }
		/// <summary>The value rounded to the nearest multiple of step.</summary>
		public static double BL(double value, int step) { return Math.Round(value / step) * step; }
		/// <summary>The value rounded to the given number of decimals.</summary>
		public static double OL(double value, int decimals) { return Math.Round(value, decimals); }
		public static string AF(Version version) { return version == null ? "" : version.ToString(); }
	}

	public static partial class HYL
	{
		public static string ZA(string separator, IEnumerable items) { return TextFunctions.JoinValues(separator, items); }
		public static string KA(IList values) { return TextFunctions.JoinValues(", ", values); }
		public static string FF(string text) { return XKL.OZ(text); }
	}

	public static partial class VXK
	{
		/// <summary>The smallest signed value of the given number of bits.</summary>
		public static long IZ(int num_bits) { return BasicTypeEx.MinSigned(num_bits); }
		/// <summary>The largest signed value of the given number of bits.</summary>
		public static long YZ(int num_bits) { return BasicTypeEx.MaxSigned(num_bits); }
	}

	public static partial class XKL
	{
		public static string SZ(string text) { return OZ(text); }
	}

	public partial class FrequencyRangeList
	{
		public double Chip_Maximum { get { return Highest; } }
		/// <summary>The ranges from the value up.</summary>
		public FrequencyRangeList KZ(double min) { return new FrequencyRangeList(TrimBelow(min)); }
	}
}

namespace Com.ValmeRix.Timing.Misc
{
	public partial class Units
	{
		public static string BA(double value, int decimals) { return OA(value, decimals); }
		/// <summary>The value with at least min and at most max decimals.</summary>
		public static string OA(double value, int min_decimals, int max_decimals) { return value.ToString("0." + new string('0', min_decimals) + new string('#', Math.Max(0, max_decimals - min_decimals)), System.Globalization.CultureInfo.InvariantCulture); }
	}

	public partial class RationalFraction
	{
		public static RationalFraction OA(Converted value) { return new RationalFraction((double)value); }
		/// <summary>The frequencies with one more.</summary>
		public static IEnumerable<RationalFraction> HF(IEnumerable<RationalFraction> values, RationalFraction value) { return System.Linq.Enumerable.Concat(values, new[] { value }); }
	}
}

namespace Com.ValmeRix.Timing
{
	using Com.ValmeRix.Timing.Misc;

	public static class Si538xShortNameExtensions
	{
		/// <summary>Logs a handled exception.</summary>
		public static void DZ(this Exception ex) { Device.Logging.TimingLogger.OnException("", ex); }
		public static void WZ<T>(this IEnumerable<T> items, Action<T> action) { A.UFL.WZ(items, action); }
		/// <summary>Whether the two frequencies agree to a part in 10^12.</summary>
		public static bool EqApprox(this double a, RationalFraction b) { double d = (double)b; return Math.Abs(a - d) <= 1e-12 * Math.Max(Math.Abs(a), Math.Abs(d)); }
		public static string To_Count_String(this double count, string unit) { return A.TextFunctions.Pluralize(count, unit); }
		public static T HASH_Parse_Enum<T>(this string name) where T : struct { return (T)Enum.Parse(typeof(T), name.Trim(), true); }
		/// <summary>The text as a number; null when it is not one.</summary>
		public static double? HA(this string text) { return A.IBL.PA(text); }
		public static void ForAll<T>(this IEnumerable<T> items, Action<T> action) { foreach (T item in items) action(item); }
		public static string Join_With(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
		/// <summary>The item with the highest key (the latest release by version).</summary>
		public static T Choose<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key) { return items.MaxByValue(key); }
		public static string Id_To_String(this int id) { return id.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		/// <summary>The value as text, with the given number of decimals (all when negative).</summary>
		public static string ToRP(this double value, int decimals) { return decimals < 0 ? value.ToString(System.Globalization.CultureInfo.InvariantCulture) : value.ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture); }
	}
}

namespace Com.ValmeRix.Timing
{
	public static class ExtraExtensionsMethods
	{
		/// <summary>The value held within min and max.</summary>
		public static T Clamp<T>(T min, T value, T max) where T : IComparable<T> { return value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value; }
	}
}
