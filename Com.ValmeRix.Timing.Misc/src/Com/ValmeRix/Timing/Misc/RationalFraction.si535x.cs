using System.Numerics;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// RationalFraction members under the names the Si535x planner, register writer and exports
    /// call them by.
    /// </summary>
    public partial class RationalFraction
    {
        public static RationalFraction Million { get { return new RationalFraction( 1000000L ); } }
        public static RationalFraction Billion { get { return new RationalFraction( 1000000000L ); } }

        public static RationalFraction From( long value ) { return new RationalFraction( value ); }
        public static RationalFraction From( BigInteger value ) { return new RationalFraction( value ); }

        /// <summary>The whole part, the part after it, and the whole part as a fraction.</summary>
        public BigInteger Whole { get { return GetWholePart(); } }
        public RationalFraction Fractional { get { return GetRemainder(); } }
        public RationalFraction Integral { get { return new RationalFraction( GetWholePart() ); } }

        /// <summary>The value as plain text (the Si535x messages).</summary>
        public string GF() { return ToString(); }

        /// <summary>The value over the divisor, reduced (a frequency in MHz, a relative error).</summary>
        public RationalFraction Convert_To_Reduced_Decimal( RationalFraction divisor ) { return this / divisor; }

        /// <summary>Decimal digits: exactly so many places when fixed_places is set, else up to so many.</summary>
        public string To_Decimal_Text_String( int places, bool fixed_places )
        {
            return ToFormattedString( fixed_places ? FormatMode.Fixed : FormatMode.Decimal, Units.UnitID.None, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, places );
        }

        /// <summary>The value scaled by a metric prefix so its whole part is not zero, with the prefix's symbol.</summary>
        public string To_SI_Prefix_String()
        {
            return ToFormattedString( FormatMode.NonZeroUnit, Units.UnitID.None, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, 9 ).Trim();
        }

        /// <summary>
        /// The value itself when its denominator fits the width, else the closest fraction whose
        /// denominator does (continued fractions).
        /// </summary>
        public static RationalFraction LimitDenominator( RationalFraction value, Integer width )
        {
            BigInteger max = width.Max_Value;
            return Force_Within_Limit( value, ( n, d ) => d <= max );
        }
    }

    /// <summary>
    /// An unsigned whole-number field of so many bits (the Si535x divider registers' widths).
    /// </summary>
    public struct Integer
    {
        public readonly int Bits;

        public Integer( int bits ) { Bits = bits; }

        /// <summary>The largest value the field holds: 2^Bits - 1.</summary>
        public BigInteger Max_Value { get { return BigInteger.Pow( 2, Bits ) - 1; } }
    }
}
