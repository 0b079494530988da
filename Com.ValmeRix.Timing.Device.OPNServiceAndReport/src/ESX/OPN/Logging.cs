using Com.ValmeRix.Timing.Misc;

namespace ESX.OPN
{
    /// <summary>
    /// The OPN client's log lines, written to the framework's log.
    /// </summary>
    public static class Logging
    {
        public static void Info(string format, params object[] args)
        {
            Log.Info(format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Log.Warning(format, args);
        }
    }
}
