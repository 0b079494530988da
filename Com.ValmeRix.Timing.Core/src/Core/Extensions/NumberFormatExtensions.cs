namespace Com.ValmeRix.Timing.Core.Extensions
{
    /// <summary>
    /// Numbers as the numeric editors show them: "e" or "f" with the decimal places given, the
    /// format's default precision when decimal_places is negative.
    /// </summary>
    public static class NumberFormatExtensions
    {
        public static string ToString_Scientific(this double value, int decimal_places)
        {
            return value.ToString("e" + (decimal_places >= 0 ? decimal_places.ToString() : ""));
        }

        public static string ToString_Fixed_Point(this double? value, int decimal_places)
        {
            return Nullables_Helper.ToString(value, decimal_places, "");
        }
    }
}
