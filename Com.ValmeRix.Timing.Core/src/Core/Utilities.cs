using System;
using System.Globalization;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>The rounding of the numeric editors' values and spin steps.</summary>
    public static class Utilities
    {
        /// <summary>
        /// One spin step on the resolution's grid: to the next multiple of the resolution above
        /// (or below) the value; a value already on the grid moves by one resolution.
        /// </summary>
        public static double Adjust_Rounding_Up_or_Down(double value, double resolution, bool up)
        {
            double steps = Round_To_Sig_Digits(value / resolution);
            double next = up ? Math.Floor(steps) + 1 : Math.Ceiling(steps) - 1;
            return Round_To_Sig_Digits(next * resolution);
        }

        /// <summary>The value rounded to 15 significant digits, which drops the drift of repeated sums.</summary>
        public static double Round_To_Sig_Digits(double value)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value;
            return double.Parse(value.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        public static double Round_To_Nearest_Multiple(double value, double resolution)
        {
            return Round_To_Sig_Digits(Math.Round(value / resolution) * resolution);
        }

        public static double Round(double value, int decimal_places)
        {
            return Math.Round(value, decimal_places);
        }
    }

    public static class Nullables_Helper
    {
        /// <summary>The value with the decimal places given (all of them when negative), or the null text.</summary>
        public static string ToString(double? value, int decimal_places, string null_text)
        {
            if (value == null)
                return null_text;
            return decimal_places >= 0 ? value.Value.ToString("F" + decimal_places) : value.Value.ToString();
        }
    }
}
