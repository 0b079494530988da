namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    /// <summary>The plan's delay-shift trace (Si538xFreqPlan's output delays), written to the framework's debug log.</summary>
    internal static class Epic
    {
        public static void Log(string message)
        {
            Com.ValmeRix.Timing.Misc.Log.Debug("{0}", message);
        }
    }
}
