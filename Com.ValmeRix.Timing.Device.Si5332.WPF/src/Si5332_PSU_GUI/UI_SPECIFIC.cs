namespace Si5332_PSU_GUI
{
    /// <summary>
    /// Captions of the output format controls (their string table is not in the sources; the
    /// texts read as their names).
    /// </summary>
    public static class UI_SPECIFIC
    {
        public static string OUTPUT_MODE_DISABLED => "Disabled";
        public static string OUTPUT_MODE_NORMAL => "Normal";
        public static string IMPEDANCE_STR => "Impedance";
        public static string COMMON_MODE_IMPEDANCE => "Common Mode Impedance";
        public static string NOT_ALLOWED => "Not Allowed";
        public static string DISABLED_LOW => "Disabled Low";
        public static string DISABLED_HIGH => "Disabled High";
        public static string DISABLED_HIGH_Z => "Disabled High-Z";
    }
}
