using System;
using System.Globalization;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Numbers as the Si535x phase-delay text writes them.
    /// </summary>
    public static partial class NumberFormatter
    {
        /// <summary>
        /// Engineering notation: a power of ten that is a multiple of three and a mantissa of 1 to
        /// 999 with up to so many decimals ("1.5e-9" for 0.0000000015; "0" for 0).
        /// </summary>
        public static string ToEngineeringFormat(double value, int decimals)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(CultureInfo.InvariantCulture);
            int exponent = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3) * 3;
            double mantissa = value / Math.Pow(10, exponent);
            string text = mantissa.ToString("0." + new string('#', Math.Max(decimals, 0)), CultureInfo.InvariantCulture);
            return exponent == 0 ? text : text + "e" + exponent;
        }
    }
}
