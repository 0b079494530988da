/*
 * Exposes named text entries as static read-only properties, and every getter returns
 * string.Empty. Nothing is stored or computed, so every read of any entry yields a zero-length
 * string, and a caller that tests one with string.IsNullOrEmpty gets true.
 */
namespace Com.ValmeRix.Timing.Device.Si5332.Properties
{
    /// <summary>
    /// Blank placeholder for the part's missing resources (report texts and bundled daughter-board
    /// projects): every entry reads as empty.
    /// </summary>
    internal static class Resources
    {
        internal static string Combo { get { return string.Empty; } }
        internal static string Core { get { return string.Empty; } }
        internal static string Degree_C { get { return string.Empty; } }
        internal static string Die_Temperature { get { return string.Empty; } }
        internal static string On_Chip__Clock_Generator_ { get { return string.Empty; } }
        internal static string Scenario { get { return string.Empty; } }
        internal static string Total_Clock_Generator { get { return string.Empty; } }
        internal static string Xtal { get { return string.Empty; } }
        internal static string disabled { get { return string.Empty; } }
        /// <summary>
        /// The Si514_ to Si5348_ entries behave in the same way as the text entries above: reading
        /// Si5345_E_FREERUN_3M, for example, returns string.Empty.
        /// </summary>
        internal static string Si514_EMBEDDED_CRYSTAL_3_45_55_160 { get { return string.Empty; } }
        internal static string Si514_EXTERNAL_XTAL_3_45_55_160 { get { return string.Empty; } }
        internal static string Si5345_EXTERNAL_XTAL_3_45_55_160 { get { return string.Empty; } }
        internal static string Si5345_E_FREERUN_3M { get { return string.Empty; } }
        internal static string Si5346_EXTERNAL_XTAL_3_45_55_160 { get { return string.Empty; } }
        internal static string Si5346_E_LINECARD_LAT_3M { get { return string.Empty; } }
        internal static string Si5347_EMBEDDED_CRYSTAL_3_45_55_160 { get { return string.Empty; } }
        internal static string Si5347_EXTERNAL_XTAL_3_45_55_160 { get { return string.Empty; } }
        internal static string Si5348_EMBEDDED_CRYSTAL_3_45_55_160 { get { return string.Empty; } }
    }
}
