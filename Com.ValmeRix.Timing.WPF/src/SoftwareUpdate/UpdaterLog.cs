using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.WPF.SoftwareUpdate
{
    /// <summary>The software updater's trace: each step it takes goes to the program's log.</summary>
    internal static class UpdaterLog
    {
        public static void Write(string format, params object[] args) { Log.Debug("SoftwareUpdater: " + format, args); }
        public static void Write(Exception ex, string format, params object[] args) { Log.Error(ex, "SoftwareUpdater: " + format, args); }
    }
}
