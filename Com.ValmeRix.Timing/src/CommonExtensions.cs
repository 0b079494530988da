using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing
{
    /// <summary>The general helpers the device code calls as extension methods.</summary>
    public static class CommonExtensions
    {
        public static void Do<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        public static void Each<T>(this IEnumerable<T> items, Action<T> action) { Do(items, action); }
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action) { Do(items, action); }
        public static void Enumerate<T>(this IEnumerable<T> items, Action<T> action) { Do(items, action); }
        // The Si55xx views' names.
        public static void For_Each<T>(this IEnumerable<T> items, Action<T> action) { Do(items, action); }
        public static void ForEveryItem<T>(this IEnumerable<T> items, Action<T> action) { Do(items, action); }
        public static string Unroll<T>(this IEnumerable<T> items, string separator) { return string.Join(separator, items); }
        /// <summary>The items joined with separator, followed by eol when that is given.</summary>
        public static string ListStrings<T>(this IEnumerable<T> items, string separator = ", ", string eol = "") { return string.Join(separator, items) + eol; }
        /// <summary>The position of item in items by Equals, or -1.</summary>
        public static int Index_of<T>(this IEnumerable<T> items, T item)
        {
            int i = 0;
            foreach (T x in items) { if (Equals(x, item)) return i; i++; }
            return -1;
        }
        public static T Deep_Clone<T>(this T value) { return A.GeneralUtils.DeepClone(value); }
        public static System.Text.StringBuilder AppendLine(this System.Text.StringBuilder sb, string format, params object[] args) { return sb.AppendLine(string.Format(format, args)); }

        /// <summary>True when every bit of flag is set in value (flag combinations such as Standard hold their parts).</summary>
        public static bool In(this Enum value, Enum flag) { return value.HasFlag(flag); }

        /// <summary>The attribute of type T on the enum member value, or null.</summary>
        public static T Attribute<T>(this Enum value) where T : System.Attribute
        {
            var field = value.GetType().GetFields().FirstOrDefault(f => f.IsLiteral && f.GetValue(null).Equals(value));
            return field == null ? null : (T)System.Attribute.GetCustomAttribute(field, typeof(T));
        }

        /// <summary>
        /// The single-bit flags from start on within mask, in bit order (from high to low when
        /// descending).
        /// </summary>
        public static IEnumerable<T> Flag_States<T>(this T start, T mask, bool descending) where T : struct, Enum
        {
            ulong bits = Convert.ToUInt64(mask);
            ulong flag = Convert.ToUInt64(start);
            for (; flag != 0 && (flag & bits) != 0; flag = descending ? flag >> 1 : flag << 1)
                yield return (T)Enum.ToObject(typeof(T), flag);
        }

        public static string F(this string format, params object[] args) { return string.Format(format, args); }
        /// <summary>The largest unsigned value num_bits bits hold.</summary>
        public static ulong DZ(this int num_bits) { return A.BasicTypeEx.MaxUnsigned(num_bits); }
        public static bool Test_Bit(this byte value, int offset) { return A.BasicTypeEx.TestBit(value, offset); }
        public static bool Test_Bit(this ulong value, int offset) { return A.BasicTypeEx.IsBitSet(value, offset); }
        /// <summary>Sets or clears one bit of the byte in place.</summary>
        public static void Set_Bit(ref this byte value, int index, bool set) { A.BasicTypeEx.WriteBit((byte)index, ref value, set); }
        /// <summary>Adds each item's text (an empty text for null).</summary>
        public static void Add_All(this PelsaRel<string> items, IEnumerable values) { foreach (object v in values) items.Add(v == null ? "" : v.ToString()); }
        /// <summary>The value's bytes, least significant first.</summary>
        public static byte[] To_Bytes(this ushort value) { return BitConverter.GetBytes(value); }
        public static byte[] To_Bytes(this uint value) { return BitConverter.GetBytes(value); }
        /// <summary>The chunks of at most chunk_size items from start up to end (exclusive).</summary>
        public static IEnumerable<(int start, int count)> Chunks(this int start, int end, int chunk_size)
        {
            return A.GeneralUtils.SplitIntoChunks(start, end, chunk_size).Select(c => (c.WZ, c.AZ));
        }
        public static string Repeat(this string text, int count) { return A.TextFunctions.Repeat(text, count); }

        /// <summary>"1 warning", "2 warnings"; without the count, only the word.</summary>
        public static string Plural(this int count, string word, bool include_count = true)
        {
            return (include_count ? count + " " : "") + word + (count == 1 ? "" : "s");
        }

        public static string Pluralize(this int count, string word) { return Plural(count, word); }

        public static string AZ(this PelsaRel<string> items, string separator) { return items.K(separator); }
        /// <summary>Adds the formatted line (where the arguments are not all strings).</summary>
        public static void Add(this PelsaRel<string> items, string format, params object[] args) { items.Add(A.TextFunctions.Format(format, args)); }

        public static string Join<T>(this IEnumerable<T> items, string separator = ", ") { return string.Join(separator, items); }
        public static string LZ<T>(this IEnumerable<T> items, string separator) { return A.QGL.LZ(items, separator); }
        public static string CommaPlusSpace<T>(this IEnumerable<T> items) { return string.Join(", ", items); }
        public static string Live_Join<T>(this IEnumerable<T> items, string separator) { return string.Join(separator, items); }
        public static string JoinListToString<T>(this IEnumerable<T> items, string separator = ", ") { return string.Join(separator, items); }
        public static string CommaJoin<T>(this IEnumerable<T> items, string separator = ", ") { return string.Join(separator, items); }
        public static string To_Delimited_String<T>(this IEnumerable<T> items, string separator = ", ") { return string.Join(separator, items); }

        public static string ToDelimitedString<T>(this IEnumerable<T> items, string format, string separator) where T : IFormattable
        {
            return string.Join(separator, items.Select(i => i.ToString(format, CultureInfo.InvariantCulture)));
        }

        public static string ToStr(this double value) { return value.ToString(CultureInfo.InvariantCulture); }
        /// <summary>The property a get_/set_ accessor belongs to (as NotifyPropertyChanged.GetPropertyValue names it).</summary>
        public static string GetPropertyName(this System.Reflection.MethodBase accessor) { return accessor.Name.Substring(accessor.Name.IndexOf('_') + 1); }
        /// <summary>The value with a metric prefix and the given number of significant digits: 0.00123.ToSI(3) is "1.23m".</summary>
        public static string ToSI(this double value, int digits)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value)) return value.ToString(CultureInfo.InvariantCulture);
            string[] prefixes = { "p", "n", "\u00b5", "m", "", "k", "M", "G", "T" };
            int exp3 = Math.Max(-4, Math.Min(4, (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3)));
            double scaled = value / Math.Pow(10, 3 * exp3);
            return scaled.ToString("G" + digits, CultureInfo.InvariantCulture) + prefixes[exp3 + 4];
        }
        public static long RoundToLong(this double value) { return (long)Math.Round(value); }
        /// <summary>A time in seconds with its SI prefix (2 ms), or "Not a Value".</summary>
        public static string SecondsString(this double? value) { return value.HasValue ? Units.GetntValue(value, -1, Units.UnitID.Seconds) : Units.GetntValue(value); }

        public static T ToEnum<T>(this string text) { return (T)Enum.Parse(typeof(T), text, true); }
        public static T ParseEnum<T>(this string text) { return ToEnum<T>(text); }
        public static T Parse_Enum<T>(this string text) { return ToEnum<T>(text); }

        public static T Convert_To<T>(this object value)
        {
            // A nullable target takes null, or the value converted to its underlying type.
            if (value == null) return default(T);
            return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>The exception's type and message.</summary>
        public static string ToStringWithType(this Exception ex) { return ex.GetType().Name + ": " + ex.Message; }

        /// <summary>The exception with its inner exceptions and stack traces.</summary>
        public static string XTrace(this Exception ex) { return ex.ToString(); }
        public static string XToLogString(this Exception ex) { return XTrace(ex); }
        public static string XToString(this Exception ex) { return ex.ToString(); }
        public static string ToFullString(this Exception ex) { return ex.ToString(); }
        public static string ToMessageAndStackString(this Exception ex) { return ex.Message + Environment.NewLine + ex.StackTrace; }

        public static bool Is_Null_Or_Empty(this string text) { return string.IsNullOrEmpty(text); }
        public static bool Is_Not_Null_And_Not_Empty(this string text) { return !string.IsNullOrEmpty(text); }

        /// <summary>The messages of the exception and its inner exceptions, one a line.</summary>
        public static string Full_Message(this Exception ex) { return Core.Misc.Utils.Get_Inner_Exceptions_Messages(ex); }
        /// <summary>The messages of the exception and its inner ones on one line.</summary>
        public static string As_One_Line_String(this Exception ex) { return Full_Message(ex).Replace(Environment.NewLine, " "); }
        public static string To_String_Ex(this Exception ex) { return Full_Message(ex); }
        public static string GetMessageEx(this Exception ex) { return Full_Message(ex); }
        public static string XX(this Exception ex) { return Full_Message(ex); }

        /// <summary>The value's low num_bits bits: a negative value in two's complement.</summary>
        public static ulong TwosComplimentUnsigned(this long value, int num_bits)
        {
            return num_bits >= 64 ? (ulong)value : (ulong)value & ((1UL << num_bits) - 1);
        }

        /// <summary>The number of one bits.</summary>
        public static int Count_Num_Bits(this ulong value) { int n = 0; for (; value != 0; value &= value - 1) n++; return n; }
        public static int NumOneBits(this ulong value) { return Count_Num_Bits(value); }

        /// <summary>The value with bits hi..lo replaced by the low bits of bits.</summary>
        public static ulong SetBits(this ulong value, int hi_bit_index, int lo_bit_index, ulong bits)
        {
            int width = hi_bit_index - lo_bit_index + 1;
            ulong mask = (width >= 64 ? ulong.MaxValue : (1UL << width) - 1) << lo_bit_index;
            return (value & ~mask) | ((bits << lo_bit_index) & mask);
        }

        public static bool Is(this RationalFraction value, RationalFraction other) { return value == other; }
        public static bool IsNot(this RationalFraction value, RationalFraction other) { return value != other; }

        // Text formatting under the other names the device code calls.
        public static string Format(this string format, params object[] args) { return A.TextFunctions.Format(format, args); }
        public static string AFormat(this string format, params object[] args) { return A.TextFunctions.Format(format, args); }
        public static string FormatWith(this string format, params object[] args) { return A.TextFunctions.Format(format, args); }
        public static string GZ(this string format, params object[] args) { return A.TextFunctions.Format(format, args); }
        public static string S(this string format, params object[] args) { return A.TextFunctions.Format(format, args); }
        public static string f(this string format, params object[] args) { return A.TextFunctions.Format(format, args); }
        public static string _(this string format, params object[] args) { return A.TextFunctions.Format(format, args); }
        /// <summary>Each item put into item_format as {0} (with arg as {1}), the results joined with separator.</summary>
        public static string Fmt_Join<T>(this string item_format, object arg, string separator, IEnumerable<T> items)
        {
            return string.Join(separator, items.Select(item => string.Format(item_format, item, arg)));
        }
        /// <summary>The text repeated count times.</summary>
        public static string Dup(this string text, int count) { return A.TextFunctions.Repeat(text, count); }
        public static string Wordwrap(this string text, int width) { return StringUtils.Word_Wrap(text, width); }
        /// <summary>The text with its line breaks replaced by spaces.</summary>
        public static string RemoveNewlines(this string text) { return System.Text.RegularExpressions.Regex.Replace(text ?? "", "\r\n|\n|\r", " "); }
        /// <summary>then(text) for a text with characters in it; an empty or null text stays empty.</summary>
        public static string If_Any_Then(this string text, Func<string, string> then) { return string.IsNullOrEmpty(text) ? "" : then(text); }
        /// <summary>Writes the formatted message to the log as an error.</summary>
        public static void Log_Error(this string format, params object[] args) { Log.Error(format, args); }
        /// <summary>Writes the message and the exception to the log as an error (the source names the caller only).</summary>
        public static void LogEx(this object source, string message, Exception ex) { Misc.Log.Error(ex, "{0}", message); }

        // Enum texts.
        public static T EK<T>(this string text, bool ignore_case = false) { return (T)Enum.Parse(typeof(T), text.Trim(), ignore_case); }
        public static T To<T>(this string text) { return ToEnum<T>(text); }
        public static T To_Enum<T>(this string text) { return ToEnum<T>(text); }
        public static T Parse<T>(this string text) { return ToEnum<T>(text); }
        public static T Parse_Value<T>(this string text) { return ToEnum<T>(text); }
        /// <summary>The enum values of a separated list ("A,B"); a null or empty text gives none.</summary>
        public static IEnumerable<T> SplitEnum<T>(this string text, char separator) where T : struct
        {
            return (text ?? "").Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).Select(s => ToEnum<T>(s.Trim())).ToList();
        }
        /// <summary>A number as the register maps write it: 0x hex, 0b binary, hex when it holds A-F, else decimal.</summary>
        public static ulong PARSE(this string text) { return NumberUtils.Parse_Number(text); }

        /// <summary>The value under key, or the default value where the key has none.</summary>
        public static TValue QZ<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key) { return global::A.ClassExtensions.GetValueOrDefault(dict, key); }

        // Lists of texts.
        public static string Separated_List(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        public static string To_Comma_Delim_String(this IEnumerable<string> items) { return string.Join(", ", items); }
        public static string ToSingleLineListString(this IEnumerable<string> items) { return string.Join(", ", items); }
        public static string ToStringForSettingFile(this IEnumerable<int> items) { return string.Join(", ", items); }
        /// <summary>The items joined with separator (IEnumerable has no ToString taking a separator).</summary>
        public static string ToString<T>(this IEnumerable<T> items, string separator) { return string.Join(separator, items); }
        /// <summary>Each item in double quotes, comma separated.</summary>
        public static string QQuoted(this IEnumerable<string> items) { return string.Join(", ", items.Select(s => "\"" + s + "\"")); }
        /// <summary>Each item in single quotes, comma separated.</summary>
        public static string Qs(this IEnumerable<string> items) { return string.Join(", ", items.Select(s => "'" + s + "'")); }
        public static IEnumerable<List<T>> Combinations_Of_N_Items<T>(this IEnumerable<T> items, int count) { return A.EnumerableExtension.Combinations(items, count); }
        /// <summary>The position of the first item that matches, or -1.</summary>
        public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> match) { return items.IndexWhere(match); }
        public static string ToMultiLineString(this MessageList messages) { return string.Join(Environment.NewLine, messages); }
        /// <summary>A check-sum of the text (its UTF-8 bytes), in hex.</summary>
        public static string Checksum(this System.Text.StringBuilder sb) { return A.GeneralUtils.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(sb.ToString())).ToString("X8"); }

        // Numbers.
        /// <summary>The value rounded to decimals places (the measured values' printed form).</summary>
        public static double FormatLine(this double value, int decimals) { return Math.Round(value, decimals); }
        public static double ToRounded(this double value, int decimals) { return Math.Round(value, decimals); }
        public static double FL(this double value) { return Math.Floor(value); }
        /// <summary>The value without trailing zeros in its decimals.</summary>
        public static string ToStringTrimNull(this double value) { return value.ToString("0.##########", CultureInfo.InvariantCulture); }
        public static string To_String(this double value) { return value.ToString(CultureInfo.InvariantCulture); }
        /// <summary>The value with decimals places; null or NaN gives the empty text.</summary>
        public static string Dbl_Str(this double? value, int decimals) { return Units.GetntValue(value, decimals); }
        /// <summary>The value in volts (or mV) with decimals places.</summary>
        public static string Volt_Str(this double? value, int decimals) { return Units.GetVolt(value, decimals); }
        /// <summary>The value in amperes (or mA) with decimals places.</summary>
        public static string Amp_Str(this double? value, int decimals) { return Units.GetAmp(value, decimals); }
        /// <summary>The remainder of value / modulus, from 0 to modulus - 1 also for a negative value.</summary>
        public static uint Mod(this int value, int modulus) { return (uint)(((value % modulus) + modulus) % modulus); }
        public static RationalFraction ToRationalFraction(this int value) { return new RationalFraction(value); }
        public static byte To_Byte(this int value) { return Convert.ToByte(value); }
        public static ulong Convert_To_UInt64(this object value) { return Convert.ToUInt64(value, CultureInfo.InvariantCulture); }
        /// <summary>Whether bit index of value is set.</summary>
        public static bool Get(this ulong value, int index) { return A.BasicTypeEx.IsBitSet(value, index); }
        /// <summary>The per-unit value (f x 10^6) and its unit label.</summary>
        public static Tuple<RationalFraction, string> ToPpmStringTuple(this RationalFraction value, int max_decimal_places) { return Tuple.Create(value * 1000000, "ppm"); }

        // Bits of a byte (the port expanders' pins).
        public static bool Test(this byte value, int index) { return A.BasicTypeEx.TestBit(value, index); }
        public static bool TB(this byte value, int index) { return A.BasicTypeEx.TestBit(value, index); }
        /// <summary>The value with bit index set or cleared.</summary>
        public static byte SB(this byte value, int index, bool set) { Set_Bit(ref value, index, set); return value; }
        public static byte Set_Bit(this byte value, int index) { return SB(value, index, true); }
        /// <summary>The flags with the given flag bits set or cleared (the hitless switching standards' choice).</summary>
        public static T Set_Bit<T>(this T flags, T bits, bool set) where T : struct, Enum
        {
            long value = Convert.ToInt64(flags), mask = Convert.ToInt64(bits);
            return (T)Enum.ToObject(typeof(T), set ? value | mask : value & ~mask);
        }
        public static byte Clear_Bit(this byte value, int index) { return SB(value, index, false); }

        // Bytes as the MCU sends and takes them: the most significant byte first.
        public static ulong ToUint64(this byte[] bytes) { ulong v = 0; foreach (byte b in bytes) v = (v << 8) | b; return v; }
        public static uint ToUint(this byte[] bytes) { return (uint)ToUint64(bytes); }
        public static uint ToUint32(this byte[] bytes) { return (uint)ToUint64(bytes); }
        public static ushort ToUint16(this byte[] bytes) { return (ushort)ToUint64(bytes); }
        public static byte[] ToBytes(this uint value) { return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }
        public static string ToHex(this byte[] bytes, HexFormat format) { return A.BasicTypeEx.ToHexString(format, bytes); }
        public static string ToHexString(this byte[] bytes) { return A.BasicTypeEx.ToHexString(bytes); }
        public static string To_String(this byte[] bytes) { return A.BasicTypeEx.ToHexString(bytes); }
        public static string To_List_String(this byte[] bytes) { return A.BasicTypeEx.ToHexString(HexFormat.CoderCommaSeparatedList, bytes); }
        public static byte[] Sub_Array(this byte[] bytes, int start, int count) { return bytes.SubArray(start, count); }
        /// <summary>The bytes from first to last (both included).</summary>
        public static IEnumerable<byte> Sub_Range(this byte[] bytes, int first, int last) { return bytes.Skip(first).Take(last - first + 1); }
        public static ushort[] To_Ushort(this byte[] bytes) { return bytes.Select(b => (ushort)b).ToArray(); }
        public static ulong Sum(this IEnumerable<ushort> values) { ulong sum = 0; foreach (ushort v in values) sum += v; return sum; }

        // Other values as text.
        public static string ToYN(this bool value) { return value ? "Y" : "N"; }
        public static string To_C_sharp_Logical(this bool value) { return value ? "true" : "false"; }
        public static SignalState ToSignalState(this bool value) { return value ? SignalState.Logic1 : SignalState.Logic0; }
        public static SignalState ToSignalState(this bool? value) { return ToSignalState(value == true); }
        public static string To_HMS_String(this DateTime time) { return time.ToString("HH:mm:ss", CultureInfo.InvariantCulture); }
        public static string To_File_Extension(this LineOutputFormat format) { return LineOutput.File_Extension(format); }

        // Exceptions.
        public static string Describe(this Exception ex) { return ToStringWithType(ex); }
        public static string XGetFullMessage(this Exception ex) { return Full_Message(ex); }
        public static string To_String(this Exception ex) { return Full_Message(ex); }
        /// <summary>The exception with its inner exceptions and stack traces.</summary>
        public static string To_Full_String(this Exception ex) { return ex.ToString(); }
        /// <summary>Writes the message and the exception to the log as a debug entry.</summary>
        public static void DebugLog(this Exception ex, string message) { Log.Debug("{0}: {1}", message, ToStringWithType(ex)); }
        /// <summary>Writes the message and the exception to the log as a warning.</summary>
        public static void Warn(this Exception ex, string message) { Log.Warning("{0}: {1}", message, ToStringWithType(ex)); }

        // Resources.
        /// <summary>The manifest resource of that name; a missing one throws.</summary>
        public static System.IO.Stream Open_Resource_Stream(this System.Reflection.Assembly assembly, string name)
        {
            var stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
                throw new System.IO.FileNotFoundException("Resource not found in " + assembly.GetName().Name, name);
            return stream;
        }

        /// <summary>The manifest resource at path ("/Resources/x.y" is the resource whose name ends in ".Resources.x.y").</summary>
        public static System.IO.Stream Embedded_Resource_Stream(this System.Reflection.Assembly assembly, string path)
        {
            string suffix = path.Replace('/', '.').Replace('\\', '.');
            if (!suffix.StartsWith(".")) suffix = "." + suffix;
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => ("." + n).EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            return Open_Resource_Stream(assembly, name ?? path);
        }

        // The Si5332 family's names.
        public static ulong Set_Bits(this ulong value, int hi_bit_index, int lo_bit_index, ulong bits) { return SetBits(value, hi_bit_index, lo_bit_index, bits); }
        public static RationalFraction MHz(this int value) { return new RationalFraction(value) * 1000000; }
        public static T As<T>(this int value) where T : struct { return (T)Enum.ToObject(typeof(T), value); }
        public static bool Is_Not_NullOrEmpty(this string text) { return !string.IsNullOrEmpty(text); }
        public static string FoldToString(this IEnumerable<string> items) { return string.Join(", ", items); }
        public static string XMessage(this Exception ex) { return Full_Message(ex); }
        // The EVB GUI's names for an exception's texts and its report to the log.
        public static string ToString_With_Cleaned_Stacktrace(this Exception ex) { return XTrace(ex); }
        public static string Cascade_Message(this Exception ex) { return Full_Message(ex); }
        public static string Detailed_Exception_Message(this Exception ex) { return XTrace(ex); }
        public static void Report(this Exception ex, string format, params object[] args) { Com.ValmeRix.Timing.Misc.Log.Error(ex, format, args); }
        /// <summary>The text and a line end (the settings editor's file writer).</summary>
        public static void Write2N(this System.IO.TextWriter writer, string text) { writer.WriteLine(text); }
        public static bool Test_Bit(this uint value, int offset) { return Test_Bit((ulong)value, offset); }
        /// <summary>The largest value of num_bits bits.</summary>
        public static ulong Max_Value(this int num_bits) { return Misc.BitUtils.Get_Max_Unsigned_Value(num_bits); }
        /// <summary>The number written in hex (0x...) or decimal.</summary>
        public static ulong AsUInt64(this string text)
        {
            text = text.Trim();
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToUInt64(text.Substring(2), 16) : ulong.Parse(text, CultureInfo.InvariantCulture);
        }
        /// <summary>True when a value of the type can be stored in the target type.</summary>
        public static bool Is_Assignable_To(this Type type, Type target) { return A.GeneralUtils.IsAssignableTo(type, target); }

        /// <summary>The items' texts joined by the separator (a list of any items).</summary>
        public static string ToDelimitedString(this IEnumerable items, string separator) { return string.Join(separator, items.Cast<object>()); }
        /// <summary>A frequency in Hz with a metric prefix and decimals places ("10 kHz", "1.5 MHz"; the chart labels).</summary>
        public static string ToString_Freq_Pretty(this double value, int decimals) { return Units.GetHertz(value, decimals); }

        public static string Join_Strings(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
        public static bool Is_Not_Empty(this string text) { return !string.IsNullOrEmpty(text); }
    }

    /// <summary>Formatted lines added to a list of texts (kept apart: a member named A would hide namespace A).</summary>
    public static class PelsaRelTextExtensions
    {
        /// <summary>Adds the formatted line (the CSV rows' cells).</summary>
        public static void A(this PelsaRel<string> items, string format, params object[] args) { items.Add(global::A.TextFunctions.Format(format, args)); }
        public static void Append(this PelsaRel<string> items, string format, params object[] args) { items.Add(global::A.TextFunctions.Format(format, args)); }
    }

    /// <summary>System.ApplicationException with the formatted message the device code passes it.</summary>
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message) { }
        public ApplicationException(string message, Exception innerException) : base(message, innerException) { }
        public ApplicationException(string format, params object[] args) : base(string.Format(format, args)) { }
        public ApplicationException(Exception innerException, string message) : base(message, innerException) { }
        public ApplicationException(Exception innerException, string format, params object[] args) : base(string.Format(format, args), innerException) { }
    }

    /// <summary>Display settings of the register-setting texts.</summary>
    public static class ScgText
    {
        /// <summary>Show settings by their engineering names instead of their display names.</summary>
        public static bool Force_Engineering_Setting_Names_Visible;
    }

    public static class StringFormat
    {
        public static string Invariant(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }
    }

    /// <summary>The exceptions the device code throws: a formatted message, with or without an inner exception.</summary>
    public class TimingException : FormattedException
    {
        public TimingException(string message) : base(message) { }
        public TimingException(string format, params object[] args) : base(format, args) { }
        public TimingException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    public class CriticalProgramException : TimingException
    {
        public CriticalProgramException(string message) : base(message) { }
        public CriticalProgramException(string format, params object[] args) : base(format, args) { }
        public CriticalProgramException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    public class AppException : TimingException
    {
        public AppException(string message) : base(message) { }
        public AppException(string format, params object[] args) : base(format, args) { }
        public AppException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    public class DesignException : TimingException
    {
        public DesignException(string message) : base(message) { }
        public DesignException(string format, params object[] args) : base(format, args) { }
        public DesignException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    public class AGException : TimingException
    {
        public AGException(string message) : base(message) { }
        public AGException(string format, params object[] args) : base(format, args) { }
        public AGException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    public class AGLException : TimingException
    {
        public AGLException(string message) : base(message) { }
        public AGLException(string format, params object[] args) : base(format, args) { }
        public AGLException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    public class BradeVanException : TimingException
    {
        public BradeVanException(string message) : base(message) { }
        public static string Extended_Message(Exception ex) { return ex.Full_Message(); }
        public BradeVanException(string format, params object[] args) : base(format, args) { }
        public BradeVanException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    /// <summary>The text builder under the name the device code uses.</summary>
    public class MyStringBuilder : A.TextBuilder
    {
    }
}
