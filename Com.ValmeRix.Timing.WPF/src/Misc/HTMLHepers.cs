namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>HTML fragments of the report views (the name as the views spell it).</summary>
    public static class HTMLHepers
    {
        /// <summary>Colours of the fragments.</summary>
        public static class RES
        {
            public const string ErrorColor = "#C00000";
        }

        /// <summary>The text in a block that wraps its lines (an error message of any length).</summary>
        public static string DIV_Inline_Wrap(string text)
        {
            return "<div style=\"white-space: normal; word-wrap: break-word;\">" + text + "</div>";
        }

        /// <summary>A bar in the colour, put before a message to mark it (an error page).</summary>
        public static string Border_Structured(string color)
        {
            return "<div style=\"border-top: 4px solid " + color + "; margin-bottom: 6px;\"></div>";
        }
    }
}
