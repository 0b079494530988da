using System.Globalization;

namespace Com.ValmeRix.Timing.Core
{
    public static class StringExtensions
    {
        /// <summary>The format filled with the arguments, for display (the user's culture).</summary>
        public static string Displayf(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
