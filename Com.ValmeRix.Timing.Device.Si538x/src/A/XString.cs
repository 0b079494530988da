namespace CSC.APEC.Util
{
    /// <summary>
    /// A hidden string that the Si538x plan report shows for a free-run PLL. The table isn't
    /// shipped: this is its blank placeholder.
    /// </summary>
    internal static class XString
    {
        internal static readonly string CNA = "";
    }
}
