using System;

namespace Com.ValmeRix.Timing.Misc
{
    public static class DoubleCompareExtensions
    {
        /// <summary>The value rounded to the given number of significant digits.</summary>
        public static double KeepRounded(this double value, int significant_digits)
        {
            return MoreMath.Round_Significant(value, significant_digits);
        }

        /// <summary>Whether the two values are equal but for rounding noise.</summary>
        public static bool Compare(this double value, double other)
        {
            return A.GeneralUtils.NearlyEqual(value, other);
        }

        /// <summary>The messages of the exception and its inner exceptions.</summary>
        public static string Summarize(this Exception ex)
        {
            return ex.Full_Message();
        }

        /// <summary>The burn tools' name for Summarize: the messages shown to the user.</summary>
        public static string Explain_Exception(this Exception ex)
        {
            return Summarize(ex);
        }

        /// <summary>The Si538x firmware burn tool's name for Summarize: the messages shown as a scan error.</summary>
        public static string Excepting_Module_Line_ID(this Exception ex)
        {
            return Summarize(ex);
        }
    }
}
