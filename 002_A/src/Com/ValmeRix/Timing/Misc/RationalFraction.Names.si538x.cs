using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The names under which the Si538x plans, solvers and configurations (026) call
    /// RationalFraction's conversions, operators and tests; each forwards to RationalFraction.cs.
    /// </summary>
    public partial class RationalFraction
    {
        public static RationalFraction From_Double(double value) { return new RationalFraction(value); }
        public static RationalFraction From_Int(long value) { return new RationalFraction(value); }

        public static RationalFraction Div(RationalFraction a, RationalFraction b) { return a / b; }
        public static RationalFraction Mult(RationalFraction a, RationalFraction b) { return a * b; }
        public static RationalFraction Sub(RationalFraction a, RationalFraction b) { return a - b; }

        public static bool Not_Equals(RationalFraction a, RationalFraction b) { return a != b; }
        public static bool NotEqual(RationalFraction a, RationalFraction b) { return a != b; }
        public static bool GreaterThan(RationalFraction a, RationalFraction b) { return a > b; }
        public static bool Gt(RationalFraction a, RationalFraction b) { return a > b; }
        public static bool Ge(RationalFraction a, RationalFraction b) { return a >= b; }
        public static bool LessThan(RationalFraction a, RationalFraction b) { return a < b; }
        public static bool Lt(RationalFraction a, RationalFraction b) { return a < b; }
        public static bool Le(RationalFraction a, RationalFraction b) { return a <= b; }

        public static double To_Double(RationalFraction value) { return (double)value; }
        public static decimal ToDecimal(RationalFraction value) { return (decimal)value; }
        public static long To_Long(RationalFraction value) { return (long)value; }
        public double ToDouble() { return (double)this; }
        public ulong To_ULong() { return (ulong)this; }

        public bool Is_Integer() { return IsWholeNumber(); }
        public bool Is_Whole_Number() { return IsWholeNumber(); }
        public bool Is_Integer_Frequency() { return IsWholeNumber(); }
        public bool Integer { get { return IsWholeNumber(); } }
        public bool Is_Fractional() { return !IsWholeNumber(); }
        public bool IsFractional { get { return !IsWholeNumber(); } }
        public bool Is_Zero() { return this == 0; }
        public bool IsZero { get { return this == 0; } }
        public bool Is_One() { return this == 1; }
    }
}
