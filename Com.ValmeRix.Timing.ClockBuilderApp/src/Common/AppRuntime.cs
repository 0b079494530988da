namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// The mode the shared libraries run in, set once at the app's start.
    /// </summary>
    public static class AppRuntime
    {
        public enum ModeID
        {
            CBPro,
        }

        public static ModeID Mode { get; private set; }

        public static void Configure(ModeID mode)
        {
            Mode = mode;
        }
    }
}
