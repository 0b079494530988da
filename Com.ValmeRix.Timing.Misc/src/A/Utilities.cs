using System.Globalization;

namespace A
{
    /// <summary>Number formatting for the plans' calculation logs.</summary>
    public static class Utilities
    {
        /// <summary>The value with the given number of decimals; a negative count keeps every digit.</summary>
        public static string FormatDecimal(double value, int decimals = -1)
        {
            return decimals < 0 ? value.ToString("R", CultureInfo.InvariantCulture) : value.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }
    }
}
