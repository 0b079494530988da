namespace Com.ValmeRix.Timing.Device.Si5332
{
    /// <summary>
    /// Blank placeholder for the design's hidden report and message strings: every entry reads as
    /// empty.
    /// </summary>
    internal static class Strings
    {
        internal static string Get(int id)
        {
            return string.Empty;
        }
    }
}
