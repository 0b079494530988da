using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The program's log (Log) under the name the log window uses: ALL_MESSAGE is every entry
    /// written, Level_Colors the colours each level is shown in.
    /// </summary>
    public class SiLog : Log
    {
        public struct Colors
        {
            public System.Drawing.Color Foreground;
            public System.Drawing.Color Background;
        }

        public static readonly Dictionary<LogLevel, Colors> Level_Colors =
            Logger.LevelColors.ToDictionary(kv => kv.Key, kv => new Colors { Foreground = kv.Value.ForeColor, Background = kv.Value.BackColor });

        public static event EventHandler<LogEntry> ALL_MESSAGE
        {
            add { Logger.EntryLogged += value; }
            remove { Logger.EntryLogged -= value; }
        }
    }

    /// <summary>Exceptions as text: their messages, or the messages with the stack traces.</summary>
    public static class PrintUtils
    {
        public static string PrintException(Exception ex) { return A.GeneralUtils.GetExceptionMessages(ex); }
        public static string PrintStackTrace(Exception ex) { return A.GeneralUtils.GetExceptionDetails(ex); }
    }

    /// <summary>A table file written line by line (tab-separated or CSV), each line a row of cells.</summary>
    public class CSVFileWriter : ExtendedListLogger
    {
        public CSVFileWriter(string path, LineOutputFormat format) : base(path, format) { }

        public void Write_Line(params object[] cells) { WriteRow((IList)cells); }
        public void Write_Line(LogLevel level, params object[] cells) { WriteRow(level, (IList)cells); }
    }

    /// <summary>An exception that the program goes on after: it is written to the log.</summary>
    public static class ExceptionHandler
    {
        public static void Handle(Exception ex, string format, params object[] args) { Log.Error(ex, format, args); }
    }

    public static class MoreMath
    {
        public static double Round(double value, int decimal_places) { return Math.Round(value, decimal_places); }

        /// <summary>The value rounded to the given number of significant digits (1234.5, 2 gives 1200).</summary>
        public static double Round_Significant(double value, int digits)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value;
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(value))) + 1 - digits);
            return Math.Round(value / scale) * scale;
        }
    }

    /// <summary>The metric prefixes (the Units table) as the time entry fields read and write them.</summary>
    public static class PrefixUtils
    {
        public static Units.JKL Prefixes { get { return Units.Prefix; } }

        /// <summary>Seconds with the largest prefix that leaves a number of at least 1: 1.09e-8 gives "10.9ns".</summary>
        public static string SecToString(double value)
        {
            Units.DKL scaled = Units.GetPrefix(value);
            return scaled.Value.ToString("g4", CultureInfo.InvariantCulture) + scaled.Prefix.Name + "s";
        }
    }
}
