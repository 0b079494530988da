namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    /// <summary>
    /// The wizard's shared texts (the dashboard's short page captions). The string resources aren't
    /// shipped: this is their blank placeholder, every entry empty.
    /// </summary>
    public static class CommonWizardText
    {
        public static string Input_Dashboard_Short { get { return string.Empty; } }
        public static string Output_Dashboard_Short { get { return string.Empty; } }
        public static string Supply_Dashboard_Short { get { return string.Empty; } }
        public static string Notes_Dashboard_Short { get { return string.Empty; } }
    }
}
