namespace Com.ValmeRix.Timing.Device
{
    /// <summary>
    /// The export texts' localization (LN._): the text is shown as written; no other language is
    /// shipped.
    /// </summary>
    public static class LN_1
    {
        public static string _(string text) { return text; }
    }
}
