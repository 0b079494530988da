namespace A
{
    /// <summary>
    /// The Si538x part's hidden string table. The table isn't shipped: this is its blank
    /// placeholder, every entry empty.
    /// </summary>
    internal static class XDF
    {
        internal static string ZZ(int id)
        {
            return string.Empty;
        }
    }
}
