using System;
using System.Collections.Generic;
using System.Globalization;

namespace Com.ValmeRix.Timing
{
    /// <summary>The general helpers the Si538x device code calls as extension methods.</summary>
    public static class Si538xCommonExtensions
    {
        /// <summary>Whether bit index of the byte is set.</summary>
        public static bool Bit(this byte value, int index) { return value.Test_Bit(index); }

        /// <summary>The bits msb down to lsb of the byte, shifted down.</summary>
        public static byte GetBits(this byte value, int msb, int lsb) { return (byte)((value >> lsb) & ((1 << (msb - lsb + 1)) - 1)); }

        public static double RoundOff(this double value) { return Math.Round(value); }
        public static uint To_Uint(this double value) { return (uint)value; }

        /// <summary>In exponent form; digits below zero leave the digits to the format.</summary>
        public static string FormatE(this double value, int digits = -1) { return value.ToString(digits < 0 ? "E" : "E" + digits, CultureInfo.InvariantCulture); }

        /// <summary>The value as text, or empty text for none.</summary>
        public static string NullableDoubleToString(this double? value) { return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : ""; }

        public static string To_String(this bool value) { return value.ToString(); }

        /// <summary>The text's characters, two hex digits each (the DUT tester shows the design ID so); empty text for none.</summary>
        public static string To_HEX_String(this string value) { return value == null ? "" : string.Concat(System.Linq.Enumerable.Select(value, c => ((int)c).ToString("X2"))); }

        /// <summary>The text as shown, empty text for none.</summary>
        public static string To_Display_String(this string value) { return value ?? ""; }

        public static string Listify(this IEnumerable<string> items, string delimiter = ", ") { return string.Join(delimiter, items); }
        public static string join(this IEnumerable<string> items, string delimiter) { return string.Join(delimiter, items); }
        public static string ToDelimitedString<T>(this IEnumerable<T> items, string separator) { return string.Join(separator, items); }
        public static string ToLine<T>(this IEnumerable<T> items, string separator = ", ") { return string.Join(separator, items); }
        public static string ToYesNo(this bool value) { return A.GeneralUtils.FormatYesNo(value); }

        public static string YMD_HMS(this DateTime time) { return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
        public static string ToYMD(this DateTime time) { return time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }

        /// <summary>The text broken between words into lines of at most width characters, joined by newline.</summary>
        public static string Wrap(this string text, string newline, int width) { return StringUtils.Word_Wrap(text, width).Replace(Environment.NewLine, newline); }

        public static void Log(this Exception ex, string format, params object[] args) { Misc.Log.Error(ex, format, args); }
        public static string Formatted(this string format, params object[] args) { return string.Format(format, args); }
        public static T GetEnum<T>(this string name) where T : struct { return (T)Enum.Parse(typeof(T), name.Trim(), true); }
        public static T EnumParseEx<T>(this string name) where T : struct { return (T)Enum.Parse(typeof(T), name.Trim(), true); }
        public static TValue Get_Value<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) { TValue value; return dictionary.TryGetValue(key, out value) ? value : default(TValue); }
        public static Misc.RationalFraction Maximum(this IEnumerable<Misc.RationalFraction> values) { return System.Linq.Enumerable.Max(values); }
        /// <summary>A frequency (a bandwidth, a phase detector rate) in hertz as the plans show it, to max_decimal_places.</summary>
        public static string To_Display_String(this double? value, int max_decimal_places = 16) { return value.HasValue ? value.Value.To_Display_String(max_decimal_places) : ""; }
        public static string To_Display_String(this double value, int max_decimal_places = 16) { return Device.Misc.DeviceExtensionMethods.ToFreqString(new Misc.RationalFraction(value), Misc.RationalFraction.FormatMode.Decimal, Misc.RationalFraction.HOL.Limit_To_Max_Decimal_Places, max_decimal_places); }
        public static string ToFreqString(this double value) { return Device.Misc.DeviceExtensionMethods.ToFreqString(new Misc.RationalFraction(value)); }
        public static string ToFreqString(this double? value) { return value.HasValue ? value.Value.ToFreqString() : Device.Misc.DeviceExtensionMethods.ToFreqString(null); }

