using A;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Data;
using UnitID = Com.ValmeRix.Timing.Misc.Units.UnitID;

namespace Com.ValmeRix.Timing.Device.Misc
{
    //********************************************************************************
    public static class DeviceExtensionMethods
    {

        #region File Location: ProjectMisc/Device/Defs/Misc/RationalFraction_Formatting.cs


        //-----------------------------------------------------------------
        // ToFreqString
        //
        /// <summary>
        /// Converts a <see cref="RationalFraction"/> to a string with as much precision from the fraction as possible.
        /// <para>
        /// Formatting notes:
        /// <list type="bullet">
        /// <item>There is always a digit to left of the decimal point.</item>
        /// <item>We show all the decimal places possible, which will always be enough to uniquely define the
        /// tested frequency.</item>
        /// <item>Output is in Hertz.</item>
        /// <item>Exponents are always negative.</item>
        /// </list>
        /// </para>
        /// </summary> 
        /// <param name="f">the fraction to be converted</param>
        /// <param name="mode">(default=<see cref="FormatMode.Verbose"/>) see <see cref="RationalFraction.FormatMode"/> for details.</param>
        /// <param name="repeating_decimal_mode">(default=<see cref="HOL.Limit_To_Max_Decimal_Places"/>) how to handle repeating decimals.</param>
        /// <param name="max_decimal_places">(default=16) the maximum number of decimals to show,
        /// regardless of the <see cref="RationalFraction.FormatMode"/>.</param> 
        //-----------------------------------------------------------------
        public static string ToFreqString(this RationalFraction f, RationalFraction.FormatMode mode = RationalFraction.FormatMode.Verbose, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Limit_To_Max_Decimal_Places, int max_decimal_places = 16)
        {
            if (f == null)
            {
                return TimingDeviceGlobals.INVALID_FREQUENCY_STRING;
            }
            return f.ToFormattedString(mode, UnitID.Hertz, RationalFraction.JOL.Wrap_In_Parens, repeating_decimal_mode, max_decimal_places);
        }

        /// <summary>
        /// Rescales the time by a power of ten so its mantissa lies in [1, 10) and passes the
        /// exponent as a suffix, only when it is below -9 or 6 and above; a null time returns the
        /// invalid-frequency string.
        /// </summary>
        public static string ToSecondsString(this RationalFraction time, RationalFraction.FormatMode mode = RationalFraction.FormatMode.Verbose, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Limit_To_Max_Decimal_Places, int max_decimal_places = 16)
        {
            if (time == null)
            {
                return TimingDeviceGlobals.INVALID_FREQUENCY_STRING;
            }
            // The exponent comes from a double conversion, so it is only as exact as the double;
            // for 2.5e-12 s, d is -12 and the mantissa is 2.5.
            var d = (double)time == 0 ? 0 : Math.Floor(Math.Log10((double)time));
            if (d < -9 || d >= 6)
            {
                time = time * RationalFraction.Exp10(-d);
            }
            // Fractions are suppressed here instead of wrapped, because a bracketed fraction
            // followed by an exponent would read ambiguously.
            return time.ToFormattedString(mode, UnitID.Seconds, RationalFraction.JOL.Suppress, repeating_decimal_mode, max_decimal_places, (d < -9 || d >= 6) ? " " + Math.Round(d) : "");
        }

        public static string ToScientificString(this RationalFraction value, RationalFraction.FormatMode mode = RationalFraction.FormatMode.Verbose, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Limit_To_Max_Decimal_Places, int max_decimal_places = 16)
        {
            if (value == null)
            {
                return TimingDeviceGlobals.INVALID_FREQUENCY_STRING;
            }
            // The limit values signal an earlier overflow or division by zero, and their logarithm
            // would give an exponent that means nothing.
            if (value == RationalFraction.MIN_VAL || value == RationalFraction.MAX_VAL)
            {
                throw new System.ArgumentException($"The RationalFraction has hit a limit. This can be caused by division by zero, or divisors too small to be represented accurately.");
            }
            // For 12345, exps is 4 and the scaled value is 1.2345, formatted with the suffix "e4".
            var exps = (double)value == 0 ? 0 : Math.Floor(Math.Log10((double)value));
            value = value * RationalFraction.Inv(RationalFraction.Exp(10, exps));
            var s = value.ToFormattedString(mode, UnitID.None, RationalFraction.JOL.Suppress, repeating_decimal_mode, max_decimal_places, $"e{exps}");

            // Matches the first decimal point that has no digit before it and a nonzero digit
            // somewhere after it, and inserts a zero before that point; only the first match is
            // replaced.
            var wrn = new Regex(@"(?<!\d)\.(?=\d*[1-9])");
            s = wrn.Replace(s, "0.", 1);
            return s;
        }

        /// <summary>
        /// A number in scientific form with the given decimals; empty for no value.
        /// </summary>
        public static string ToScientificString(this double? value, int decimals)
        {
            return value.HasValue ? value.Value.ToString("E" + decimals, System.Globalization.CultureInfo.InvariantCulture) : "";
        }

