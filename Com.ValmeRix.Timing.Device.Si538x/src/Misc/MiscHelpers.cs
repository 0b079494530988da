namespace Com.ValmeRix.Timing.Device.Si538x
{
    /// <summary>
    /// Small helpers of the Si538x configurations.
    /// </summary>
    public static class MiscHelpers
    {
        /// <summary>
        /// A stopwatch, started at once when asked.
        /// </summary>
        public class Timer : Com.ValmeRix.Timing.Misc.Stopwatch
        {
            public Timer() { }
            public Timer(bool start) : base(start) { }
        }
    }
}
