using System;
using Com.ValmeRix.Timing.Logging;

namespace A
{
    /// <summary>The app's trace of a handled exception: written to the app's log (SimpleFileLog) as an error.</summary>
    internal static class TRC
    {
        internal static void Exception(Exception ex, string message)
        {
            SimpleFileLog.Log_Error(ex, message);
        }
    }
}
