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

        public static string Repeat(this string text, int count) { return A.TextFunctions.Repeat(text, count); }

        /// <summary>"1 warning", "2 warnings"; without the count, only the word.</summary>
        public static string Plural(this int count, string word, bool include_count = true)
        {
            return (include_count ? count + " " : "") + word + (count == 1 ? "" : "s");
        }

        public static string Join<T>(this IEnumerable<T> items, string separator = ", ") { return string.Join(separator, items); }
        public static string CommaJoin<T>(this IEnumerable<T> items) { return string.Join(", ", items); }
        public static string To_Delimited_String<T>(this IEnumerable<T> items, string separator = ", ") { return string.Join(separator, items); }

        public static string ToDelimitedString<T>(this IEnumerable<T> items, string format, string separator) where T : IFormattable
        {
            return string.Join(separator, items.Select(i => i.ToString(format, CultureInfo.InvariantCulture)));
        }

        public static string ToStr(this double value) { return value.ToString(CultureInfo.InvariantCulture); }

        public static T ToEnum<T>(this string text) { return (T)Enum.Parse(typeof(T), text, true); }

        public static T Convert_To<T>(this object value) { return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); }

        /// <summary>The exception's type and message.</summary>
        public static string ToStringWithType(this Exception ex) { return ex.GetType().Name + ": " + ex.Message; }

        /// <summary>The exception with its inner exceptions and stack traces.</summary>
        public static string XTrace(this Exception ex) { return ex.ToString(); }

        public static bool Is(this RationalFraction value, RationalFraction other) { return value == other; }
        public static bool IsNot(this RationalFraction value, RationalFraction other) { return value != other; }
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
        public BradeVanException(string format, params object[] args) : base(format, args) { }
        public BradeVanException(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
    }

    /// <summary>The text builder under the name the device parts use.</summary>
    public class MyStringBuilder : A.TextBuilder
    {
    }
}
