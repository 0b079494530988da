namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// Applies the protected-features password from the preferences at start. The engineering
    /// features stay locked: no key ships with this build, so every password is refused.
    /// </summary>
    public static class EngineeringPassword
    {
        public static bool Engineering_Enabled { get; private set; }

        public static void Apply(string password)
        {
            Engineering_Enabled = false;
        }
    }
}
