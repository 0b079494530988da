// The Si538x views' string resources read by number are not part of the source: the table ships as a blank
// placeholder, so every entry reads as an empty string.
namespace Com.ValmeRix.Timing.Device.Si538x.WPF
{
    /// <summary>The strings that this part's views read by number (ResourceStrings.Get: the 1 PPS DCO view's row labels).</summary>
    internal static class ResourceStrings
    {
        internal static string Get(int id)
        {
            return string.Empty;
        }
    }
}
