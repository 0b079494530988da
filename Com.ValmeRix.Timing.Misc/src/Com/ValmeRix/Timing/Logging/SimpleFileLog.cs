using System;
using System.Collections.Generic;
using System.IO;

namespace Com.ValmeRix.Timing.Logging
{
    /// <summary>The kinds of log content whose display level can be set apart.</summary>
    public enum LogContentFlag
    {
        TimingAndDiagnosticsOnly,
        StatusOnly,
    }

    /// <summary>
    /// The application's log file: one file opened by Begin, a line a message with its time and
    /// level, closed by End. Messages before Begin or after End go to the debug listeners only.
    /// </summary>
    public static class SimpleFileLog
    {
        private static readonly object sync = new object();
        private static StreamWriter writer;

        /// <summary>The lowest level shown for each kind of content.</summary>
        public static readonly Dictionary<LogContentFlag, LogLevel> Min_Display_Levels = new Dictionary<LogContentFlag, LogLevel>();

        public static string File_Path { get; private set; }

        public static void Begin(string path, bool append = true, bool print_header = true)
        {
            lock (sync)
            {
                End();
                writer = new StreamWriter(path, append) { AutoFlush = true };
                File_Path = path;
                if (print_header)
                    writer.WriteLine("---- Log started {0:yyyy-MM-dd HH:mm:ss} ----", DateTime.Now);
            }
        }

        public static void End()
        {
            lock (sync)
            {
                if (writer != null)
                    writer.Dispose();
                writer = null;
            }
        }

        public static void Write(LogLevel level, string message)
        {
            string line = string.Format("{0:HH:mm:ss.fff} {1}: {2}", DateTime.Now, level, message);
            System.Diagnostics.Debug.WriteLine(line);
            lock (sync)
            {
                if (writer != null)
                    writer.WriteLine(line);
            }
        }

        public static void Log_Debug(string format, params object[] args) { Write(LogLevel.Debug, Format(format, args)); }

        public static void Log_Error(string format, params object[] args) { Write(LogLevel.Error, Format(format, args)); }

        public static void Log_Error(Exception ex, string message)
        {
            Write(LogLevel.Error, message + ": " + A.GeneralUtils.GetExceptionMessages(ex));
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
