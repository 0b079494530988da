namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Numbers as the plans' tables show them.</summary>
    public static class NumberFormatting
    {
        /// <summary>A frequency's text; "-" for none.</summary>
        public static string ToDisplayString(double? value) { return value.HasValue ? value.Value.ToFreqString() : "-"; }
        public static string To_Display_String(double? value) { return ToDisplayString(value); }
    }
}
