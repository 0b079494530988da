namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// The views' localized texts by key (Localizer.GetString("DesignOverview_Header")). The string
    /// table is not in the sources: it ships blank, so every key reads as an empty text.
    /// </summary>
    public static class Localizer
    {
        public static string GetString(string key)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The design overview's name for the text builder that writes its flow-document markup line by
    /// line (A.TextBuilder).
    /// </summary>
    public class XAMLWriter : A.TextBuilder
    {
    }
}