        /// <summary>
        /// A number with at least min_decimals and at most max_decimals decimals; empty for no value.
        /// </summary>
        public static string ToDecimalString(this double? value, int min_decimals, int max_decimals)
        {
            if (!value.HasValue) return "";
            string format = "0." + new string('0', min_decimals) + new string('#', System.Math.Max(0, max_decimals - min_decimals));
            return value.Value.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string ToDividerString(this RationalFraction f, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Limit_To_Max_Decimal_Places, int max_decimal_places = 16)
        {
            if (f == null)
            {
                return TimingDeviceGlobals.INVALID_FREQUENCY_STRING;
            }
            return f.ToFormattedString(RationalFraction.FormatMode.Verbose, UnitID.None, RationalFraction.JOL.Wrap_In_Parens, repeating_decimal_mode, max_decimal_places);
        }

        /// <summary>
        /// A max_decimals_places of -1 is passed to the formatter unchanged, so its meaning is set
        /// by ToFormattedString.
        /// </summary>
        public static string ToDividerString(this RationalFraction f, RationalFraction.FormatMode mode, RationalFraction.JOL frac_mode = RationalFraction.JOL.Wrap_In_Parens, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Limit_To_Max_Decimal_Places, int max_decimals_places = -1)
        {
            if (f == null)
            {
                return TimingDeviceGlobals.INVALID_FREQUENCY_STRING;
            }
            return f.ToFormattedString(mode, UnitID.None, frac_mode, repeating_decimal_mode, max_decimals_places);
        }

        /// <summary>
        /// The form a frequency plan's text (SiMock2FreqPlan) asks for: the default form above.
        /// </summary>
        public static string ToFreqString(this RationalFraction f, bool freq_plan)
        {
            return f.ToFreqString();
        }

        /// <summary>The divider in a notation (the Si538x DCO views'), with so many decimals at most.</summary>
        public static string ToDividerString(this RationalFraction f, RationalFraction.Notation notation, int max_decimal_places)
        {
            return f.As_String(RationalFraction.FormatMode.Normal, UnitID.None, notation, RationalFraction.Grouping.None, max_decimal_places, "");
        }

        public static string ToDividerString(this RationalFraction f, bool freq_plan)
        {
            return f.ToDividerString();
        }

        public static string ToPctString(this RationalFraction f, RationalFraction.FormatMode mode = RationalFraction.FormatMode.Verbose, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Limit_To_Max_Decimal_Places, int max_decimal_places = 16)
        {
            if (f == null)
            {
                return TimingDeviceGlobals.INVALID_FREQUENCY_STRING;
            }
            // Item1 is the scaled value and Item2 is the unit label placed after the number.
            var ppm = f.ToPpmStringTuple(max_decimal_places);
            var s = ppm.Item1.ToFormattedString(mode, UnitID.None, RationalFraction.JOL.Wrap_In_Parens, repeating_decimal_mode, max_decimal_places);
            // A fraction result shows as "(a / b)", so the unit goes inside the closing
            // parenthesis and after the opening one, not at the end.
            if (s.Contains(" / "))
            {
                s = Regex.Replace(s, @"(?<=.)\)", " " + ppm.Item2 + ")");
                s = Regex.Replace(s, @"(?<=^\()", " " + ppm.Item2 + " (");
            }
            else
            {
                s = s + " " + ppm.Item2;
            }
            return s;
        }

        #endregion


        #region File Location: ProjectMisc/Device/Defs/Misc/RationalFraction_Fitting.cs


        //--------------------------------------------------------------------
        // Fit_Bits_Unsigned
        //
        /// <summary>
        /// Returns a rational approximation to the current value that fits within the specified number of bits.
        /// </summary> 
        //--------------------------------------------------------------------
        public static RationalFraction Fit_Bits_Unsigned(this RationalFraction f, FractionalDividerLimits limits)
        {
            // Numerator and denominator bit widths come from the divider limits, so the result can
            // lose precision compared with the exact value.
            return f.Best_Fit(limits.N_Bits, limits.D_Bits);
        }

        #endregion


        #region File Location: ProjectMisc/Device/Defs/Misc/DeviceExtensions.cs

        /// <summary>
        /// Counts distinct values using Frequency's own equality; clocks with equal frequencies
        /// count once.
        /// </summary>
        public static int Num_Unique_Frequencies(this IEnumerable<IClock> clocks)
        {
            return clocks.Select(c => c.Frequency)
                .Distinct()
                .Count();
        }

        /// <summary>
        /// Symmetric and never negative; equal indices give zero.
        /// </summary>
        public static int Index_Distance(this IClockIndexedConfig clock1, IClockIndexedConfig clock2)
        {
            return Math.Abs(clock1.Index - clock2.Index);
        }

        /// <summary>
        /// The base library's HasSameElements under the name the design lists call: with in_same_order
        /// false the items may come in any order.
        /// </summary>
        public static bool Has_Same_Items<T>(this IEnumerable<T> items, IEnumerable<T> other, bool in_same_order)
        {
            return ClassExtensions.HasSameElements(items, other, in_same_order);
        }



        #endregion
    }
}
