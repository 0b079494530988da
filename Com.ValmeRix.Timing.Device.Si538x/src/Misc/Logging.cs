namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// The rapid-lock calculator's log lines (Logging.Log), written to the framework's log.
    /// </summary>
    internal static class Logging
    {
        public static void Log(string format, params object[] args)
        {
            Com.ValmeRix.Timing.Misc.Log.Info(format, args);
        }
    }
}
