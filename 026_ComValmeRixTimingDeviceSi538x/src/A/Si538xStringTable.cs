namespace A
{
    /// <summary>
    /// The Si538x part's own hidden string table (its StringTable, Strings and Utils.Certe, which
    /// the PTE NVM file reader, the plans' descriptions and the design call). The table isn't shipped: this is its blank
    /// placeholder, every entry empty. The StringTable that Core builds reads another part's
    /// resource, whose offsets don't match.
    /// </summary>
    internal static class Si538xStringTable
    {
        internal static string Get(int offset)
        {
            return string.Empty;
        }

        // The design's name for the same lookup (Si538xDesign.8.cs, as Utils.Certe).
        internal static string Certe(int offset)
        {
            return Get(offset);
        }
    }
}
