// The Si55xx views' string resources are not part of the source: the table ships as a blank placeholder, so
// every entry reads as an empty string.
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF
{
    /// <summary>The strings that this part's views read by name (Strings.X from the Si55xx.WPF namespaces).</summary>
    internal static class Strings
    {
        internal static readonly string B_bKQylkyFZL = string.Empty;
        internal static readonly string Export_Burnfile_Caption = string.Empty;
        internal static readonly string GMkMOqxFAfC8 = string.Empty;
        internal static readonly string I4jobAb8WLjx = string.Empty;
        internal static readonly string Ld5vNLj5LaHQ = string.Empty;
        internal static readonly string Ofb2doq80INW = string.Empty;
        internal static readonly string P0JhjqFAN_g = string.Empty;
        internal static readonly string S8ghGwbbYYBJ = string.Empty;
        internal static readonly string Z2VptLyl7bnC = string.Empty;
        internal static readonly string Z7v0aSCH5BLW = string.Empty;
        internal static readonly string Z9SHMdkAJyLc = string.Empty;
        internal static readonly string ZDSKMh7dUexC = string.Empty;
        internal static readonly string ZNhPPdyeauOs = string.Empty;
        internal static readonly string ZRRpGT5w_6hC = string.Empty;
        internal static readonly string Z_5HE__lNmWI = string.Empty;
        internal static readonly string Za74uNOt2lRI = string.Empty;
        internal static readonly string Zybuf30oZDHM = string.Empty;
        internal static readonly string Zyc7VeCCfZ0Q = string.Empty;
        internal static readonly string Zycdj0h9He7Q = string.Empty;
    }

    /// <summary>The captions that this part's views read from the locale table (Locale.X), blank like the table above.</summary>
    internal static class Locale
    {
        internal static readonly string AVAILABLE = string.Empty;
        internal static readonly string STHO_NOM = string.Empty;
    }

    /// <summary>The strings that this part's wizard reads by number (ResourceStrings.Get), blank like the table above.</summary>
    internal static class ResourceStrings
    {
        internal static string Get(int id)
        {
            return string.Empty;
        }
    }
}
