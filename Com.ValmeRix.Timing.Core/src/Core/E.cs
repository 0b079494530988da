namespace Com.ValmeRix.Timing.Core
{
    /// <summary>The short name the controls write their trace messages with.</summary>
    public static class E
    {
        public static void Log(string format, params object[] args) { Com.ValmeRix.Timing.Misc.Log.Debug(format, args); }
    }
}
