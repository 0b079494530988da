using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// General helpers the SiMock2 design calls (helper famB).
    /// </summary>
    public static class FamBExtensions
    {
        /// <summary>The formatted text and a line break.</summary>
        public static StringBuilder AppendFormatLine(this StringBuilder sb, string format, params object[] args)
        {
            return sb.AppendFormat(format, args).AppendLine();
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
}
