using System.Globalization;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>Numbers in the DCO and 1PPS settings' texts (step sizes, bandwidths).</summary>
    internal static class Formatter
    {
        public static string Format(double? value)
        {
            return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>The value rounded to at most decimals places.</summary>
        public static string Format(double? value, int decimals)
        {
            return value.HasValue ? System.Math.Round(value.Value, decimals).ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        public static string Format(RationalFraction value, int decimals)
        {
            return Format((double?)value, decimals);
        }
    }
}
