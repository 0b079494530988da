namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// Blank placeholder for the hidden strings the Si533x helpers read: every entry is empty.
    /// </summary>
    internal static class S0
    {
        internal static string L(int offset)
        {
            return string.Empty;
        }
    }
}
