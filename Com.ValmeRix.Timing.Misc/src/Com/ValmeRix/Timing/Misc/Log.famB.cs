using System;
namespace Com.ValmeRix.Timing.Misc
{
    public static partial class Logger
    {
        /// <summary>The log as an object, for the boards that write to it through an instance (SiMock1CEVB).</summary>
        public static readonly LoggerInstance Instance = new LoggerInstance();

        public class LoggerInstance
        {
            /// <summary>The message, as it is, at the debug level.</summary>
            public void Debug(string message) { Log.Debug("{0}", message); }
            // The Si5383 firmware configuration's.
            public void InfoFormat(string format, params object[] args) { Log.Info(format, args); }
            public void ErrorFormat(Exception ex, string format, params object[] args) { Log.Error(ex, format, args); }
        }
    }
}
