using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// General helpers the SiMock2 design calls.
    /// </summary>
    public static class GeneralExtensions
    {
        /// <summary>The formatted text and a line break.</summary>
        public static StringBuilder AppendFormatLine(this StringBuilder sb, string format, params object[] args)
        {
            return sb.AppendFormat(format, args).AppendLine();
        }

        /// <summary>The bytes as hex text, as BasicTypeEx.ToHexString writes them (the EEVB's EEPROM log).</summary>
        public static string ToHexString(this byte[] bytes)
        {
            return A.BasicTypeEx.ToHexString(bytes);
        }

        /// <summary>The number with so many decimals (the Si512x plan's error texts).</summary>
        public static string Format(this double value, int decimals)
        {
            return value.ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The number with at least min_decimals and at most max_decimals decimals.</summary>
        public static string Format(this double value, int min_decimals, int max_decimals)
        {
            string format = "0." + new string('0', min_decimals) + new string('#', Math.Max(0, max_decimals - min_decimals));
            return value.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A copy made by writing the object out with the XML serializer and reading it back.</summary>
        public static T Clone_With_Serialization<T>(this T value)
        {
            return A.GeneralUtils.CloneBySerializer(value);
        }

        /// <summary>
        /// An embedded file by its resource name. A name ending in ".zip" is a zip archive (or, if
        /// not embedded so, the plain file under the name without ".zip"): its first entry is read.
        /// Null when neither is embedded.
        /// </summary>
        public static Stream GetPlainOrZippedManifestResourceStream(this Assembly assembly, string name)
        {
            bool zipped = name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase);
            Stream stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
                return zipped ? assembly.GetManifestResourceStream(name.Substring(0, name.Length - 4)) : null;
            if (!zipped)
                return stream;
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
            {
                var entry = archive.Entries.FirstOrDefault();
                if (entry == null)
                    return null;
                var copy = new MemoryStream();
                using (var entry_stream = entry.Open())
                    entry_stream.CopyTo(copy);
                copy.Position = 0;
                return copy;
            }
        }
    }

    /// <summary>
    /// Numbers as the Si512x solver's error texts write them.
    /// </summary>
    public static partial class NumberFormatter
    {
        /// <summary>Mantissa and power of ten, with so many decimals ("1E-004" for 0.0001 and 0).</summary>
        public static string Format_Scientific(double value, int decimals)
        {
            return value.ToString("E" + decimals, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Thousands grouped, with so many decimals ("1,234.50").</summary>
        public static string Format_Number(double value, int decimals)
        {
            return value.ToString("N" + decimals, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
