using System;
using System.Diagnostics;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Debug trace of the app: messages, fatal-error codes and exceptions go to the trace listeners.
    /// </summary>
    public static class EZDebug
    {
        public static void Message(string format, params object[] args)
        {
            Trace.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        /// <summary>
        /// Notes the code of the place where a fatal error was caught.
        /// </summary>
        public static void Fatal(string code)
        {
            Trace.WriteLine("FATAL " + code);
        }

        public static void Exception(Exception e, string context = null)
        {
            Trace.WriteLine((context == null ? "" : context + ": ") + e);
        }
    }
}
