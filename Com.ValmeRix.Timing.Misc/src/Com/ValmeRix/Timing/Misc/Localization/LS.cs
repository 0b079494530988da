namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The board code's localisation marks: T(text) marks a text for translation and gives it as
    /// written (no other language is shipped), F formats it.
    /// </summary>
    public static class LS
    {
        public const string EmptyString = "";
        /// <summary>The separator put after a log message's lead text.</summary>
        public const string SP0 = " ";

        public static string T(string text) { return text; }
        public static string F(string format, params object[] args) { return string.Format(format, args); }
    }
}
