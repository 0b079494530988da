namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Whether the program logs at a level (the program's log level, AppGlobals.Log_Level).</summary>
    public static class LogSettings
    {
        public static bool Is_Enabled(Com.ValmeRix.Timing.Logging.LogLevel level) { return level >= AppGlobals.Log_Level; }
    }
}
