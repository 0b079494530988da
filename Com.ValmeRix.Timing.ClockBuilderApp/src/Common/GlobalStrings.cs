namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Names the app shows and passes on (program name of the engine and the updater).
    /// </summary>
    public static class GlobalStrings
    {
        public const string Application_Name_Base = "ValmeRix Clock Builder App";
        public const string Default_Website = "https://www.valmerix.com";
    }
}
