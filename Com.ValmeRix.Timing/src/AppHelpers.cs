using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Com.ValmeRix.Timing
{
    /// <summary>Number helpers.</summary>
    public static class Num
    {
        /// <summary>The value held to the range min..max.</summary>
        public static T Clamp<T>(T min, T value, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0) return min;
            if (value.CompareTo(max) > 0) return max;
            return value;
        }
    }

    /// <summary>Byte arrays as the hex editors show and compare them.</summary>
    public static class ExtensionMethods
    {
        public static string ToHex_String(Misc.HexFormat format, byte[] bytes) { return global::A.BasicTypeEx.ToHexString(format, bytes); }

        /// <summary>True when both are null or both hold the same bytes.</summary>
        public static bool Match(this byte[] first, byte[] second)
        {
            if (first == null || second == null)
                return first == second;
            return first.SequenceEqual(second);
        }
    }

    public static class CommonUtil
    {
        /// <summary>Opens the address in the user's web browser.</summary>
        public static void Browse(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }

    public static class MISC
    {
        /// <summary>The name with every character that a file name can't hold replaced.</summary>
        public static string SanitizeFilename(string name, char replacement)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            return new string((name ?? "").Select(c => invalid.Contains(c) ? replacement : c).ToArray());
        }

        /// <summary>The value as text, or an empty text when there is none (null or NaN).</summary>
        public static string ToStringExOrNullOpt(double? value)
        {
            return value == null || double.IsNaN(value.Value) ? "" : value.Value.ToString();
        }

        /// <summary>The GUI's trace sources; each writes its messages to the program's trace.</summary>
        public static class Trace
        {
            public static readonly Source Source_EEVB_UI = new Source();

            public class Source
            {
                public void Write(string text) { System.Diagnostics.Trace.WriteLine(text); }
            }
        }
    }

    /// <summary>A table that the table window shows and saves as HTML, text or CSV.</summary>
    public interface ISimpleTable : TableUtils.TableWriter2
    {
    }

    public static class TableUtils
    {
        /// <summary>A table written out whole in one of the output formats.</summary>
        public interface TableWriter2
        {
            public enum OutputFormat { Text, CSV, HTML }

            string GenerateOutput(OutputFormat format);
        }
    }
}
