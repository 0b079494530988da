using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    /// <summary>
    /// A log file that collects its lines in memory and writes them out on Flush (the design to DUT
    /// mashup tool's run log); one instance per file path.
    /// </summary>
    public class LogString
    {
        static readonly Dictionary<string, LogString> Instances = new Dictionary<string, LogString>(StringComparer.OrdinalIgnoreCase);

        readonly string Path;
        readonly StringBuilder Text = new StringBuilder();

        LogString(string path) { Path = path; }

        public static LogString Instance(string path)
        {
            lock (Instances)
            {
                if (!Instances.TryGetValue(path, out LogString log))
                    Instances[path] = log = new LogString(path);
                return log;
            }
        }

        /// <summary>A format and its arguments; any other first value is written with the arguments after it.</summary>
        public void WriteLine(LogLevel level, object message, params object[] args)
        {
            string line = message is string format && args.Length > 0 ? string.Format(format, args)
                : string.Join(" ", new[] { message }.Concat(args).Select(x => Convert.ToString(x)));
            lock (Text)
                Text.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + ": " + line);
        }

        /// <summary>Appends the lines collected since the last flush to the file.</summary>
        public void Flush()
        {
            lock (Text)
            {
                File.AppendAllText(Path, Text.ToString());
                Text.Clear();
            }
        }
    }
}
