using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Reports a failed operation to the program's log, with the exception.</summary>
    public static class EPack
    {
        public static void Report(Exception exc, string format, params object[] args) { Log.Error(exc, format, args); }
    }

    /// <summary>
    /// A catch block that logs the exception and goes on, except when the user killed the
    /// operation (a thread abort or a cancel): that one is thrown on with its stack.
    /// </summary>
    public static class ExceptionPreservingKeyboardKill
    {
        public static void DoTryCatch(Exception ex, string format, params object[] args)
        {
            if (ex is ThreadAbortException || ex is OperationCanceledException)
                ExceptionDispatchInfo.Capture(ex).Throw();
            Log.Error(ex, format, args);
        }
    }

    /// <summary>Debug messages, written to the program's log.</summary>
    public static class DebugLog
    {
        public static void Write(string format, params object[] args) { Log.Info(format, args); }
        public static void WriteLine(string format, params object[] args) { Log.Info(format, args); }
        public static void Message(string format, params object[] args) { Log.Info(format, args); }
        public static void Write_Exception(Exception ex, string format, params object[] args) { Log.Error(ex, format, args); }
    }

    /// <summary>Trace messages, written to the attached trace listeners.</summary>
    public static class Trace
    {
        public static void Log(string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static void WriteLine(string format, params object[] args) { Log(format, args); }
        public static void Used_For_Debug(string format, params object[] args) { Log(format, args); }
    }
}