        public static double MHz(this double value) { return value * 1e6; }
        public static double kHz(this double value) { return value * 1e3; }
        public static double kHz(this int value) { return value * 1e3; }
            // Value formats the Si538x output formats, PLL and delay settings print.
        public static string ToVoltageString(this double value) { return Misc.Units.GetUnitValue(value, Misc.Units.UnitID.Volt); }
        public static string ToResistance(this double value) { return Misc.Units.GetUnitValue(value, Misc.Units.UnitID.Ohm); }
        /// <summary>With the given decimals; -1 leaves the value unrounded.</summary>
        public static string ToResistance(this double value, int precision) { return Misc.Units.GetUnitValue(value, precision, Misc.Units.UnitID.Ohm); }
        public static string ToFrequencyString(this double? value) { return value.ToFreqString(); }
        public static string ToCSVString(this IEnumerable<double> values) { return string.Join(", ", System.Linq.Enumerable.Select(values, v => v.ToString(CultureInfo.InvariantCulture))); }
        public static string To_Fixed_String(this double value, int decimals) { return value.ToString("F" + decimals, CultureInfo.InvariantCulture); }
        public static string Str(this double value) { return value.ToString(CultureInfo.InvariantCulture); }
        public static double RoundTo(this double value, int decimals) { return Math.Round(value, decimals); }
        public static double Round_To_Digits(this double value, int decimals) { return Math.Round(value, decimals); }
        public static double RoundedToNearestInteger(this double value) { return Math.Round(value, MidpointRounding.AwayFromZero); }
        /// <summary>The value rounded to the nearest multiple of step.</summary>
        public static double NRoundedToNearest(this double value, double step) { return Math.Round(value / step, MidpointRounding.AwayFromZero) * step; }

