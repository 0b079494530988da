/*
 * Central logging: every entry point formats its message once, then Write sends it to
 * System.Diagnostics.Trace under the level's name and raises Logger.EntryLogged with a timestamped
 * LogEntry. Log and Logger offer many alias names, and all of them end in Debug, Info, Warning or
 * Error. Logger also holds the colours a log view uses for each level. Nothing is buffered here;
 * Flush only flushes the trace listeners.
 */
using System;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The program's diagnostic log: each call formats its message and writes it, with its level,
    /// to the trace listeners and to Logger.EntryLogged. The short names are the same calls.
    /// </summary>
    public class Log
    {
        public const string NULL_STRING = "";

        /// <summary>
        /// Protected so that Log is never instantiated but can be derived from, as LOG is; all
        /// members are static.
        /// </summary>
        protected Log() { }

        /// <summary>
        /// A null format gives empty text. With no arguments the format is returned as is, so
        /// braces in a plain message survive. With arguments, string.Format applies, and a
        /// malformed format throws FormatException.
        /// </summary>
        static string Format(string format, object[] args)
        {
            if (format == null)
                return "";
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        static string Format(Exception ex, string format, object[] args)
        {
            string text = Format(format, args);
            // Appends the exception's type name and message to the formatted text. Example: text
            // "Load a.xml" and an IOException with message "denied" give "Load a.xml: IOException:
            // denied". Empty text gives "IOException: denied", and a null exception gives the text
            // alone.
            return ex == null ? text : (text.Length > 0 ? text + ": " : "") + ex.GetType().Name + ": " + ex.Message;
        }

        public static void Write(LogLevel level, string message)
        {
            // The level name is the trace category, so listeners print it before the message. The
            // trace is written before the event is raised.
            System.Diagnostics.Trace.WriteLine(message, level.ToString());
            // DateTime.Now is local time, taken when the entry is written.
            Logger.On_Entry(new LogEntry { Timestamp = DateTime.Now, Level = level, Message = message });
        }

        public static void Flush() { System.Diagnostics.Trace.Flush(); }

        public static void L(LogLevel level, string format, params object[] args) { Write(level, Format(format, args)); }

        public static void Debug(string format, params object[] args) { L(LogLevel.Debug, format, args); }
        public static void Info(string format, params object[] args) { L(LogLevel.Info, format, args); }
        public static void Warning(string format, params object[] args) { L(LogLevel.Warning, format, args); }
        public static void Error(string format, params object[] args) { L(LogLevel.Error, format, args); }
        public static void Error(Exception ex, string format, params object[] args) { Write(LogLevel.Error, Format(ex, format, args)); }

        // The same calls under the other names used by callers
        public static void Trace(string format, params object[] args) { Debug(format, args); }
        public static void d(string format, params object[] args) { Debug(format, args); }
        public static void BREAKPOINT(string format, params object[] args) { Debug(format, args); }
        public static void I(string format, params object[] args) { Info(format, args); }
        public static void O(string format, params object[] args) { Info(format, args); }
        public static void it(string format, params object[] args) { Info(format, args); }
        /// <summary>
        /// Unlike Write(LogLevel, string), this overload formats its arguments and always logs at
        /// Info; the level overload writes the message without formatting.
        /// </summary>
        public static void Write(string format, params object[] args) { Info(format, args); }
        public static void WriteLine(string format, params object[] args) { Info(format, args); }
        public static void Write_Line(string format, params object[] args) { Info(format, args); }
        public static void Message(string format, params object[] args) { Info(format, args); }
        public static void Event(string format, params object[] args) { Info(format, args); }
        public static void Diagnostic_Event(string format, params object[] args) { Info(format, args); }
        public static void Progress(string format, params object[] args) { Info(format, args); }
        public static void WARN(string format, params object[] args) { Warning(format, args); }
        public static void F(string format, params object[] args) { Error(format, args); }
        /// <summary>
        /// A null format gives empty text, so the entry is just the exception's type name and
        /// message.
        /// </summary>
        public static void F(Exception ex) { Error(ex, null); }
        public static void P(Exception ex, string format, params object[] args) { Error(ex, format, args); }
        /// <summary>
        /// The message is both the text and the exception part, so it appears twice, as in "denied:
        /// IOException: denied".
        /// </summary>
        public static void P(Exception ex) { Error(ex, "{0}", ex.Message); }
        public static void Err(Exception ex, string format, params object[] args) { Error(ex, format, args); }
        public static void ERR(Exception ex, string format, params object[] args) { Error(ex, format, args); }
        public static void Exception(Exception ex, string format, params object[] args) { Error(ex, format, args); }
    }

    /// <summary>The log under the Si55xx pages' name: write logs a line of text as information.</summary>
    public class LOG : Log
    {
        /// <summary>
        /// The text goes in as an argument to "{0}", so braces in it are printed and never read as
        /// placeholders.
        /// </summary>
        public static void write(string text) { Info("{0}", text); }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>One message of the log.</summary>
    public class LogEntry : EventArgs
    {
        public DateTime Timestamp;
        public LogLevel Level;
        public string Message;
    }

    /// <summary>The colours a list of log lines shows each level in.</summary>
    public class LevelColor
    {
        public System.Drawing.Color ForeColor;
        public System.Drawing.Color BackColor;
    }

    /// <summary>
    /// Where the log's entries go: EntryLogged gets each entry that Log writes.
    /// </summary>
    public static partial class Logger
    {
        /// <summary>
        /// Raised synchronously on the thread that logged, with a null sender. Because the event is
        /// static, it keeps its subscribers reachable until they unsubscribe.
        /// </summary>
        public static event EventHandler<LogEntry> EntryLogged;

        /// <summary>
        /// Error and Fail share white on red. A level with no entry here is absent, so reading it
        /// with the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<LogLevel, LevelColor> LevelColors = new System.Collections.Generic.Dictionary<LogLevel, LevelColor>
        {
            { LogLevel.Debug, new LevelColor { ForeColor = System.Drawing.Color.Gray, BackColor = System.Drawing.Color.White } },
            { LogLevel.Info, new LevelColor { ForeColor = System.Drawing.Color.Black, BackColor = System.Drawing.Color.White } },
            { LogLevel.Success, new LevelColor { ForeColor = System.Drawing.Color.DarkGreen, BackColor = System.Drawing.Color.White } },
            { LogLevel.Warning, new LevelColor { ForeColor = System.Drawing.Color.DarkOrange, BackColor = System.Drawing.Color.White } },
            { LogLevel.Error, new LevelColor { ForeColor = System.Drawing.Color.White, BackColor = System.Drawing.Color.Red } },
            { LogLevel.Off, new LevelColor { ForeColor = System.Drawing.Color.Black, BackColor = System.Drawing.Color.White } },
            { LogLevel.Fail, new LevelColor { ForeColor = System.Drawing.Color.White, BackColor = System.Drawing.Color.Red } },
        };

        /// <summary>A message of the logging framework itself.</summary>
        public static void LogFramework(string format, params object[] args) { Log.Info(format, args); }

        /// <summary>
        /// The message goes in as an argument, so its braces are kept literally.
        /// </summary>
        public static void Log_Exception(Exception ex, string message) { Log.Error(ex, "{0}", message); }
        public static void Error(Exception ex, string format, params object[] args) { Log.Error(ex, format, args); }
        public static void Debug(string format, params object[] args) { Log.Debug(format, args); }
        public static void Write(string format, params object[] args) { Log.Info(format, args); }
        public static void Error(string format, params object[] args) { Log.Error(format, args); }
        public static void Inform(string format, params object[] args) { Log.Info(format, args); }
        /// <summary>An exception the program carries on after: logged as an error with the message.</summary>
        public static void HandleNonFatalException(Exception ex, string format, params object[] args) { Log.Error(ex, format, args); }

        // The Si538x device and EVB tests' names.
        public static void Info(string format, params object[] args) { Log.Info(format, args); }
        /// <summary>
        /// Logged at Error level, the same as Log.Error with the exception.
        /// </summary>
        public static void Debug_Exception(Exception ex, string format, params object[] args) { Log.Error(ex, format, args); }

        /// <summary>
        /// With no subscribers nothing happens. The ?. operator reads the event once, so the null
        /// check and the call see the same delegate.
        /// </summary>
        internal static void On_Entry(LogEntry entry) { EntryLogged?.Invoke(null, entry); }
    }
}
