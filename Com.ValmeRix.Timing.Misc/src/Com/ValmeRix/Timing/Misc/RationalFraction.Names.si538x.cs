/*
 * Gives RationalFraction a set of extra names that other code calls. Each member forwards in one
 * line to a constructor, operator, conversion or method of the class itself, so none of them holds
 * state or adds a rule of its own. Many names lead to the same operation, and edge-case behaviour
 * on null, overflow or non-whole values is always that of the target. Changing one forward changes
 * what every caller using that name gets.
 */
using System;
using System.Numerics;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The names under which the Si538x plans, solvers and configurations call
    /// RationalFraction's conversions, operators and tests; each forwards to RationalFraction.cs.
    /// </summary>
    public partial class RationalFraction
    {
        public static RationalFraction From_Double(double value) { return new RationalFraction(value); }
        public static RationalFraction From_Int(long value) { return new RationalFraction(value); }

        public static RationalFraction Div(RationalFraction a, RationalFraction b) { return a / b; }
        public static RationalFraction Mult(RationalFraction a, RationalFraction b) { return a * b; }
        public static RationalFraction Sub(RationalFraction a, RationalFraction b) { return a - b; }

        /// <summary>
        /// Three spellings of the same inequality test; they must stay alike because callers use
        /// any of them.
        /// </summary>
        public static bool Not_Equals(RationalFraction a, RationalFraction b) { return a != b; }
        public static bool Not_Equal(RationalFraction a, RationalFraction b) { return a != b; }
        public static bool NotEqual(RationalFraction a, RationalFraction b) { return a != b; }
        /// <summary>
        /// Gt and GreaterThan, Ge, Lt and LessThan, and Le each forward to the class's own
        /// comparison operator, so the ordering is whatever that operator defines.
        /// </summary>
        public static bool GreaterThan(RationalFraction a, RationalFraction b) { return a > b; }
        public static bool Gt(RationalFraction a, RationalFraction b) { return a > b; }
        public static bool Ge(RationalFraction a, RationalFraction b) { return a >= b; }
        public static bool LessThan(RationalFraction a, RationalFraction b) { return a < b; }
        public static bool Lt(RationalFraction a, RationalFraction b) { return a < b; }
        public static bool Le(RationalFraction a, RationalFraction b) { return a <= b; }

        /// <summary>
        /// These forward to the explicit casts, so To_Long and To_ULong keep whatever truncation or
        /// overflow those casts have.
        /// </summary>
        public static double To_Double(RationalFraction value) { return (double)value; }
        public static decimal ToDecimal(RationalFraction value) { return (decimal)value; }
        public static long To_Long(RationalFraction value) { return (long)value; }
        public double ToDouble() { return (double)this; }
        public ulong To_ULong() { return (ulong)this; }

        /// <summary>
        /// Every whole-number test here calls IsWholeNumber and every fractional test negates it,
        /// so a value is always exactly one of the two.
        /// </summary>
        public bool Is_Integer() { return IsWholeNumber(); }
        public bool Is_Whole_Number() { return IsWholeNumber(); }
        public bool Is_Integer_Frequency() { return IsWholeNumber(); }
        public bool Integer { get { return IsWholeNumber(); } }
        public bool Is_Fractional() { return !IsWholeNumber(); }
        public bool IsFractional { get { return !IsWholeNumber(); } }
        /// <summary>
        /// These compare by value through the class's == operator, not by reference.
        /// </summary>
        public bool Is_Zero() { return this == 0; }
        public bool IsZero { get { return this == 0; } }
        public bool Is_One() { return this == 1; }
    }

    // More of the Si538x names: tests, parts, conversions and the formatting choices its plans pass.
    public partial class RationalFraction
    {
        /// <summary>Where the plans pass a rounding or unit choice in place of HOL (Exact: every digit of a terminating decimal, the phase-noise chart's).</summary>
        public static class Rounding { public const HOL Nearest = HOL.Limit_To_Max_Decimal_Places; public const HOL Exact = HOL.All; }
        /// <summary>
        /// These constants only alias HOL members, so Rounding.Nearest and
        /// PhaseFrequencyDetectorMargin hand over the same value.
        /// </summary>
        public static class HorzUnit { public const HOL Auto = HOL.Auto; }
        public static HOL PhaseFrequencyDetectorMargin { get { return HOL.Limit_To_Max_Decimal_Places; } }

        public double GetDoubleFraction() { return (double)this; }
        public RationalFraction Frequency { get { return this; } }
        public RationalFraction Freq() { return this; }
        /// <summary>
        /// Divides the double conversion by 1e9; for example, 2.5e9 gives 2.5.
        /// </summary>
        public double GHz { get { return (double)this / 1e9; } }
        public RationalFraction JZ() { return Round(); }
        /// <summary>
        /// Narrows the ulong conversion to uint, so the result only means the value when it fits in
        /// 32 bits.
        /// </summary>
        public uint ToUint32() { return (uint)(ulong)this; }
        public BigInteger Nr { get { return N; } }
        public BigInteger To_BigInteger() { return ToBigInteger(); }
        public BigInteger ToInteger() { return ToBigInteger(); }
        public bool Is_Not_Two() { return this != 2; }
        public bool Is_Frac { get { return !IsWholeNumber(); } }
        /// <summary>
        /// Odd is tested only for whole numbers: 3 is odd, while 5/2 is not odd, and ToBigInteger
        /// is reached only after the whole-number check passes.
        /// </summary>
        public bool IsOdd { get { return IsWholeNumber() && !ToBigInteger().IsEven; } }
        public bool LE(RationalFraction other) { return this <= other; }
        public bool Is_Ge(RationalFraction other) { return this >= other; }
        /// <summary>
        /// Both bounds are parsed by the string constructor on every call and are inclusive: with
        /// "1" and "2", both 1 and 2 count as between.
        /// </summary>
        public bool IsBet(string low, string high) { return this >= new RationalFraction(low) && this <= new RationalFraction(high); }
        public RationalFraction FractionalPart() { return Frac(); }
        public RationalFraction Fit(int numeratorBits, int denominatorBits) { return Best_Fit(numeratorBits, denominatorBits); }
        /// <summary>
        /// With no digit count the standard "E" format applies, giving six fraction digits (1234567
        /// gives 1.234567E+006); digits 2 gives 1.23E+006.
        /// </summary>
        public string FormatE(int digits = -1) { return ((double)this).ToString(digits < 0 ? "E" : "E" + digits); }
        /// <summary>
        /// Scales by 100 before formatting to six significant digits; for example, 0.125 gives
        /// "12.5%".
        /// </summary>
        public string Format_Pct() { return ((double)this * 100).ToString("G6") + "%"; }
        /// <summary>
        /// Fixes the rest of the arguments: no unit, JOL.Suppress, and 16 as the decimal-place
        /// limit.
        /// </summary>
        public string ToExactString() { return ToFormattedString(FormatMode.Exact, Units.UnitID.None, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, 16); }
        /// <summary>
        /// show_fraction switches two arguments together: Verbose instead of Decimal, and
        /// Wrap_In_Parens instead of Suppress.
        /// </summary>
        public string ToShortString(int max_decimal_places, bool show_fraction) { return ToFormattedString(show_fraction ? FormatMode.Verbose : FormatMode.Decimal, Units.UnitID.None, show_fraction ? JOL.Wrap_In_Parens : JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places); }
        public string To_Decimal_String(int max_decimal_places, bool show_fraction) { return ToShortString(max_decimal_places, show_fraction); }
        public string KF(JOL frac_mode) { return ToFormattedString(FormatMode.Verbose, Units.UnitID.None, frac_mode, HOL.Limit_To_Max_Decimal_Places, 16); }

        public static bool IsNull(RationalFraction value) { return ReferenceEquals(value, null); }
        public static RationalFraction Convert(double value) { return new RationalFraction(value); }
        /// <summary>
        /// Returns one of the three references given, so Clamp(5, 1, 3) returns max itself. Min is
        /// tested first.
        /// </summary>
        public static RationalFraction Clamp(RationalFraction value, RationalFraction min, RationalFraction max) { return value < min ? min : value > max ? max : value; }
    }

    // The Si538x views make fractions and compare them under these names. The static forms take
    // double? and long, as RationalFraction.cs holds FromDouble(double) and FromInt32(int) for its constructors.
    public partial class RationalFraction
    {
        /// <summary>
        /// value.Value throws InvalidOperationException when value is null, so callers must pass a
        /// number.
        /// </summary>
        public static RationalFraction FromDouble(double? value) { return new RationalFraction(value.Value); }
        public static RationalFraction FromInt32(long value) { return new RationalFraction(value); }
        public bool IsSameNumericValueAs(RationalFraction other) { return this == other; }
    }
}
