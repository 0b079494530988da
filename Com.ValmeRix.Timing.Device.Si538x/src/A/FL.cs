namespace Q
{
    /// <summary>
    /// The board trace names of the Si538x EVB's DUT signals, a hidden string table. The table isn't
    /// shipped: this is its blank placeholder, every entry empty.
    /// </summary>
    internal static class FL
    {
        internal static readonly string HWWR = "";
        internal static readonly string HWWS = "";
        internal static readonly string HWWT = "";
        internal static readonly string HWWU = "";
        internal static readonly string HWWV = "";
        internal static readonly string HWWW = "";
        internal static readonly string HWWX = "";
        internal static readonly string HWWY = "";
        internal static readonly string HWWZ = "";
        internal static readonly string HWXA = "";
        internal static readonly string HWXB = "";
        internal static readonly string HWXC = "";
        internal static readonly string HWXD = "";
        internal static readonly string HWXE = "";
        internal static readonly string HWXG = "";
        internal static readonly string HWXH = "";
        internal static readonly string HWXI = "";
        internal static readonly string HXAK = "";
        internal static readonly string HXAL = "";
        internal static readonly string HXAN = "";
        internal static readonly string HXAO = "";
        internal static readonly string HZSF = "";
    }
}
