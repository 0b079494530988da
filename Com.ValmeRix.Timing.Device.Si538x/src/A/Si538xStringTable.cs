namespace A
{
    /// <summary>
    /// The Si538x part's own hidden string table (its StringTable, Strings, Utils.Certe and R, which
    /// the PTE NVM file reader, the plans' descriptions, the design and the solver call). The table isn't shipped: this is its blank
    /// placeholder, every entry empty. The StringTable that Core builds reads another part's
    /// resource, whose offsets don't match.
    /// </summary>
    internal static class Si538xStringTable
    {
        internal static string Get(int offset)
        {
            return string.Empty;
        }

        // The design's and the multi-N solver's names for the same lookup (Utils.Certe, R.String).
        internal static string Certe(int offset)
        {
            return Get(offset);
        }

        internal static string String(int offset)
        {
            return Get(offset);
        }
    }
}
