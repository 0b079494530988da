using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing
{
    /// <summary>The general helpers the device parts call as extension methods.</summary>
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
            var field = value.GetType().GetField(value.ToString());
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
        public static string ToMessageAndStackString(this Exception ex) { return ex.Message + Environment.NewLine + ex.StackTrace; }

        public static bool Is_Null_Or_Empty(this string text) { return string.IsNullOrEmpty(text); }
        public static bool Is_Not_Null_And_Not_Empty(this string text) { return !string.IsNullOrEmpty(text); }

        /// <summary>The messages of the exception and its inner exceptions, one a line.</summary>
        public static string Full_Message(this Exception ex) { return Core.Misc.Utils.Get_Inner_Exceptions_Messages(ex); }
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
    }

    /// <summary>System.ApplicationException with the formatted message the parts pass it.</summary>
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

    /// <summary>The exceptions the device parts throw: a formatted message, with or without an inner exception.</summary>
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

    /// <summary>The text builder under the name the device parts use.</summary>
    public class MyStringBuilder : A.TextBuilder
    {
    }
}
