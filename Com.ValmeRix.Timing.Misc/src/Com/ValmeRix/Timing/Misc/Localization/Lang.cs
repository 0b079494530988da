using System.Globalization;
using System.Resources;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The localized message texts, by key ("ExportException.DirectoryMissing"). Their resource
    /// (Lang.resources) is not shipped: a key with no resource entry reads as an empty text.
    /// </summary>
    public static class Lang
    {
        static readonly ResourceManager resources = new ResourceManager("Com.ValmeRix.Timing.Misc.Lang", typeof(Lang).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string Get(string key)
        {
            try
            {
                return resources.GetString(key, Culture) ?? "";
            }
            catch (MissingManifestResourceException)
            {
                return "";
            }
        }
    }
}
