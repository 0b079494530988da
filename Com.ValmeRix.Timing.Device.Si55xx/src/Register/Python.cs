namespace Com.ValmeRix.Timing.Device.Si55xx.Register
{
    /// <summary>
    /// The design tool's names of the frequency loss-of-lock settings, under which the design keeps
    /// them in its property store; each name is its constant's own name.
    /// </summary>
    public static class Python
    {
        public const string CLEAR_THRESHOLD = "CLEAR_THRESHOLD";
        public const string SET_THRESHOLD = "SET_THRESHOLD";
        public const string AUTO_SET_THRESHOLD = "AUTO_SET_THRESHOLD";
        public const string STB_ENABLE = "STB_ENABLE";
        public const string STB3_VALUE = "STB3_VALUE";
        public const string STB2_VALUE = "STB2_VALUE";
        public const string STB1_VALUE = "STB1_VALUE";
        public const string STB0_VALUE = "STB0_VALUE";
    }
}
