using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The XML file serializer (A.XmlFileSerializer) under the name and calls the design code uses.</summary>
    public class XmlFileSerializer<T> : A.XmlFileSerializer<T>
    {
        public XmlFileSerializer(bool includeSubtypes) : base(includeSubtypes) { }

        /// <summary>Whether the file may hold a class derived from T (IncludeSubtypes); set before the first read.</summary>
        public bool Can_Deserialize_Derived_Classes { get { return IncludeSubtypes; } set { IncludeSubtypes = value; } }

        public T Load(Stream stream) { return Read(stream); }
    }

    /// <summary>Reads XML files of T, each file once: a second read of the same path gives the object read first.</summary>
    public class SerializableStructCache<T> : A.XmlFileSerializer<T>
    {
        readonly Dictionary<string, T> cache = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

        public SerializableStructCache(bool includeSubtypes) : base(includeSubtypes) { }

        public T Serialize(string filename)
        {
            string key = Path.GetFullPath(filename);
            T value;
            if (!cache.TryGetValue(key, out value))
            {
                value = Read(filename);
                cache[key] = value;
            }
            return value;
        }
    }

    /// <summary>A text file read line by line; Read_Line_And_Split_On_Commas gives null at its end.</summary>
    public class LineReader : StreamReader
    {
        public LineReader(string filename) : base(filename) { }

        public string[] Read_Line_And_Split_On_Commas()
        {
            string line = ReadLine();
            return line == null ? null : line.Split(',');
        }

        // The Si538x mapping file's form: lines split into cells as LineOutputFormat wrote them
        // (comma-separated for CSV, else tab-separated), as LineInputFormat reads them.
        private readonly char separator = ',';

        public LineReader(LineOutputFormat format, string filename) : base(filename)
        {
            separator = format == LineOutputFormat.CSV ? ',' : '\t';
        }

        /// <summary>One line: its text and its cells.</summary>
        public class Line
        {
            public readonly string String;
            public readonly string[] Strings;

            public Line(string text, char separator)
            {
                String = text;
                Strings = text.Length == 0 ? new string[0] : text.Split(separator);
            }

            public int Count { get { return Strings.Length; } }
            public string this[int index] { get { return Strings[index]; } }
        }

        /// <summary>The next line, or null at the end of the file.</summary>
        public Line Get_Next_Line()
        {
            string text = ReadLine();
            return text == null ? null : new Line(text, separator);
        }
    }

    /// <summary>A LineOutput table; in CSV with StrictQuotes every cell is written in double quotes.</summary>
    public class LineStringOutputCsv : LineOutput
    {
        public enum LineType
        {
            StrictQuotes,
        }

        public readonly LineType Type;

        public LineStringOutputCsv(LineType type, LineOutputFormat format) : base(format) { Type = type; }

        public void Add_Line(params object[] items) { Add(items); }
        public void End() { Close(); }

        public override string FormatLine(IList items)
        {
            if (Line_Format != LineOutputFormat.CSV || Type != LineType.StrictQuotes)
                return base.FormatLine(items);
            if (Num_Cols == 0)
                Num_Cols = items.Count;
            var cells = new List<string>();
            foreach (object item in items)
                cells.Add("\"" + (item == null ? "" : item.ToString()).Replace("\"", "\"\"") + "\"");
            return string.Join(",", cells);
        }
    }

    public static class LinqToCSV
    {
        public static string Join<T>(IEnumerable<T> items, string separator) { return string.Join(separator, items); }
    }

    public static class MathUtils
    {
        public static T Max<T>(T first, T second) where T : IComparable<T> { return first.CompareTo(second) >= 0 ? first : second; }
        public static T Min<T>(T first, T second) where T : IComparable<T> { return first.CompareTo(second) <= 0 ? first : second; }

        /// <summary>start, start*ratio, start*ratio^2, ... up to stop (ratio above 1).</summary>
        public static IEnumerable<double> Log_Spaced(double start, double stop, double ratio)
        {
            for (double value = start; value <= stop; value *= ratio)
                yield return value;
        }
    }

    public static class Sequences
    {
        /// <summary>The last count items of items (all of them when there are fewer).</summary>
        public static IEnumerable<T> Take_Last<T>(IEnumerable<T> items, int count)
        {
            var list = items.ToList();
            return list.Skip(Math.Max(0, list.Count - count));
        }
    }

    public static class Numbers
    {
        public static double Round(double value, int digits) { return Math2.Round(value, digits); }
    }

    public static class ParserUtilities
    {
        public static T Parse_Enum<T>(string text) { return CommonExtensions.Parse_Enum<T>(text); }
    }

    public static class MiscExtensions
    {
        public static T ToEnum<T>(string text) { return CommonExtensions.ToEnum<T>(text); }
    }

    public static class RationalFractionParser
    {
        /// <summary>The fraction written in text, or null when text is no number.</summary>
        public static RationalFraction Try_Parse(string text)
        {
            try
            {
                return new RationalFraction(text);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public static class SerializationUtils
    {
        /// <summary>From now on JSON written without settings of its own gives enum values by name.</summary>
        public static void Ensure_Serializable_Enums()
        {
            var previous = JsonConvert.DefaultSettings;
            JsonConvert.DefaultSettings = () =>
            {
                var settings = previous == null ? new JsonSerializerSettings() : previous();
                if (!settings.Converters.OfType<StringEnumConverter>().Any())
                    settings.Converters.Add(new StringEnumConverter());
                return settings;
            };
        }
    }

    public static class XmlUtils
    {
        /// <summary>The element's XML, indented, without a declaration.</summary>
        public static string Format_Element(XmlElement element)
        {
            var sb = new StringBuilder();
            var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (var writer = XmlWriter.Create(sb, settings))
            {
                element.WriteTo(writer);
            }
            return sb.ToString();
        }
    }

    public static class SystemUtils
    {
        /// <summary>Now as yyyyMMddHHmmss (a name for a run's output folder).</summary>
        public static string Get_Timestamp_String() { return A.DateTimeHelper.ToTimeStamp(); }

        /// <summary>The user's address on this computer (user@machine).</summary>
        public static string Get_Computer_Email_Address() { return Environment.UserName + "@" + Environment.MachineName; }
    }

    /// <summary>Temporary files (A.DisposeFiles) that are deleted on Dispose unless kept.</summary>
    public class TempFileManager : A.DisposeFiles
    {
        public TempFileManager(bool verbose, bool keepFiles) : base(verbose, keepFiles) { }

        public string New_Type_Unique_Filename() { return CreateTempFile(); }
    }

    /// <summary>One temporary file, made on creation and deleted on Dispose unless kept.</summary>
    public class TempFile : A.DisposeFiles
    {
        readonly string pathname;

        public TempFile(bool verbose, bool keepFiles) : base(verbose, keepFiles) { pathname = CreateTempFile(); }

        public string Get_Pathname() { return pathname; }
    }

    /// <summary>The lines a finished process wrote (Free.Misc.ProcessResult): _STD_OUT its output, _STD_ERR its errors.</summary>
    public class PSOutput : Free.Misc.ProcessResult
    {
        public PSOutput(Free.Misc.ProcessResult result) : base(result.Process, result.StandardOutput, result.StandardError) { }

        public List<string> _STD_OUT { get { return StandardOutput; } }
        public List<string> _STD_ERR { get { return StandardError; } }
    }

    public static class ProcessUtils
    {
        /// <summary>Runs the program to its end, handing each line it writes to listener (when given).</summary>
        public static PSOutput Start_And_Listen(ProcessStartInfo startInfo, Free.Misc.ProcessOutputCallback listener)
        {
            return new PSOutput(Free.Misc.ProcessRunner.Run(startInfo, listener));
        }
    }

    public static class UnitFormat
    {
        public static string To_Voltage_String(double volts) { return volts.ToString("0.###", CultureInfo.InvariantCulture) + " V"; }
        public static string To_Current_String(double amps) { return amps.ToString("0.######", CultureInfo.InvariantCulture) + " A"; }
    }

    public static class Factory
    {
        /// <summary>A new T made by its public constructor that takes args.</summary>
        public static T Create<T>(params object[] args) { return (T)Activator.CreateInstance(typeof(T), args); }
    }

    public static class MathUtil
    {
        /// <summary>The value held to min..max (the Si535x frequency edit's digit count).</summary>
        public static int Clamp(int min, int value, int max) { return value < min ? min : (value > max ? max : value); }
    }
}
