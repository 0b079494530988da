namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    /// <summary>
    /// Blank placeholder for this part's hidden string table (looked up by offset): every entry reads as empty.
    /// </summary>
    internal static class EncryptedStrings
    {
        internal static string Get(int offset)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Blank placeholder for this part's hidden strings given in their hidden form: nothing is decoded, every
    /// entry reads as empty.
    /// </summary>
    internal static class EncodedStrings
    {
        internal static string Decode(string hidden)
        {
            return string.Empty;
        }

        /// <summary>
        /// The same table looked up by offset: every entry reads as empty.
        /// </summary>
        internal static string Get(int offset)
        {
            return string.Empty;
        }
    }
}
