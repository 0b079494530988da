using System.Globalization;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The short names the Si55xx texts call: OA a number with fixed decimals, FA a trimmed number (-1: default precision), QZ a voltage.</summary>
    public partial class Units
    {
        public static string OA(double value, int decimals) { return value.ToString("F" + decimals, CultureInfo.InvariantCulture); }
        public static string FA(double value, int precision) { return FormatTrimmedValue(value, precision); }
        public static string FA(RationalFraction value, int precision) { return FormatTrimmedValue(value.GetDouble(), precision); }
        public static string QZ(double? value) { return GetVolt(value); }
    }
}
