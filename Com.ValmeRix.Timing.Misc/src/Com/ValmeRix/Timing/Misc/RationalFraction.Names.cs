using System;
using System.Numerics;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The short names under which the parts call RationalFraction's operators and conversions;
    /// each forwards to the operator or method of RationalFraction.cs. Arguments of the number
    /// types reach them through RationalFraction's implicit conversions.
    /// </summary>
    public partial class RationalFraction
    {
        /// <summary>
        /// The result of an explicit conversion, which callers cast or assign to the number type
        /// they need.
        /// </summary>
        public struct Converted
        {
            readonly RationalFraction value;
            public Converted(RationalFraction value) { this.value = value; }
            public static implicit operator double(Converted c) { return (double)c.value; }
            public static implicit operator double?(Converted c) { return (double?)c.value; }
            public static implicit operator float(Converted c) { return (float)c.value; }
            public static implicit operator decimal(Converted c) { return (decimal)c.value; }
            public static implicit operator long(Converted c) { return (long)c.value; }
            public static implicit operator ulong(Converted c) { return (ulong)c.value; }
            public static implicit operator int(Converted c) { return (int)c.value; }
            public static implicit operator uint(Converted c) { return (uint)c.value; }
            public static implicit operator short(Converted c) { return (short)c.value; }
            public static implicit operator ushort(Converted c) { return (ushort)c.value; }
            public static implicit operator byte(Converted c) { return (byte)c.value; }
            public static implicit operator sbyte(Converted c) { return (sbyte)c.value; }
            public static implicit operator BigInteger(Converted c) { return (BigInteger)c.value; }
        }

        // Conversions
        public static RationalFraction OA(RationalFraction value) { return value; }
        public static RationalFraction GX(RationalFraction value) { return value; }
        public static RationalFraction Of(RationalFraction value) { return value; }
        public static Converted GA(RationalFraction value) { return new Converted(value); }
        public static Converted ZX(RationalFraction value) { return new Converted(value); }
        public static Converted To_Scalar(RationalFraction value) { return new Converted(value); }

        // Arithmetic
        public static RationalFraction UZ(RationalFraction a, RationalFraction b) { return a + b; }
        public static RationalFraction KX(RationalFraction a, RationalFraction b) { return a + b; }
        public static RationalFraction PZ(RationalFraction a, RationalFraction b) { return a - b; }
        public static RationalFraction YX(RationalFraction a, RationalFraction b) { return a - b; }
        public static RationalFraction MZ(RationalFraction a, RationalFraction b) { return a * b; }
        public static RationalFraction QA(RationalFraction a, RationalFraction b) { return a * b; }
        public static RationalFraction AX(RationalFraction a, RationalFraction b) { return a * b; }
        public static RationalFraction HZ(RationalFraction a, RationalFraction b) { return a / b; }
        public static RationalFraction EX(RationalFraction a, RationalFraction b) { return a / b; }
        public static RationalFraction CZ(RationalFraction a, RationalFraction b) { return a % b; }
        public static RationalFraction HX(RationalFraction a, RationalFraction b) { return a % b; }
        public static RationalFraction AM(RationalFraction a, RationalFraction b) { return Pow(a, b); }
        public static RationalFraction XZ(RationalFraction a) { return -a; }
        public static RationalFraction QX(RationalFraction a) { return -a; }
        public static RationalFraction BA(RationalFraction a) { return Abs(a); }
        public static RationalFraction NX(RationalFraction a) { return Abs(a); }
        public static RationalFraction CA(RationalFraction a, RationalFraction b) { return Min(a, b); }
        public static RationalFraction HF(RationalFraction a, RationalFraction b) { return Min(a, b); }
        public static RationalFraction HA(RationalFraction a, RationalFraction b) { return Max(a, b); }
        public static RationalFraction GCD(RationalFraction a, RationalFraction b) { return A.NumberHelpers.P(a, b); }

        // Comparisons
        public static bool KA(RationalFraction a, RationalFraction b) { return a == b; }
        public static bool VX(RationalFraction a, RationalFraction b) { return a == b; }
        public static bool EQ(RationalFraction a, RationalFraction b) { return a == b; }
        public static bool SF(RationalFraction a, RationalFraction b) { return a == b; }
        public static bool LA(RationalFraction a, RationalFraction b) { return a != b; }
        public static bool BX(RationalFraction a, RationalFraction b) { return a != b; }
        public static bool NEQ(RationalFraction a, RationalFraction b) { return a != b; }
        public static bool WA(RationalFraction a, RationalFraction b) { return a < b; }
        public static bool TX(RationalFraction a, RationalFraction b) { return a < b; }
        public static bool LT(RationalFraction a, RationalFraction b) { return a < b; }
        public static bool ZA(RationalFraction a, RationalFraction b) { return a <= b; }
        public static bool JX(RationalFraction a, RationalFraction b) { return a <= b; }
        public static bool FA(RationalFraction a, RationalFraction b) { return a > b; }
        public static bool OX(RationalFraction a, RationalFraction b) { return a > b; }
        public static bool GT(RationalFraction a, RationalFraction b) { return a > b; }
        public static bool AA(RationalFraction a, RationalFraction b) { return a >= b; }
        public static bool CX(RationalFraction a, RationalFraction b) { return a >= b; }

        // Readable names used by Units and the parts
        public static RationalFraction Create(RationalFraction value) { return value; }
        public static RationalFraction DivideBy(RationalFraction a, RationalFraction b) { return a / b; }
        public static Converted GetValue(RationalFraction value) { return new Converted(value); }
        public static bool IsNegative(RationalFraction value, RationalFraction zero) { return value < zero; }

        // Instance names
        public RationalFraction QZ() { return Floor(); }
        public RationalFraction W() { return Floor(); }
        // The Si5332 planner's name for a copy.
        public RationalFraction GZ() { return Clone(); }
        /// <summary>The higher of two frequencies, as the Si5332 power calculator takes for an output with frequency select.</summary>
        public RationalFraction LCD(RationalFraction other) { return this >= other ? this : other; }
        /// <summary>A divider value past what an integer divider holds: one with a fractional part.</summary>
        public bool Exceeds_Valid_Integer_Limit() { return !IsWholeNumber(); }
        public RationalFraction SX() { return Ceil(); }
        public RationalFraction Ceiling() { return Ceil(); }
        /// <summary>Whether the value is an integer ("iVal").</summary>
        public bool Is_iVal() { return IsWholeNumber(); }
        /// <summary>The integer part (toward zero).</summary>
        public RationalFraction To_iVal() { return new RationalFraction(GetWholePart()); }
        /// <summary>The value for output: a whole number as long, else a double.</summary>
        public object Out { get { return IsWholeNumber() ? (object)(long)this : (double)this; } }
        /// <summary>The same value as a plain fraction (a RationalFraction holds no expression to keep).</summary>
        public RationalFraction Normal_Supplemented_With_Expression_Preserved() { return Clone(); }
        public bool F() { return IsWholeNumber(); }
        public bool Is_Whole() { return IsWholeNumber(); }
        public BigInteger Integer_Part() { return GetWholePart(); }
        public RationalFraction Fraction_Part() { return GetRemainder(); }
        public bool Equals_RationalNumber(RationalFraction other) { return this == other; }
        public RationalFraction Make_Fit(int numeratorBits, int denominatorBits) { return Best_Fit(numeratorBits, denominatorBits); }
        /// <summary>The value in Hz, exact: decimal digits where they end, else "n / d".</summary>
        public string Format_Frequency() { return ToFreqString(FormatMode.Exact, FreqUnit.Hz, 12); }
        public string DM(int remainderLength, bool localize) { return GetRemainderAfterDot(remainderLength, localize); }
        public string ToNString(int remainderLength, bool localize) { return GetRemainderAfterDot(remainderLength, localize); }
        // The crosstalk list's name.
        public string KF(FormatMode mode, Units.UnitID unit, JOL frac_mode, HOL repeating_decimal_mode, int max_decimal_places, string suffix = "") { return ToFormattedString(mode, unit, frac_mode, repeating_decimal_mode, max_decimal_places, suffix); }
        // The crosstalk indicator's name for a frequency's text (the crosstalk list's form).
        public string Format_QMN() { return KF(0, Units.UnitID.Hertz, JOL.Normal, HOL.NoSpace, 4, ""); }
        // The percent entry's name for the decimal with at most max_decimal_places places.
        public string Format(int max_decimal_places) { return ToFormattedString(FormatMode.Normal, Units.UnitID.None, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places); }
        // The Si535x frequency edit's form: the value rounded to max_decimal_places places (Round) or cut there (Truncate), then written in Hz.
        public enum RoundingMode { Round, Truncate }
        public string ToFreqString(FormatMode mode, RoundingMode rounding, int max_decimal_places)
        {
            if (rounding == RoundingMode.Truncate) return ToFreqString(mode, FreqUnit.Hz, max_decimal_places);
            RationalFraction scale = BigInteger.Pow(10, Math.Max(0, max_decimal_places));
            return ((this * scale).Round() / scale).ToFreqString(mode, FreqUnit.Hz, max_decimal_places);
        }
    }
}
