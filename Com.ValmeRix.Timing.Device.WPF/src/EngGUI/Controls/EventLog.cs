namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>The register editor's name for writing a line to the program's log.</summary>
    internal static class EventLog
    {
        public static void Log(string format, params object[] args)
        {
            Com.ValmeRix.Timing.Misc.Log.Info(format, args);
        }
    }
}
