namespace A
{
    /// <summary>
    /// The Si538x board code's hidden string table. The table isn't shipped: this is its blank
    /// placeholder, every entry empty.
    /// </summary>
    internal static class CRB
    {
        internal static string Format(int id)
        {
            return string.Empty;
        }
    }
}
