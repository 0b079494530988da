namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
    /// <summary>
    /// Fields are mutable public statics, so any caller can change the names or extension for the
    /// whole process.
    /// </summary>
    public static class PTPGlobals
    {
        /// <summary>
        /// Short name of the application.  Enough to identify it -- full library + solution.
        /// </summary>
        public static string App_Name_Short = "Clk6E5";

        /// <summary>
        /// Long name used on splash-screen, intro at top of file, to identify application.
        /// </summary>
        public static string App_Name_Long = "Si538x Clock Control Library and Application";

        /// <summary>
        /// File-name extension for PTP settings files.
        /// </summary>
        public static string Solution_Extension = ".pcclk6e";
    }
}
