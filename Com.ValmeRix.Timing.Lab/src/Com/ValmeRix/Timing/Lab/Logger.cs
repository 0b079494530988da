/*
 * Sends every log message in the Lab layer to its outputs. Each Debug, Info and Warn overload
 * funnels through Write into NCKEngine. NCKEngine delivers one message to a disk file filtered by
 * its own level, to the WriteProc event with no filter, and to the console filtered by
 * ConsoleLogPreference. Disk logging uses one shared static writer that StartDiskLogging opens and
 * StopDiskLogging closes; starting again closes the previous file first. The static constructor
 * calls Globals.EnsureInitialized, so the first use of Logger triggers the Globals setup.
 */
using System;
using System.Diagnostics;
using System.IO;
using Com.ValmeRix.Timing.Device.Misc;
using LogSource = Com.ValmeRix.Timing.Device.Logging.LogSource;

namespace Com.ValmeRix.Timing.Lab
{
    /// Format of a log file line:
    /// [99.999] Use  a timestamp in 99.999 format, followed by the severity and the message.
    public static class Logger
    {
        /// <summary>
        /// When true, each file line is flushed as soon as it is written, so the file stays
        /// complete if the process ends abruptly. The cost is one flush per line.
        /// </summary>
        public static bool LogFileAutoFlush = true;
        public static bool ConsoleOutputEnabled = true;
        public static LogLevel ConsoleLogPreference = LogLevel.Info;
        public static bool DebugOutputEnabled = true;
        public static LogLevel DebugLogPreference = LogLevel.Info;

        static Logger()
        {
            Globals.EnsureInitialized();
        }

        /// <summary>
        /// Raised for every message regardless of level or of the file and console settings. The
        /// sender is always null.
        /// </summary>
        public static event EventHandler<LogEventArgs> WriteProc;

        static StreamWriter OutputTextFile;
        static LogLevel fileLogPreference;

        public static string Logfile { get; private set; }

        public static void StartDiskLogging(string logfile, LogLevel _fileLogPreference = LogLevel.Info)
        {
            // Because the old log is closed first, switching files writes the "finished" line into
            // the old file.
            StopDiskLogging();

            // File.CreateText overwrites an existing file at that path.
            OutputTextFile = File.CreateText(logfile);
            fileLogPreference = _fileLogPreference;
            Logfile = logfile;

            // Written after OutputTextFile is assigned, so when Info passes fileLogPreference this
            // is the first line in the new file.
            Info("{0} logging to disk: {1}.", Logfile, LibraryInfo.LibraryName);
        }

        public static void StopDiskLogging()
        {
            if (OutputTextFile != null)
            {
                // Logged before the writer closes so that the line still reaches the file.
                Info("{0} finished logging to harddrive.", Logfile);

                OutputTextFile.Close();
                OutputTextFile.Dispose();
                OutputTextFile = null;
                // Logfile becomes an empty string, not null, once logging stops.
                Logfile = "";
            }
        }

        [CleansesNonConformingCharacters]
        public static void Debug(object message)
        {
            Write(LogSource.Lab, LogLevel.Debug, message);
        }

        public static void Debug(string message, params object[] args)
        {
            Write(LogSource.Lab, LogLevel.Debug, message, args);
        }

        [CleansesNonConformingCharacters]
        public static void Info(object message)
        {
            Write(LogSource.Lab, LogLevel.Info, message);
        }

        public static void Info(string format, params object[] args)
        {
            Write(LogSource.Lab, LogLevel.Info, format, args);
        }

        [CleansesNonConformingCharacters]
        public static void Warn(object message)
        {
            Write(LogSource.Lab, LogLevel.Warn, message);
        }

        public static void Warn(string message, params object[] args)
        {
            Write(LogSource.Lab, LogLevel.Warn, message, args);
        }

        public static void Write(LogSource source, LogLevel severity, string format, params object[] args)
        {
            // Formatting happens once here, so the file, the event and the console all receive the
            // same text.
            string text = TextUtils.SafeFormat(format, args);

            NCKEngine(source, severity, text);
        }

        internal static void Write(LogSource source, LogLevel severity, object text)
        {
            // A null message is logged as the literal text "null".
            string s = "null";

            if (text != null) s = text.ToString();

            NCKEngine(source, severity, s);
        }

        /// <summary>
        /// WARNING
        /// This is the workhorse method for this class' functionality
        /// DO NOT call any method in this class because of the risk of double-logging.  This method handles all external sends.
        /// </summary>
        internal static void NCKEngine(LogSource source, LogLevel severity, string text)
        {
            /// Write to disk something
            if (OutputTextFile != null)
            {
                // Messages whose LogLevel value is below the file threshold are dropped from the
                // file only. The event and the console apply their own rules.
                if (severity >= fileLogPreference)
                {
                    // The time is padded to three integer digits and three decimals, for example
                    // "[012.345] Warn -> text".
                    string aggregate = TextUtils.SafeFormat("[{0:000.000}] {1} -> {2}", TimeUtils.GetTimeInfo(), severity, text);
                    OutputTextFile.WriteLine(aggregate);

                    if (LogFileAutoFlush)
                    {
                        OutputTextFile.Flush();
                    }
                }
            }

            // The event fires after the file write and before the console output.
            OnWriteProc(new LogEventArgs(source, severity, text));

            /// Output to console
            if (ConsoleOutputEnabled && severity >= ConsoleLogPreference)
            {
                Console.WriteLine(text);
            }
        }

        static void OnWriteProc(LogEventArgs e)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from turning it null
            // between the check and the call.
            EventHandler<LogEventArgs> handler = WriteProc;
            if (handler != null) handler(null, e);
        }

        /// <summary>
        /// Immutable payload of WriteProc that carries the already-formatted message text.
        /// </summary>
        public class LogEventArgs : EventArgs
        {
            public readonly LogSource Source;
            public readonly LogLevel Level;
            public readonly string Message;

            public LogEventArgs(LogSource source, LogLevel _Level, string message)
            {
                Source = source;
                Level = _Level;
                Message = message;
            }
        }
    }

    /// <summary>
    /// Test writes each argument as its own Info line, using format strings taken from LabStrings.
    /// </summary>
    public static class LogTemplates
    {
        [CleansesNonConformingCharacters]
        public static void Test(string text, int number, double value, bool flag, PartID partID)
        {
            Logger.Info(LabStrings.Get(8860), text);
            Logger.Info(LabStrings.Get(8869), number);
            Logger.Info(LabStrings.Get(8878), value);
            Logger.Info(LabStrings.Get(8887), flag);
            Logger.Info(LabStrings.Get(8896), partID);
        }
    }

}
