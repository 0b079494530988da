namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// The device library's strings. Its hidden string table (ZZ: socket labels, export option
    /// names, register-map messages) isn't shipped: this is its blank placeholder, every entry
    /// empty. The export texts given in the code (_) are shown as written.
    /// </summary>
    internal static class LN
    {
        internal static string ZZ(int id)
        {
            return string.Empty;
        }

        internal static string _(string text)
        {
            return text;
        }
    }
}
