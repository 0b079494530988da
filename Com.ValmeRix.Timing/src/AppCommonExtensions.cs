using System;
using System.Collections.Generic;
using System.Globalization;

namespace Com.ValmeRix.Timing
{
    /// <summary>The general helpers the main application calls as extension methods.</summary>
    public static class AppCommonExtensions
    {
        public static string String_With_Delimiter(this IEnumerable<string> items, string delimiter) { return string.Join(delimiter, items); }

        /// <summary>The time as the log writes it (SimpleFileLog: hours, minutes, seconds and milliseconds).</summary>
        public static string Log_Timestamp_ToString(this DateTime time) { return time.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture); }

        /// <summary>The messages of the exception and its inner exceptions on one line.</summary>
        public static string Description(this Exception ex) { return ex.As_One_Line_String(); }

        /// <summary>The exception's message with its code (HResult).</summary>
        public static string ToMessageAndCodeString(this Exception ex) { return ex.Message + " (code 0x" + ex.HResult.ToString("X8", CultureInfo.InvariantCulture) + ")"; }

        /// <summary>The amount with its unit, the unit plural unless the amount is one ("3 devices").</summary>
        public static string Units(this double amount, string unit, bool show_amount = true) { return A.TextFunctions.Pluralize(amount, unit, show_amount); }
        public static string Units(this int amount, string unit, bool show_amount = true) { return A.TextFunctions.Pluralize(amount, unit, show_amount); }
    }

    /// <summary>Amounts with their units, as the PTP stack GUI reports counts.</summary>
    public static class HelperPluralize
    {
        public static string To(double amount, string unit, bool show_amount) { return A.TextFunctions.Pluralize(amount, unit, show_amount); }
    }

    /// <summary>Times of day as the design debugger shows them.</summary>
    public static class HelperDateTime
    {
        /// <summary>The time in twelve-hour form with AM or PM (the log view's form).</summary>
        public static string GetAMPM_Format(DateTime time) { return time.ToString("h:mm:ss tt", CultureInfo.InvariantCulture); }
    }

    /// <summary>An error of the timing library whose message carries the details that caused it.</summary>
    [Serializable]
    public class TimingLibException : Exception
    {
        public string Details { get; private set; }

        public TimingLibException(string message, string details)
            : base(string.IsNullOrEmpty(details) ? message : message + Environment.NewLine + details)
        {
            Details = details;
        }
    }

    /// <summary>Exception helpers of the EVB GUI.</summary>
    public static class ExUtils
    {
        /// <summary>The messages of the exception and its inner exceptions, one a line.</summary>
        public static string All_Messages(Exception ex) { return ex.Full_Message(); }
    }
}