        /// <summary>In engineering notation: a power of ten that is a multiple of three, with sig_figs significant digits.</summary>
        public static string EngineeringFormat(this double value, int sig_figs)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value)) return value.ToString(CultureInfo.InvariantCulture);
            int exp = (int)Math.Floor(Math.Log10(Math.Abs(value)));
            int eng = (int)Math.Floor(exp / 3.0) * 3;
            double mantissa = value / Math.Pow(10, eng);
            int decimals = Math.Max(0, sig_figs - 1 - (exp - eng));
            string text = Math.Round(mantissa, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture);
            return eng == 0 ? text : text + "e" + eng;
        }

        public static string Format_With(this string format, params object[] args) { return string.Format(format, args); }
        public static string Wrap_Text(this string text, int width) { return StringUtils.Word_Wrap(text, width); }
        public static string ToStringBlockWrapped(this string text, int width) { return StringUtils.Word_Wrap(text, width); }
        /// <summary>Line ends as plain newlines, for comparing texts.</summary>
        public static string RegularizeLineEndings(this string text) { return text.Replace("\r\n", "\n").Replace("\r", "\n"); }
        /// <summary>Plain newlines back to the platform's line end.</summary>
        public static string RestoreLineEndings(this string text) { return text.Replace("\n", Environment.NewLine); }
        public static T ToEnumByName<T>(this string name) where T : struct { return (T)Enum.Parse(typeof(T), name, true); }
        /// <summary>A number in hex (0x...) or decimal.</summary>
        public static uint Decode_UInt32(this string text)
        {
            text = text.Trim();
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToUInt32(text.Substring(2).Trim(), 16) : uint.Parse(text, CultureInfo.InvariantCulture);
        }
        /// <summary>The bits msb down to lsb of the byte, in place.</summary>
        public static byte Mask(this byte value, int msb, int lsb) { return (byte)(value & (((1 << (msb - lsb + 1)) - 1) << lsb)); }
        public static bool ValueAtBitIsSet(this uint value, int bit) { return ((value >> bit) & 1) != 0; }
        /// <summary>The position of the first item that matches, -1 when none does.</summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> match)
        {
            int i = 0;
            foreach (var item in items) { if (match(item)) return i; i++; }
            return -1;
        }
        /// <summary>The texts joined with the separator (the Si538x views' lists of names; ", " when none is given).</summary>
        public static string ToCSV(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        public static string ToQSV(this IEnumerable<string> items, string separator = ", ") { return string.Join(separator, items); }
        /// <summary>The position of the item, -1 when it is not there.</summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item) { return Misc.Extensions.IndexOfItem(items, item); }
        public static T To_Enum<T>(this string text, bool case_insensitive) where T : struct { return Misc.EnumHelper.To_Enum<T>(case_insensitive, text); }
        // Sequence helpers the Si538x designs, plans and reports call.
        public static void Apply<T>(this IEnumerable<T> items, Action<T> action) { foreach (var item in items) action(item); }
        public static void Foreach<T>(this IEnumerable<T> items, Action<T> action) { foreach (var item in items) action(item); }
        /// <summary>The item with the largest key (the first of equal ones); throws on an empty sequence.</summary>
        public static T MaxByValue<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key)
        {
            var comparer = Comparer<TKey>.Default;
            bool any = false;
            T best = default(T);
            TKey best_key = default(TKey);
            foreach (var item in items)
            {
                var k = key(item);
                if (!any || comparer.Compare(k, best_key) > 0) { best = item; best_key = k; any = true; }
            }
            if (!any) throw new InvalidOperationException("Sequence contains no elements");
            return best;
        }
        public static T Find<T>(this IEnumerable<T> items, Func<T, bool> match) { return System.Linq.Enumerable.FirstOrDefault(items, match); }
        public static T SingleByPredicateElseNullCondition<T>(this IEnumerable<T> items, Func<T, bool> match) { return System.Linq.Enumerable.SingleOrDefault(items, match); }
        /// <summary>The list with count more default entries.</summary>
        public static List<T> Fill<T>(this List<T> list, int count) { for (int i = 0; i < count; i++) list.Add(default(T)); return list; }
        public static IEnumerable<int> Indices<T>(this IList<T> list) { return System.Linq.Enumerable.Range(0, list.Count); }
        /// <summary>Every choice of k items, in list order.</summary>
        public static IEnumerable<IEnumerable<T>> Combinations<T>(this IEnumerable<T> items, int k)
        {
            var list = new List<T>(items);
            if (k == 0) { yield return new T[0]; yield break; }
            for (int i = 0; i <= list.Count - k; i++)
            {
                foreach (var rest in Combinations(list.GetRange(i + 1, list.Count - i - 1), k - 1))
                {
                    var choice = new List<T> { list[i] };
                    choice.AddRange(rest);
                    yield return choice;
                }
            }
        }
        public static string Cat(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        public static string Join_To_String(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        /// <summary>"a, b and c".</summary>
        public static string ConjunctionList(this IEnumerable<string> items) { return Word_List(items, "and"); }
        /// <summary>"a, b or c".</summary>
        public static string Join_As_Or_List(this IEnumerable<string> items) { return Word_List(items, "or"); }
        private static string Word_List(IEnumerable<string> items, string conjunction)
        {
            var list = new List<string>(items);
            if (list.Count <= 1) return string.Join("", list);
            return string.Join(", ", list.GetRange(0, list.Count - 1)) + " " + conjunction + " " + list[list.Count - 1];
        }
        public static string ToLongString(this Exception ex) { return ex.ToString(); }
        // Instance forms of RationalFraction's static operations, as the Si538x plans call them.
        public static Misc.RationalFraction Abs(this Misc.RationalFraction value) { return Misc.RationalFraction.Abs(value); }
        public static bool EQ(this Misc.RationalFraction a, Misc.RationalFraction b) { return Misc.RationalFraction.EQ(a, b); }
        public static Misc.RationalFraction Divide(this Misc.RationalFraction value, Misc.RationalFraction divisor) { return Misc.RationalFraction.Divide(value, divisor); }
        /// <summary>The value in the unit, as the unit's table formats it.</summary>
        public static string To(this Misc.RationalFraction value, Misc.Units.UnitID unit) { return Misc.Units.GetUnitValue((double?)value, unit); }
    }
}
