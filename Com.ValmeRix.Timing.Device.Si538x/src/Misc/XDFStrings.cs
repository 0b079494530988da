namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// The FOTF tool's progress messages, a hidden string table. The table isn't shipped: this is its
    /// blank placeholder, every entry empty.
    /// </summary>
    internal static class XDFStrings
    {
        internal static readonly string Auto74 = "";
        internal static readonly string Auto75 = "";
        internal static readonly string Auto76 = "";
        internal static readonly string Auto77 = "";
        internal static readonly string Auto78 = "";
        internal static readonly string Auto79 = "";
        internal static readonly string Auto80 = "";
        internal static readonly string Auto81 = "";
        internal static readonly string Auto82 = "";
        internal static readonly string Auto83 = "";
        internal static readonly string Auto84 = "";
        internal static readonly string Auto85 = "";
        internal static readonly string Auto87 = "";
    }
}
