namespace A
{
    // The Si533x UI's string tables QVK and QLF are not part of the source: blank placeholders, every entry empty.

    /// <summary>String table: the caption of an output editor with every output disabled (QVK.PL1).</summary>
    internal static class QVK
    {
        internal static readonly string PL1 = string.Empty;
    }

    /// <summary>String table: the caption of an automatic divider (QLF.VQI).</summary>
    internal static class QLF
    {
        internal static readonly string VQI = string.Empty;
    }
}
