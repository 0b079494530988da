using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Where the program's source tree lies, when it runs from one (GeneralUtils.Repo_Top_Dir).</summary>
    public static class Package
    {
        public static string Repo_Top_Dir { get { return A.GeneralUtils.Repo_Top_Dir; } }

        /// <summary>The program's name and version ("Name v1.2.3"), as the plans it makes record their creator.</summary>
        public static string Version { get { return AppGlobals.Version_String; } }
    }

    /// <summary>A stopwatch that starts on creation when asked.</summary>
    public class Stopwatch : A.StopwatchEx
    {
        public Stopwatch() { }
        public Stopwatch(bool start) : base(start) { }
    }

    /// <summary>The program's log under the name of the engine and report code; LevelDefinitions the colours of each level's rows.</summary>
    public class ULPLog : Log
    {
        public static readonly Dictionary<Com.ValmeRix.Timing.Logging.LogLevel, LogLevelInfo> LevelDefinitions = Make_Level_Definitions();

        static Dictionary<Com.ValmeRix.Timing.Logging.LogLevel, LogLevelInfo> Make_Level_Definitions()
        {
            var result = new Dictionary<Com.ValmeRix.Timing.Logging.LogLevel, LogLevelInfo>();
            foreach (var colors in new A.RPK().Values)
                result[colors.WZ] = new LogLevelInfo { Level = colors.WZ, FontColor = colors.ZZ, BackColor = colors.AZ };
            return result;
        }
    }

    /// <summary>A log level and the colours its rows are shown in.</summary>
    public class LogLevelInfo
    {
        public Com.ValmeRix.Timing.Logging.LogLevel Level;
        public System.Drawing.Color FontColor;
        public System.Drawing.Color BackColor;
    }

    /// <summary>Writes a message to the program's log.</summary>
    public static class MessageLog
    {
        public static void WriteToLog(string message) { Log.Info("{0}", message); }
    }

    /// <summary>An error of a data report, with a formatted message.</summary>
    public class ExhibitorException : FormattedException
    {
        public ExhibitorException(string format, params object[] args) : base(format, args) { }
    }

    public static class StringHelper
    {
        /// <summary>The format filled in, or the format itself when no arguments are given.</summary>
        public static string Format(string format, params object[] args) { return args == null || args.Length == 0 ? format : string.Format(format, args); }
        public static string Repeat(string text, int count) { return count <= 0 ? "" : string.Concat(Enumerable.Repeat(text, count)); }
        public static bool IsBlank(string text) { return string.IsNullOrWhiteSpace(text); }
        public static bool Is_Blank(this string text) { return IsBlank(text); }
    }

    /// <summary>StringHelper.IsBlank as the extension the Si535x frequency edit calls.</summary>
    public static class StringBlankExtensions
    {
        public static bool IsBlank(this string text) { return StringHelper.IsBlank(text); }
    }

    public static class ColorHelper
    {
        /// <summary>The colour as HTML writes it: a name for a named colour, else #RRGGBB.</summary>
        public static string ToHtml(System.Drawing.Color color) { return System.Drawing.ColorTranslator.ToHtml(color); }
    }

    public static class Concatenation
    {
        public static string Join(char separator, IEnumerable<string> items) { return string.Join(separator.ToString(), items); }
        public static string ToConcatenation(this IEnumerable<string> items, string separator) { return string.Join(separator, items); }
    }

    public static class MiscUtil
    {
        /// <summary>Makes the folder, with its parents, unless it is there.</summary>
        public static void EnsureFolderExists(string folder)
        {
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
        }
    }

    /// <summary>Time stamps for file names and text.</summary>
    public static class TimeStamp
    {
        /// <summary>Now as a file name part, to the second: 20240131_142502.</summary>
        public static string GetProjectStamp() { return DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture); }

        /// <summary>Now as text: 2024-01-31 14:25:02.</summary>
        public static string Now_String() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
    }

    public static class MiscNameExtensions
    {
        /// <summary>The value of the first group of each match.</summary>
        public static IEnumerable<string> ToGroupValues(this MatchCollection matches)
        {
            return matches.Cast<Match>().Select(m => m.Groups[1].Value);
        }

        /// <summary>True for a type that can hold null: a class, an interface or a Nullable.</summary>
        public static bool IsNullable(this Type type)
        {
            return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
        }
    }

    public partial class RationalFraction
    {
        /// <summary>The sum of the fractions (zero for none).</summary>
        public static RationalFraction PM(IEnumerable<RationalFraction> fractions)
        {
            RationalFraction sum = new RationalFraction(0);
            foreach (RationalFraction f in fractions)
                sum = sum + f;
            return sum;
        }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    public partial class XmlSerializableClass<T>
    {
        /// <summary>Restore under the name the log manager calls: from a file or a stream.</summary>
        public static T From_String(string Filename) { return Restore(Filename); }
        public static T From_String(System.IO.Stream Stream) { return Restore(Stream); }
        public static T Deserialize(string Filename) { return Restore(Filename); }
        public static T ELZ(string Filename) { return Restore(Filename); }
        /// <summary>The file's XML text.</summary>
        public static string Convert_To_Raw_XML(string Filename) { return Restore_XML(Filename); }
        // The project open dialog's name.
        public static T Load(string Filename) { return Restore(Filename); }
    }

    public partial class RationalFraction
    {
        public static RationalFraction ABS(RationalFraction value) { return Abs(value); }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>One observable value: setting Value to a new value raises PropertyChanged for "Value".</summary>
    [Serializable]
    public class NotifyPropertyChanged<T> : NotifyPropertyChanged
    {
        public NotifyPropertyChanged() { }

        public NotifyPropertyChanged(T value)
        {
            Value = value;
        }

        public T Value
        {
            get { return Get_Property<T>(); }
            set { Set_Property(value); }
        }
    }
}
