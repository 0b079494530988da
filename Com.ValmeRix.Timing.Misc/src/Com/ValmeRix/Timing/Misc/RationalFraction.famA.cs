namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// RationalFraction members under the names the Si55xx device code calls them by (the same values as
    /// GetDouble and EQ).
    /// </summary>
    public partial class RationalFraction
    {
        public double Value_Double { get { return GetDouble(); } }

        public static bool EQ_OA(RationalFraction a, RationalFraction b) { return a == b; }
    }
}
