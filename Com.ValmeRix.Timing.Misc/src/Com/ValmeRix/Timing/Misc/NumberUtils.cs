using A;
using Free;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The number helpers under the names that RationalFraction uses; the work is done by NumberHelpers.
    /// </summary>
    public static class NumberUtils
    {
        /// <summary>A number as the register maps and baselines write it: 0x hex, 0b binary, hex when it holds A-F, else decimal.</summary>
        public static ulong Parse_Number(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return Convert.ToUInt64(text.Substring(2), 16);
            if (text.StartsWith("0b", StringComparison.OrdinalIgnoreCase))
                return Convert.ToUInt64(text.Substring(2), 2);
            if (text.IndexOfAny("ABCDEFabcdef".ToCharArray()) >= 0)
                return Convert.ToUInt64(text, 16);
            return ulong.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The Si5332 field programmer's name for Parse_Number.</summary>
        public static ulong ConvertToNumber(string text) { return Parse_Number(text); }
        /// <summary>The low byte of the number the text writes (the Si5332 field programmer's frames).</summary>
        public static byte GetLowByte(string text) { return (byte)Parse_Number(text); }

        /// <summary>Which end of a range of numbers a search prefers.</summary>
        public enum NumberFlavor
        {
            Small,
            Large,
        }

        /// <summary>
        /// The decimal digits of a fraction below one; Overflow counts the expansions cut short at
        /// the digit limit.
        /// </summary>
        public class CanonicalForm
        {
            public readonly NumberHelpers.OC Form;
            public CanonicalForm(NumberHelpers.OC form) { Form = form; }
            public string Digits { get { return Form.H; } }
            public int Overflow { get { return Form.U ? 1 : 0; } }
            public bool InfinitePresentation { get { return Form.L; } }
            public override string ToString() { return Form.ToString(); }
        }

        public static bool IsValid(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        public static CanonicalForm Canonicalize(BigRational value, int maxDigits, bool detectPeriodic)
        {
            return new CanonicalForm(NumberHelpers.HX(value, maxDigits, detectPeriodic));
        }

        public static CanonicalForm Canonicalize(BigInteger numerator, BigInteger denominator, int maxDigits, bool detectPeriodic)
        {
            return new CanonicalForm(NumberHelpers.HX(numerator, denominator, maxDigits, detectPeriodic));
        }

        public static RationalFraction LCM(IList values)
        {
            return new RationalFraction(NumberHelpers.LCM(values));
        }

        public static RationalFraction FindLCM(RationalFraction first, RationalFraction second)
        {
            return NumberHelpers.LCM(first, second);
        }

        public static RationalFraction FindLCM(IList<RationalFraction> values)
        {
            RationalFraction result = values[0];
            for (int i = 1; i < values.Count; i++)
                result = NumberHelpers.LCM(result, values[i]);
            return result;
        }

        public static ulong Max_Unsigned_Value(int bits)
        {
            return bits >= 64 ? ulong.MaxValue : (1UL << bits) - 1;
        }

        // Si538xGlobals' name (as EZNumerics).
        public static ulong UInt64_Max_Value_For_Bit_Width(int bits) { return Max_Unsigned_Value(bits); }
    }
}
