/*
 * Wraps a BigRational value in a reference type that adds construction from many numeric types and
 * from text, arithmetic and comparison operators, rounding, bit-length normalization, text
 * presentation and XML serialization. Every operator and named arithmetic method reads the
 * Fraction property of its operands and wraps its result in a new instance. Doubles are mostly
 * routed through decimal, both in the double constructor and in ToBigRational, so their conversion
 * follows decimal's range and precision. FromString and ToPresentationConst both consult
 * MetricPrefixes: a prefix name can scale a value while it is parsed, and a prefix can be chosen
 * for a value while it is presented. The nested comparers, result holders and enums serve
 * CompareTo, DivRem and the presentation methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using Free;
using System.Numerics;
using Newtonsoft.Json;

using Com.ValmeRix.Timing.Core;

namespace Com.ValmeRix.Timing.Misc
{
    [Serializable]
    [ValueObject]
    [JsonConverter( typeof( RationalFractionJsonConverter ) )]
    /// <summary>
    /// RationalFraction wraps BigRational - the main difference is XML serialization
    /// </summary>
    public partial class RationalFraction : ICloneable, IDotNetCloneable< RationalFraction >, IComparable< RationalFraction >, IComparable, IXmlSerializable
    {
        /// <summary>
        /// Default number of fraction digits used by the presentation when no length is specified
        /// </summary>
        public static int DefaultPrecision  = 100;
        /// <summary>
        /// Shared comparer that puts null before any value and otherwise orders by value; CompareTo
        /// delegates to it, so sorting through IComparable follows the same rule.
        /// </summary>
        public static readonly IComparer Ascending = new AscendingComparer();
        /// <summary>
        /// Shared comparer with the reverse order: larger values come first and null comes after
        /// all values.
        /// </summary>
        public static readonly IComparer Descending = new DescendingComparer();
        #region Constructors  ------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Creates rational fraction with 0 numerator and 1 denominator
        /// </summary>
        public RationalFraction ()
        {
            Fraction = new BigRational( 0, 1 );
        }
        /// <summary>
        /// Creates rational fraction with the specified numerator and 1 denominator. For example 25/1.
        /// </summary>
        /// <param name="n">numerator</param>
        public RationalFraction ( BigInteger n )
        {
            Fraction = new BigRational( n );
        }
        /// <summary>
        /// Creates rational fraction with specified numerator and specified denominator 
        /// </summary>
        /// <param name="n">Numerator</param>
        /// <param name="d">Denumerator</param>
        public RationalFraction ( BigInteger n, BigInteger d )
        {
            Fraction = new BigRational( n, d );
        }
        /// <summary>
        /// Creates rational fraction with specified numerator and specified denominator 
        /// </summary>
        /// <param name="n">Numerator</param>
        /// <param name="d">Denumerator</param>
        public RationalFraction ( double n, double d )
        {
            // Each argument is checked by NumberUtils.IsValid before any conversion, so the
            // exception names the first rejected argument.
            if (!NumberUtils.IsValid( n ))
            {
                throw new ArgumentException ("n double is not valid");
            }
            if (!NumberUtils.IsValid( d ))
            {
                throw new ArgumentException ("d double is not valid");
            }
            // The casts to BigInteger drop any fractional part of each double, so (7.9, 2.0)
            // yields 7/2 rather than 7.9/2.
            Fraction = new BigRational( (BigInteger)n, (BigInteger)d );
        }
        /// <summary>
        /// Creates rational fraction with specified whole part, numerator and specified denominator 
        /// </summary>
        /// <param name="whole">Whole part</param>
        /// <param name="n">Numerator</param>
        /// <param name="d">Denumerator</param>
        public RationalFraction ( BigInteger whole, BigInteger n, BigInteger d )
        {
            Fraction = new BigRational( whole, n, d );
        }
        /// <summary>
        /// Creates rational fraction with specified whole part, numerator and specified denominator 
        /// </summary>
        /// <param name="whole">Whole part</param>
        /// <param name="n">Numerator</param>
        /// <param name="d">Denumerator</param>
        public RationalFraction ( double whole, double n, double d )
        {
            if (!NumberUtils.IsValid( whole ))
            {
                throw new ArgumentException ("whole double is not valid");
            }
            if (!NumberUtils.IsValid( n ))
            {
                throw new ArgumentException ("n double is not valid");
            }
            if (!NumberUtils.IsValid( d ))
            {
                throw new ArgumentException ("d double is not valid");
            }
            // Each of the three parts is truncated in the same way as in the two-argument double
            // constructor; (2.5, 1.9, 4.0) is built from whole 2, numerator 1 and denominator 4.
            Fraction = new BigRational( (BigInteger)whole, (BigInteger)n, (BigInteger)d );
        }
        /// <summary>
        /// Creates rational fraction with specified numerator and 1 denominator.
        /// </summary>
        /// <param name="n">numerator</param>
        public RationalFraction ( ulong n )
        {
            Fraction = new BigRational( n, 1 );
        }
        /// <summary>
        /// Creates rational fraction with specified numerator and specified denominator 
        /// </summary>
        /// <param name="n">Numerator</param>
        /// <param name="d">Denumerator</param>
        public RationalFraction ( ulong n, ulong d )
        {
            Fraction = new BigRational( n, d );
        }
        /// <summary>
        /// Creates rational fraction with specified whole part, numerator and specified denominator 
        /// </summary>
        /// <param name="whole">Whole part</param>
        /// <param name="n">Numerator</param>
        /// <param name="d">Denumerator</param>
        public RationalFraction ( ulong whole, ulong n, ulong d )
        {
            Fraction = new BigRational( whole, n, d );
        }
        /// <summary>
        /// Creates rational fraction with specified numerator and 1 denominator.
        /// </summary>
        /// <param name="n">numerator</param>
        public RationalFraction ( long n ) 
        {
            Fraction = new BigRational(  n, 1  );
        }
        /// <summary>
        /// Creates rational fraction with specified numerator and specified denominator 
        /// </summary>
        /// <param name="n">Numerator</param>
        /// <param name="d">Denumerator</param>
        public RationalFraction ( long n, long d ) 
        {
            Fraction = new BigRational(  n, d  );
        }
        /// <summary>
        /// Creates rational fraction with specified whole part, numerator and specified denominator 
        /// </summary>
        /// <param name="whole">Whole part</param>
        /// <param name="n">Numerator</param>
        /// <param name="d">Denumerator</param>
        public RationalFraction ( long whole, long n, long d )
        {
            Fraction = new BigRational( whole, n, d );
        }
        /// <summary>
        /// Constructs the RationalFraction from another one
        /// </summary>
        /// <param name="r">r</param>
        public RationalFraction ( RationalFraction r )
        {
            // Takes the BigRational of r directly, so r must not be null because r.Fraction is
            // read.
            Fraction = r.Fraction;
        }

        public RationalFraction( decimal value )
        {
            // Uses the same decimal route as the decimal case of the object constructor.
            FromDecimal( value );
        }
        /// <summary>
        /// The double is first cast to decimal, which keeps at most 15 significant digits and
        /// throws OverflowException for NaN, infinities and magnitudes beyond decimal's range; the
        /// implicit conversions from float and double end up here.
        /// </summary>
        public RationalFraction( double value ) : this( (decimal)value )
        {
        }
        public RationalFraction( string value )
        {
            // Parses the text with FromString; the accepted forms are described there.
            FromString( value );
        }
        /// <summary>
        /// Constructs the Rational fraction from the specified object. Uses appropriate FromXXX method, where XXX is the value's type name.
        /// </summary>
        /// <param name="value">Value</param>
        public RationalFraction( object value )
        {
            // Dispatch is by exact runtime type, so a boxed int matches only the int branch; a
            // boxed float, char or any other unlisted type reaches the final exception.
            if( value == null )
            {
                throw new ArgumentNullException();
            }
            if( value is RationalFraction )
            {
                FromRationalFraction( (RationalFraction)value );
            }
            else if( value is BigRational )
            {
                FromBigRational( (BigRational)value );
            }
            else if( value is ulong )
            {
                FromUInt64( (ulong)value );
            }
            else if( value is uint )
            {
                FromUInt32( (uint)value );
            }
            else if( value is ushort )
            {
                FromUInt16( (ushort)value );
            }
            else if( value is byte )
            {
                FromByte( (byte)value );
            }
            else if( value is long )
            {
                FromInt64( (long)value );
            }
            else if( value is int )
            {
                FromInt32( (int)value );
            }
            else if( value is short )
            {
                FromInt16( (short)value );
            }
            else if( value is sbyte )
            {
                FromSByte( (sbyte)value );
            }
            else if( value is double )
            {
                FromDouble( (double)value );
            }
            else if( value is decimal )
            {
                FromDecimal( (decimal)value );
            }
            else if( value is string )
            {
                FromString( (string)value );
            }
            else
            {
                throw new FormattedException( "Don't know how to convert a value of the type {0} to a Rational Fraction", value.GetType() );
            }
        }

        /// <summary>
        /// The only state of an instance: every other member reads or replaces it. Its public
        /// setter lets callers change a value in place, and equality and hashing follow that
        /// change.
        /// </summary>
        public BigRational Fraction
        {
            get; set;
        }
        /// <summary>
        /// Setting N rebuilds the BigRational with the current denominator, so any reduction made
        /// by the BigRational constructor applies and D may read back differently afterwards.
        /// </summary>
        public BigInteger N
        {
            get 
            {
                return Fraction.Numerator;
            }
            set
            {
                Fraction = new BigRational(  value, Fraction.Denominator );
            }
        }
        /// <summary>
        /// Setting D rebuilds the BigRational with the current numerator, with the same effect on N
        /// as setting N has on D.
        /// </summary>
        public BigInteger D
        {
            get 
            {
                return Fraction.Denominator;
            }
            set
            {
                Fraction = new BigRational( Fraction.Numerator, value );
            }
        }
        /// <summary>
        /// Taken from BigRational.Sign.
        /// </summary>
        public int Sign
        {
            get
            {
                return Fraction.Sign;
            }
        }
        #endregion Constructors -----------------------------------------------------------------------------------------------------------

        #region ICloneable Members ------------------------------------------------------------------------------------------------------
        object ICloneable.Clone()
        {
            return Clone();
        }
        /// <summary>
        /// Builds a new wrapper around the current BigRational, so later assigning Fraction on
        /// either instance does not affect the other.
        /// </summary>
        public RationalFraction Clone()
        {
            return new RationalFraction (Fraction);
        }
        #endregion
        #region Standard Object Methods -------------------------------------------------------------------------------------------------
        /// <summary>
        /// Used to compare this instance with the specified object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current Rational Fraction instance.</param>
        /// <returns>True if the specified object is a RationalFraction, whose value is equal to the value of the current RationalFraction
        /// instance.Otherwise, false.</returns>
        public override bool Equals ( Object obj )
        {
            // Any object that is not a RationalFraction, null included, compares unequal;
            // otherwise equality is by the value of Fraction, which matches GetHashCode.
            RationalFraction o = obj as RationalFraction;
            if (o == null)
            {
                return false;
            }
            return o.Fraction == Fraction;
        }
        /// <summary>
        /// Compares against the stored numerator and denominator exactly, not by value, so the
        /// result depends on the form in which BigRational keeps the fraction.
        /// </summary>
        public bool Equals( ulong num, ulong denom )
        {
            if (N == num)
            {
                return D == denom;
            }
            return false;
        }
        public bool Equals( BigInteger num, BigInteger denom )
        {
            return N == num && D == denom;
        }
        /// <summary>
        /// Hashes Fraction, so values that are equal under Equals produce the same hash.
        /// </summary>
        public override int GetHashCode ()
        {
            return Fraction.GetHashCode();
        }

        /// <summary>
        /// Divides by 10 until the value is no larger than 2^63 - 1, computed in double, and then
        /// truncates to ulong; for example 1e20 becomes 1e19 and then 1e18 before the cast.
        /// </summary>
        private static ulong ReduceDoubleInMax( double d )
        {
            double max = Math.Pow( 2, 63 ) - 1;
            while (d > max)
            {
                d /= 10;
            }
            return (ulong)d;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Is this RationalFraction has zero reminder (denominator == 1)
        /// </summary>
        public bool IsWholeNumber()
        {
            // Checks only the stored denominator.
            return Fraction.Denominator == 1;
        }
        /// <summary>
        /// Is this RationalFraction has non-zero reminder (denominator != 1)
        /// </summary>
        public bool HasRemainder()
        {
            return Fraction.Denominator != 1;
        }

        /// <summary>
        /// A whole number returns false at once; otherwise the answer is the InfinitePresentation
        /// flag from Validate with maxBits -1.
        /// </summary>
        public bool HasInfinitePresentation()
        {
            if (D == 1) return false;
            return Validate( -1 ).InfinitePresentation;
        }

        /// <summary>
        /// A whole value is copied unchanged. A positive value takes its whole part, and a negative
        /// non-whole value takes one less than its whole part; if the whole part truncates toward
        /// zero, -7/2 (whole part -3) floors to -4.
        /// </summary>
        public RationalFraction Floor()
        {
            if (IsWholeNumber())
            {
                return new RationalFraction (Fraction);
            }
            if (this > 0)
            {
                return new RationalFraction (Fraction.GetWholePart());
            }
            return new RationalFraction (Fraction.GetWholePart() - 1);
        }
        /// <summary>
        /// Mirror of Floor: a positive non-whole value goes one above its whole part and a negative
        /// one keeps its whole part, so 7/2 gives 4.
        /// </summary>
        public RationalFraction Ceil()
        {
            if (IsWholeNumber())
            {
                return new RationalFraction (Fraction);
            }
            if (this > 0)
            {
                return new RationalFraction (Fraction.GetWholePart() + 1);
            }
            return new RationalFraction (Fraction.GetWholePart());
        }
        /// <summary>
        /// Ties go away from zero. 5/2 has remainder 1/2, which reaches .5, so Ceil gives 3. For a
        /// negative value the absolute remainder is tested and Floor is used instead, so -5/2 gives
        /// -3 when its fraction part is -1/2.
        /// </summary>
        public RationalFraction Round()
        {
            if (IsWholeNumber())
            {
                return new RationalFraction (Fraction);
            }
            if (this > 0)
            {
                if (GetRemainder() >= .5)
                {
                    return Ceil();
                }
                return Floor();
            }
            else
            {
                if (Abs( GetRemainder() ) >= .5)
                {
                    return Floor();
                }
                return Ceil();
            }
        }
        #endregion
        #region Static Methods


        /// <summary>
        /// Converts the specified value to the rational fraction with the specified denominator and numerator bit lengths.
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="numeratorBitLength">Specified numerator bit length.</param>
        /// <param name="denominatorBitLength">Specified denominator bit length.</param>
        /// <returns>RationalFraction</returns>
        /// <exception cref="FormattedException"></exception>
        public static RationalFraction Normalize( RationalFraction value, byte numeratorBitLength, byte denominatorBitLength )
        {
            // Each limit is the largest value that fits in the given number of bits; for example 8
            // bits give 255.
            BigInteger numerMax = (BigInteger.One << numeratorBitLength) - 1;
            BigInteger denomMax = (BigInteger.One << denominatorBitLength) - 1;

            BigInteger n = value.N, d = value.D;
            // Each pass roughly halves the denominator and recomputes the numerator from the
            // original value, not from the previous approximation, so rounding errors do not pile
            // up. Trace: 1/3 with limits 255 and 1 goes through denominators 3, 2 and 1, and the
            // loop ends once the numerator fits with denominator 1.
            while ((n > numerMax) || (d > denomMax))
            {
                // A denominator of 1 cannot shrink any further, so a numerator that is still above
                // its limit ends here with an exception.
                if (d == BigInteger.One)
                {
                    throw new FormattedException( "ValueCannotBeNormalizedToSpecifiedNumeratorNDenumeratorLengths", value, numerMax, denomMax );
                }
                // Adding the sign before the shift halves a positive denominator rounding up: 3
                // becomes 2, 5 becomes 3 and 2 becomes 1.
                d = (d + d.Sign) >> 1;
                n = BigRational.Round( value.Fraction, d );
            }
            return new RationalFraction( n, d );
        }

        /// <summary>
        /// Converts the specified value to the rational fraction, so the numerator and denominator bit lengths will be no more than the specified ones.
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="portion">Mask the numerator and denominator are checked against.</param>
        /// <returns>RationalFraction</returns>
        /// <exception cref="FormattedException"></exception>
        public static RationalFraction Normalize( RationalFraction value, BigRational.PortionMask portion )
        {
            // Wraps the single mask in a one-element sequence so that the multi-mask overload does
            // all the work.
            return Normalize( value, Enumerable.Repeat( portion, 1 ) );
        }
        /// <summary>
        /// Converts the specified value to the rational fraction, so the portions bit lengths will be no more than the specified ones.
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="portions">Masks the numerator and denominator are checked against.</param>
        /// <returns>RationalFraction</returns>
        /// <exception cref="FormattedException"></exception>
        public static RationalFraction Normalize( RationalFraction value, IEnumerable< BigRational.PortionMask > portions )
        {
            // A null value gives null, and a null mask sequence returns an unchanged copy.
            RationalFraction result = null;
            if (value != null)
            {
                BigInteger n = value.N, d = value.D;
                if (portions != null)
                {
                    // The lambda captures n and d, so every pass tests all masks against the
                    // current candidate; the sequence is enumerated again on each pass.
                    while (!portions.All( part => part( n, d ) ))
                    {
                        if (d == BigInteger.One)
                        {
                            throw new FormattedException( "ValueCannotBeNormalizedToSpecifiedPortionSizes", value );
                        }
                        // Halves the denominator and rounds again from the original value, as the
                        // bit-length overload does.
                        d = (d + d.Sign) >> 1;
                        n = BigRational.Round( value.Fraction, d );
                    }
                }
                result = new RationalFraction( n, d );
            }
            return result;
        }

        public RationalFraction Normalize( int byteLength, int exp )
        {
            // Both limits equal 2^exp - 1; for example exp 8 gives 255.
            RationalFraction maxDenominator = Pow( (RationalFraction)2, (BigInteger)exp ) - 1;
            RationalFraction maxNumerator = Pow( (RationalFraction)2, (BigInteger)exp ) - 1;
            RationalFraction r = new RationalFraction( Fraction );
            // The loop runs only while both parts exceed their limit, and each pass shifts both
            // right by one bit, which truncates. 1000/999 with exp 8 becomes 500/499 and then
            // 250/249, where it stops because both are under 255.
            while (r.N > maxNumerator && r.D > maxDenominator)
            {
                BigInteger numerator = r.N >> 1;
                BigInteger denmonator = r.D >> 1;
                // A denominator shifted down to zero cannot form a fraction, so that case throws
                // before a new value is built.
                if (denmonator == 0)
                {
                    throw new FormattedException( "ValueCannotBeNormalizedToSpecifiedNumeratorNDenumeratorLengths", this, maxNumerator, maxDenominator );
                }
                r = new RationalFraction( numerator, denmonator );
            }
            return r;
        }

        public static RationalFraction operator ++(RationalFraction r)
        {
            // Returns a new instance that is one greater; the operand object itself is not
            // changed.
            return new RationalFraction( r + 1 );
        }
        public static RationalFraction operator --(RationalFraction r)
        {
            return new RationalFraction( r - 1 );
        }
        #region Operators  ---------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Each binary operator combines the two BigRational values and wraps the result in a new
        /// instance; a null operand fails when its Fraction is read.
        /// </summary>
        public static RationalFraction operator /( RationalFraction r1, RationalFraction r2 )
        {
            return new RationalFraction( r1.Fraction / r2.Fraction );
        }
        public static RationalFraction operator %( RationalFraction r1, RationalFraction r2 )
        {
            return new RationalFraction( r1.Fraction % r2.Fraction );
        }
        public static RationalFraction operator *( RationalFraction r1, RationalFraction r2 )
        {
            return new RationalFraction( r1.Fraction * r2.Fraction );
        }
        public static RationalFraction operator +( RationalFraction r1, RationalFraction r2 )
        {
            return new RationalFraction( r1.Fraction + r2.Fraction );
        }
        public static RationalFraction operator -( RationalFraction r1, RationalFraction r2 )
        {
            return new RationalFraction( r1.Fraction - r2.Fraction );
        }
        public static RationalFraction operator -(RationalFraction r)
        {
            // Negation is computed as 0 minus the value.
            return new RationalFraction( (BigRational)0 - r.Fraction );
        }

        public static bool operator < ( RationalFraction number, RationalFraction otherNumber )
        {
            return number.Fraction < otherNumber.Fraction;
        }
        public static bool operator <=(RationalFraction number, RationalFraction otherNumber)
        {
            return number.Fraction <= otherNumber.Fraction;
        }
        public static bool operator >=(RationalFraction number, RationalFraction otherNumber)
        {
            return number.Fraction >= otherNumber.Fraction;
        }
        public static bool operator >(RationalFraction number, RationalFraction otherNumber)
        {
            return number.Fraction > otherNumber.Fraction;
        }
        /// <summary>
        /// The double overloads convert the double with ToBigRational before comparing. They are
        /// also chosen for int literals, as in Floor's this &gt; 0, because the standard conversion
        /// from int to double is preferred over the user-defined conversion from int to
        /// RationalFraction.
        /// </summary>
        public static bool operator <=( RationalFraction number, double otherNumber )
        {
            return number.Fraction <= ToBigRational( otherNumber );
        }
        public static bool operator <( RationalFraction number, double otherNumber )
        {
            return number.Fraction < ToBigRational( otherNumber );
        }
        public static bool operator >=( RationalFraction number, double otherNumber )
        {
            return number.Fraction >= ToBigRational( otherNumber );
        }
        public static bool operator >( RationalFraction number, double otherNumber )
        {
            return number.Fraction > ToBigRational( otherNumber );
        }
        public static bool operator <=( double number, RationalFraction otherNumber )
        {
            return ToBigRational( number ) <= otherNumber.Fraction;
        }
        public static bool operator <( double number, RationalFraction otherNumber )
        {
            return ToBigRational( number ) < otherNumber.Fraction;
        }
        public static bool operator >=( double number, RationalFraction otherNumber )
        {
            return ToBigRational( number ) >= otherNumber.Fraction;
        }
        public static bool operator >( double number, RationalFraction otherNumber )
        {
            return ToBigRational( number ) > otherNumber.Fraction;
        }
        public static bool operator ==(RationalFraction number, RationalFraction otherNumber)
        {
            // Casting to object makes these null tests reference checks, so they do not call this
            // operator again; two nulls are equal, and one null against a value is not.
            if ((object)number == null && (object)otherNumber == null)
            {
                return true;
            }
            if ((object)number == null || (object)otherNumber == null)
            {
                return false;
            }
            return number.Fraction == otherNumber.Fraction;
        }
        public static bool operator !=(RationalFraction number, RationalFraction otherNumber)
        {
            return !(number == otherNumber);
        }
        #endregion
        #region Implicit operators
        /// <summary>
        /// Each integer type widens to BigInteger and becomes a whole value over 1.
        /// </summary>
        public static implicit operator RationalFraction( sbyte val )
        {
            return new RationalFraction( (BigInteger)val );
        }
        public static implicit operator RationalFraction( ushort val )
        {
            return new RationalFraction( (BigInteger)val );
        }
        public static implicit operator RationalFraction( uint val )
        {
            return new RationalFraction( (BigInteger)val );
        }
        public static implicit operator RationalFraction( ulong val )
        {
            return new RationalFraction( (BigInteger)val );
        }
        public static implicit operator RationalFraction( byte val )
        {
            return new RationalFraction( (BigInteger)val );
        }
        public static implicit operator RationalFraction( short val )
        {   
            return new RationalFraction( (BigInteger)val );
        }
        public static implicit operator RationalFraction( int val )
        {
            return new RationalFraction( (BigInteger)val );
        }
        public static implicit operator RationalFraction( long val )
        {
            return new RationalFraction( (BigInteger)val );
        }
        public static implicit operator RationalFraction( BigInteger val )
        {
            return new RationalFraction( val );
        }
        public static implicit operator RationalFraction( float val )
        {
            // A float goes through double and then through the decimal-based double constructor.
            return new RationalFraction( (double)val );
        }
        public static implicit operator RationalFraction( double val )
        {
            return new RationalFraction( val );
        }
        public static implicit operator RationalFraction( double? val )
        {
            // A null nullable maps to a null reference, not to a value.
            if (!val.HasValue) return null;
            return new RationalFraction( val.Value );
        }
        public static implicit operator RationalFraction( decimal val )
        {
            return new RationalFraction( val );
        }
        #endregion
        #region Explicit operators
        public static explicit operator sbyte( RationalFraction val )
        {
            // The narrowing conversions defer to BigRational's explicit conversions, so truncation
            // and overflow follow BigRational's rules.
            return (sbyte)val.Fraction;
        }
        public static explicit operator ushort( RationalFraction val )
        {
            return (ushort)val.Fraction;
        }
        public static explicit operator uint( RationalFraction val )
        {
            return (uint)val.Fraction;
        }
        public static explicit operator ulong( RationalFraction val )
        {
            return (ulong)val.Fraction;
        }
        public static explicit operator byte( RationalFraction val )
        {
            return (byte)val.Fraction;
        }
        public static explicit operator short( RationalFraction val )
        {
            return (short)val.Fraction;
        }
        public static explicit operator int( RationalFraction val )
        {
            return (int)val.Fraction;
        }
        public static explicit operator long( RationalFraction val )
        {
            return (long)val.Fraction;
        }
        public static explicit operator BigInteger( RationalFraction val )
        {
            return (BigInteger)val.Fraction;
        }
        public static explicit operator float( RationalFraction val )
        {
            // Converts through double first, then narrows to float.
            return (float)(double)val.Fraction;
        }
        public static explicit operator double( RationalFraction val )
        {
            return (double)val.Fraction;
        }
        public static explicit operator double?( RationalFraction val )
        {
            // Goes through the double conversion, so for a non-null argument the result always has
            // a value.
            return (double)val;
        }
        public static explicit operator decimal( RationalFraction val )
        {
            return (decimal)val.Fraction;
        }
        #endregion

        #region Arithmetic Methods
        public static RationalFraction Abs( RationalFraction r )
        {
            // Abs, Negate and Invert delegate to BigRational and wrap the result.
            return new RationalFraction( BigRational.Abs( r.Fraction ) );
        }
        public static RationalFraction Negate( RationalFraction r )
        {
            return new RationalFraction( BigRational.Negate( r.Fraction ) );
        }
        public static RationalFraction Invert( RationalFraction r )
        {
            return new RationalFraction( BigRational.Invert( r.Fraction ) );
        }
        public static RationalFraction Add( RationalFraction r1, RationalFraction r2 )
        {
            // Named forms of the operators, with the same behaviour.
            return r1 + r2;
        }
        public static RationalFraction Subtract( RationalFraction r1, RationalFraction r2 )
        {
            return r1 - r2;
        }
        public static RationalFraction Multiply( RationalFraction r1, RationalFraction r2 )
        {
            return r1 * r2;
        }
        public static RationalFraction Divide( RationalFraction r1, RationalFraction r2 )
        {
            return r1 / r2;
        }
        public static RationalFraction Remainder( RationalFraction r1, RationalFraction r2 )
        {
            return r1 % r2;
        }

        public static RationalFraction Max( RationalFraction left, RationalFraction right )
        {
            // Returns one of the arguments itself, not a copy; when the values are equal, the left
            // argument is returned.
            if (left < right)
            {
                return right;
            }
            return left;
        }
        public static RationalFraction Min( RationalFraction left, RationalFraction right )
        {
            // Returns one of the arguments itself; when the values are equal, the left argument is
            // returned.
            if (left > right)
            {
                return right;
            }
            return left;
        }

        public static RationalFractionRemainder DivRem( RationalFraction left, RationalFraction right )
        {
            BigRational remainder;
            // BigRational.Remainder returns the quotient and gives the remainder through its out
            // parameter; both are wrapped in the result holder.
            BigRational quotinent = BigRational.Remainder( left.Fraction, right.Fraction, out remainder );
            return new RationalFractionRemainder { quotinent = new RationalFraction( quotinent ), remainder = new RationalFraction( remainder ) };
        }

        public static RationalFraction Pow( RationalFraction baseValue, BigInteger exponent )
        {
            // Delegates to BigRational.Pow with a whole-number exponent.
            return new RationalFraction( BigRational.Pow( baseValue.Fraction, exponent ) );
        }
        public static RationalFraction Pow( RationalFraction x, RationalFraction y )
        {
            // Only a whole exponent is accepted: 2 raised to 3/1 uses numerator 3 and gives 8,
            // while an exponent of 1/2 throws.
            if (!y.IsWholeNumber())
            {
                throw new Exception( "ExponentMustBeInteger" );
            }
            return Pow( x, y.N );
        }
        public static RationalFraction LCMOf( IList values )
        {
            // LCM work is delegated to NumberUtils.
            return NumberUtils.LCM( values );
        }

        public static BigInteger LeastCommonDenominator(RationalFraction r1, RationalFraction r2)
        {
            // Delegates to BigRational.LeastCommonDenominator.
            return BigRational.LeastCommonDenominator( r1.Fraction, r2.Fraction );
        }

        public static RationalFraction FindLCM( RationalFraction r1, RationalFraction r2 )
        {
            return NumberUtils.FindLCM( r1, r2 );
        }
        public static RationalFraction FindLCM( IList< RationalFraction > values )
        {
            return NumberUtils.FindLCM( values );
        }
        public static RationalFraction LCM( RationalFraction r1, RationalFraction r2 )
        {
            // Aliases of FindLCM.
            return FindLCM( r1, r2 );
        }
        public static RationalFraction LCM( IList< RationalFraction > values )
        {
            return FindLCM( values );
        }

        #endregion
        #endregion

        public override string ToString()
        {
            // Writes the stored numerator, a slash and the denominator, for example 3/4;
            // ToFractionString produces the same text.
            return N.ToString() + "/" + D.ToString();
        }

        public string ToPresentation( RationalFraction.FractionView view )
        {
            // Shortcut for the fraction format with no unit, the default overflow mark and the
            // default digit count; only the fraction view is chosen by the caller.
            return ToPresentation( RationalFraction.PresentationFormat.Fraction, MetricPrefixes.Unit.None, view, RationalFraction.OverflowMark.Default, -1, "" );
        }
        public string GetPresentation( RationalFraction.FractionView view )
        {
            // Alias of ToPresentation(FractionView).
            return ToPresentation( view );
        }
        public string GetPresentation( RationalFraction.PresentationFormat format, MetricPrefixes.Unit c = MetricPrefixes.Unit.None, RationalFraction.FractionView r = RationalFraction.FractionView.Mixed, RationalFraction.OverflowMark o = RationalFraction.OverflowMark.Default, int denominatorLength = -1, string suffix = "" )
        {
            // Alias of the full ToPresentation overload, with the same defaults.
            return ToPresentation( format, c, r, o, denominatorLength, suffix );
        }

            /// <summary>
            /// Converts this Rational Fraction to the presentation specific to the specifed format validated with the specified denominator length.
            /// </summary>
            /// <param name="format">Format, in which we want to see the presentation.</param>
            /// <param name="c">Unit the value is scaled to.</param>
            /// <param name="r">How the fraction part of the presentation is written.</param>
            /// <param name="o">Mark appended when the fraction digits are cut off.</param>
            /// <param name="denominatorLength">The length of the fraction part.
            /// Default value -1 means the default length is used.</param>
            /// <param name="suffix">An optional suffix</param>
            /// <returns>Presentation</returns>
            public string ToPresentation( RationalFraction.PresentationFormat format, MetricPrefixes.Unit c = MetricPrefixes.Unit.None, RationalFraction.FractionView r = RationalFraction.FractionView.Mixed, RationalFraction.OverflowMark o = RationalFraction.OverflowMark.Default, int denominatorLength = -1, string suffix = "" )
        {
            // All pieces are computed once by ToPresentationConst; the format only selects which
            // of its strings to return and whether to join the decimal and fraction forms with a
            // space.
            ToPresentationRetval v = ToPresentationConst( c, r, o, denominatorLength, suffix );
            switch (format)
            {
                case PresentationFormat.Fraction:
                    return v.Presentation;
                case PresentationFormat.Both:
                    return v.DecimalPresentation + " " + v.Presentation + "";
                case PresentationFormat.BothIfNotWhole:
                    // A whole value shows only its decimal form.
                    if (v.Value.IsWholeNumber())
                    {
                        return v.DecimalPresentation;
                    }
                    return v.DecimalPresentation + " " + v.Presentation + "";
                case PresentationFormat.BothIfOverflow:
                    // The fraction form is added only when the decimal digits were cut off, which
                    // a non-empty Overflow signals.
                    if (v.HasFractionPartOverflow)
                    {
                        return v.DecimalPresentation + " " + v.Presentation + "";
                    }
                    return v.DecimalPresentation;
                case PresentationFormat.Decimal:
                    return v.DecimalPresentation;
                default:
                    throw new Exception( "ToPresentation: unknown format." );
            }
        }

        public string ToMixedString()
        {
            // Splits the value into whole part and fraction part: 7/2 gives 3 followed by a space
            // and 1/2, 1/2 leaves out the zero whole part, and 4/1 prints only 4.
            BigInteger whole = Fraction.GetWholePart();
            BigRational remainder = Fraction.GetFractionPart();
            if (remainder.Numerator != 0)
            {
                if (whole == 0)
                {
                    return remainder.Numerator.ToString() + "/" + remainder.Denominator.ToString();
                }
                return whole.ToString() + " " + remainder.Numerator.ToString() + "/" + remainder.Denominator.ToString();
            }
            return whole.ToString();
        }

        public string ToFractionString()
        {
            return N.ToString() + "/" + D.ToString();
        }

        public string ToDecimalPresentation()
        {
            // Returns the decimal form, with the fraction form appended only when the digits
            // overflow.
            return ToPresentation( PresentationFormat.BothIfOverflow, MetricPrefixes.Unit.None, FractionView.Mixed, OverflowMark.Default, -1, "" );
        }

        /// <summary>
        /// Builds every piece of the text form in one result: decimal digits, fraction form, suffix
        /// and scaled value. Values that NumberUtils reports as having an infinite expansion take
        /// their digits from NumberUtils.Canonicalize; all other values are expanded digit by digit
        /// through GetRemainderAfterDot. Both paths then share the code that assembles
        /// DecimalPresentation and Presentation.
        /// </summary>
        public ToPresentationRetval ToPresentationConst( MetricPrefixes.Unit c = MetricPrefixes.Unit.None, RationalFraction.FractionView r = RationalFraction.FractionView.Mixed, RationalFraction.OverflowMark o = RationalFraction.OverflowMark.Default, int denominatorLength = -1, string suffix = "" )
        {
            ToPresentationRetval v = new ToPresentationRetval();
            RationalFraction scaled;
            string overflowMark;
            // Each known mark kind selects the text to append on overflow; any other enum value
            // throws.
            switch (o)
            {
                case OverflowMark.Short:
                    overflowMark = "";
                    break;
                case OverflowMark.Default:
                    overflowMark = "";
                    break;
                case OverflowMark.Long:
                    overflowMark = "";
                    break;
                default:
                    throw new Exception( "" );
            }

            // These two values are used again later for the fraction view, where the parts of the
            // scaled value may replace them.
            BigInteger whole = Fraction.GetWholePart();
            BigRational remainder = Fraction.GetFractionPart();
            if (HasInfinitePresentation())
            {
                // Without a unit, the fraction part is canonicalized at the requested length, and
                // an Overflow above zero throws instead of being marked.
                if (c == MetricPrefixes.Unit.None)
                {
                    NumberUtils.CanonicalForm form = NumberUtils.Canonicalize( remainder, denominatorLength, true );
                    if (form.Overflow > 0)
                    {
                        throw new Exception( "" );
                    }
                    v.WholePart = whole.ToString();
                    v.FractionPart = form.Digits;
                    v.Suffix = suffix;
                    scaled = new RationalFraction( this );
                }
                else
                {
                    // The prefix is chosen from the whole part alone, converted to double, and
                    // prefixes with a factor below one are rejected here.
                    MetricPrefixes.ScaledValue sv = MetricPrefixes.Scale( (double)whole );
                    if (sv.Prefix.Factor < 1)
                    {
                        throw new Exception( "" );
                    }
                    ulong factor = (ulong)sv.Prefix.Factor;
                    // Integer division moves the whole part into prefix units, and the leftover
                    // goes into the fraction. With whole 12345, remainder 1/3 and factor 1000,
                    // scaledWhole is 12 and scaledRemainder is 345/1000 plus 1/3000, which must
                    // stay below one.
                    BigInteger scaledWhole = whole / factor;
                    RationalFraction scaledRemainder = new RationalFraction( 0, whole - scaledWhole * factor, factor ) + new RationalFraction( remainder ) / factor;
                    if (scaledRemainder.Fraction.GetWholePart() > 0)
                    {
                        throw new Exception( "" );
                    }
                    NumberUtils.CanonicalForm form = NumberUtils.Canonicalize( scaledRemainder.N, scaledRemainder.D, denominatorLength, true );
                    v.WholePart = scaledWhole.ToString();
                    v.FractionPart = form.Digits;
                    v.Suffix = sv.Prefix.Symbol + MetricPrefixes.Units[ c ].Symbol;
                    scaled = this / factor;
                }
                // In this branch the overflow mark is always set.
                v.Overflow = overflowMark;
            }
            else
            {
                MetricPrefixes.ScaledValue sv;
                if (c == MetricPrefixes.Unit.None)
                {
                    // Without a unit the value keeps the neutral prefix and is not scaled.
                    sv = new MetricPrefixes.ScaledValue { Prefix = MetricPrefixes.Prefixes[ MetricPrefixes.PrefixKind.None ], Value = (double)this };
                    scaled = new RationalFraction( this );
                }
                else
                {
                    sv = MetricPrefixes.Scale( (double)this );
                    if (sv.Prefix.Factor < 1)
                    {
                        // Prefixes below one are not used here either; the value falls back to the
                        // neutral prefix instead of throwing.
                        sv = new MetricPrefixes.ScaledValue { Prefix = MetricPrefixes.Prefixes[ MetricPrefixes.PrefixKind.None ], Value = (double)this };
                        scaled = new RationalFraction( this );
                    }
                    else
                    {
                        scaled = this / (ulong)sv.Prefix.Factor;
                    }
                }
                // The whole part comes from the floored double of the scaled value, while the
                // digits after it are computed exactly from the rational value.
                BigInteger scaledWhole = (BigInteger)Math.Floor( sv.Value );
                v.WholePart = scaledWhole.ToString();
                ulong factor = (ulong)sv.Prefix.Factor;
                if (denominatorLength <= 0)
                {
                    // Zero or negative lengths, including the default -1, fall back to
                    // DefaultPrecision.
                    denominatorLength = DefaultPrecision;
                }
                // the digits are taken twice, a longer run shows whether the shorter one was cut off
                RationalFraction fractionPart = this / factor - scaledWhole;
                // With the default precision of 100 the long run has 1000 digits. 1/3 gives two
                // different runs and gets the overflow mark, while 1/4 gives the same run both
                // times, because trailing zeros are stripped, and gets no mark.
                string longDigits = fractionPart.GetRemainderAfterDot( denominatorLength * 10, false );
                string digits = fractionPart.GetRemainderAfterDot( denominatorLength, false );
                if (longDigits != digits)
                {
                    v.Overflow = overflowMark;
                }
                v.FractionPart = Regex.Replace( digits, "", "" );
                // An explicit suffix is used only when there is no unit; otherwise the prefix
                // symbol and the unit symbol form the suffix.
                if (!string.IsNullOrEmpty( suffix ) && c == MetricPrefixes.Unit.None)
                {
                    v.Suffix = suffix;
                }
                else
                {
                    v.Suffix = sv.Prefix.Symbol + MetricPrefixes.Units[ c ].Symbol;
                }
            }

            // An empty whole part is shown as 0. The separator and fraction digits, the overflow
            // mark and a space-separated suffix are then appended in that order.
            v.DecimalPresentation = v.WholePart == "" ? "0" : v.WholePart;
            if (v.FractionPart != "")
            {
                v.DecimalPresentation = v.DecimalPresentation + NumberFormat.DecimalSeparator + v.FractionPart;
            }
            v.DecimalPresentation += v.Overflow;
            if (v.Suffix != "")
            {
                v.DecimalPresentation = v.DecimalPresentation + " " + v.Suffix;
            }

            // The mixed views split the scaled value into whole and fraction parts; Improper and
            // Hex keep the whole scaled value as the fraction, with a zero whole part.
            if (r == FractionView.Mixed || r == FractionView.MixedCompact)
            {
                whole = scaled.Fraction.GetWholePart();
                remainder = scaled.Fraction.GetFractionPart();
            }
            else
            {
                whole = 0;
                remainder = scaled.Fraction;
            }

            // Hex prints the numerator and denominator most significant byte first, because
            // ToByteArray is little-endian and the bytes are reversed. A positive value with its
            // top bit set keeps the sign byte, so 255 gives the bytes 00 FF.
            if (r == FractionView.Hex)
            {
                v.FractionWhole = "";
                v.FractionRemainder = ByteUtils.ToHexString( Enumerable.Reverse( remainder.Numerator.ToByteArray() ).ToArray() ) + "/" + ByteUtils.ToHexString( Enumerable.Reverse( remainder.Denominator.ToByteArray() ).ToArray() );
                v.Presentation = v.FractionRemainder;
            }
            else if (r == FractionView.Mixed)
            {
                // Mixed always writes both parts, even a zero whole part or a zero numerator.
                v.FractionWhole = whole.ToString();
                v.FractionRemainder = remainder.Numerator.ToString() + "/" + remainder.Denominator.ToString();
                v.Presentation = v.FractionWhole + "" + v.FractionRemainder;
            }
            else if (remainder.Numerator != 0)
            {
                // MixedCompact and Improper leave out a zero whole part; Improper always has whole
                // 0, so here it shows only N/D.
                if (whole == 0)
                {
                    v.FractionWhole = "";
                    v.FractionRemainder = remainder.Numerator.ToString() + "/" + remainder.Denominator.ToString();
                    v.Presentation = v.FractionRemainder;
                }
                else
                {
                    v.FractionWhole = whole.ToString();
                    v.FractionRemainder = remainder.Numerator.ToString() + "/" + remainder.Denominator.ToString();
                    v.Presentation = v.FractionWhole + "" + v.FractionRemainder;
                }
            }
            else
            {
                // A value with no fraction part shows only its whole part.
                v.FractionWhole = whole.ToString();
                v.FractionRemainder = "";
                v.Presentation = v.FractionWhole;
            }
            if (v.Suffix != "")
            {
                v.Presentation = v.Presentation + " " + v.Suffix;
            }
            // Value holds the scaled value, so when a unit is used it is the original value
            // divided by the prefix factor.
            v.Value = scaled == null ? Clone() : scaled;
            return v;
        }

        public BigInteger GetWholePart()
        {
            return Fraction.GetWholePart();
        }
        public RationalFraction GetRemainder()
        {
            return new RationalFraction( Fraction.GetFractionPart() );
        }

        public double GetDouble()
        {
            return (double)this;
        }
        public string GetRemainderAfterDot( int remainderLength, bool localize=false )
        {
            // Builds the whole part, BigRational.DecimalPoint and remainderLength digits; the i-th
            // digit is the last digit of the whole part of poorGirl times 10^i. For 13/4 with
            // length 3 the digits are 2, 5 and 0, and the trailing zero is then stripped.
            BigInteger everClean = Fraction.GetWholePart();
            RationalFraction poorGirl = this - everClean;
            StringBuilder builder = new StringBuilder();
            builder.Append(everClean.ToString());
            builder.Append( BigRational.DecimalPoint );
            for (int i = 1; i <= remainderLength; i++)
            {
                string digit = ( poorGirl * BigInteger.Pow( 10, i ) ).GetWholePart().ToString();
                builder.Append(digit[ digit.Length-1 ]);
            }

            // Leading zeros are stripped unless localize is true, so 1/4 loses the 0 before the
            // point; trailing zeros are always stripped.
            string res = localize? builder.ToString() : Regex.Replace( builder.ToString(), @"^0+", "" );
            res = Regex.Replace( res, @"0+$", "" );
            return res;
        }

        public NumberUtils.CanonicalForm Validate( int maxBits = -1 )
        {
            // Canonicalizes the stored numerator and denominator through NumberUtils with the
            // given bit limit; HasInfinitePresentation reads the InfinitePresentation flag of the
            // result.
            return NumberUtils.Canonicalize( N, D, maxBits, true );
        }
        public int CompareTo( RationalFraction other )
        {
            // Both CompareTo overloads go through the Ascending comparer, so null sorts first and
            // an object that is not a RationalFraction makes the cast inside the comparer throw
            // InvalidCastException.
            return Ascending.Compare( this, other );
        }
        public int CompareTo( object obj )
        {
            return Ascending.Compare( this, obj );
        }
        public static List< RationalFraction > Create( IEnumerable<double> v )
        {
            // Each double goes through the decimal-based constructor, and the input order is kept.
            List< RationalFraction > set = new List< RationalFraction >();
            foreach (double d in v)
            {
                set.Add( new RationalFraction( d ) );
            }
            return set;
        }

        public static List< RationalFraction > Create( IEnumerable<string> v )
        {
            // Each string goes through FromString; the first invalid entry throws, and no list is
            // returned.
            List<RationalFraction> set = new List<RationalFraction>();
            foreach (string d in v)
            {
                set.Add(new RationalFraction(d));
            }
            return set;
        }

        public static RationalFraction Average( IEnumerable< RationalFraction > values )
        {
            // Null entries are skipped in both the sum and the count, so {1, null, 2} averages to
            // 3/2; an empty or all-null input divides 0 by 0.
            int count = 0;
            RationalFraction sum = 0;
            foreach (RationalFraction rf in values)
            {
                if (rf != null)
                {
                    sum += rf;
                    count++;
                }
            }
            return sum / count;
        }

        public static bool IsNatural( RationalFraction values, RationalFraction max )
        {
            // True when values/max, in lowest terms, has numerator 1 or denominator 1, that is
            // when one argument is a whole multiple of the other: 3 and 12 give 1/4, so true; 5
            // and 2 give 5/2, so false. Any null or zero argument gives false.
            bool b = false;
            if (values != null)
            {
                if (max != null)
                {
                    if (values != 0)
                    {
                        if (max != 0)
                        {
                            RationalFraction r = values / max;
                            b = r.N == 1 || r.D == 1;
                        }
                    }
                }
            }
            return b;
        }

        public static RationalFraction GetRelationTo( RationalFraction value1, RationalFraction value2, RationalFraction value3 )
        {
            // Clamps value1 into the range from value2 to value3: 5 with 1 and 3 gives 3, and 0
            // gives 1. The lower bound is tested first, so if value2 is above value3, a value
            // below value2 still returns value2.
            if (value1 < value2)
            {
                return value2;
            }
            if (value1 > value3)
            {
                return value3;
            }
            return value1;
        }

        public static IEnumerable<RationalFraction> DistinctAndJoin( params IEnumerable< RationalFraction >[] ieb )
        {
            // Flattens all sequences, removes duplicates using Equals and GetHashCode (equality by
            // value) and sorts ascending with the default comparer, which uses CompareTo: {3, 1}
            // and {1, 2} give 1, 2, 3. The result is evaluated lazily, when it is enumerated.
            return ieb.SelectMany( c => c ).Distinct().OrderBy(d => d);
        }
        public static IEnumerable<RationalFraction> DistinctJoinWith( IEnumerable<RationalFraction> left, params RationalFraction[] right )
        {
            // The params array acts as the second sequence.
            return DistinctAndJoin( left, right );
        }

        protected void FromString( string value )
        {
            // Accepts either a plain number with an optional trailing metric prefix name or the
            // mixed form tried by the second pattern; any prefix rescales the parsed value at the
            // end. v keeps the untrimmed input for error messages.
            string v = value;
            value = value.Trim();
            // r matches an optionally signed integer part with optional digits after one more
            // character, or digits after a leading point; c matches an optional prefix name from
            // MetricPrefixes.Names, preceded by whitespace, at the end of the text.
            string
                r = @"(?:(?:(?!\.)(?<1>-?\d+)(?:.(?<2>\d*))?)" +
                    @"|(?:\.(?<2>\d+)))",
                c = @"(?:\s+(?<4>" + MetricPrefixes.Names + @"))?$";

            string t1;
            // check if the value is a number with optional critical index.
            Match match = Regex.Match( value, @"^" + r + c, RegexOptions.IgnorePatternWhitespace );
            if (match.Success)
            {
                // parse and prepare the values
                // The number is the integer (group 1) with the digits after the point (group 2);
                // group 4 is the optional metric prefix name.
                string decimalPointString = match.Groups[ 2 ].Length > 0 ? match.Result( "${1}.${2}" ) : match.Result( "${1}" );
                t1 = match.Result( "${4}" );
                // Integer and fraction digits become the whole part, the numerator and a
                // power-of-ten denominator: 3.25 gives whole 3, numerator 25 and denominator 100,
                // which is the value 13/4.
                match = Regex.Match( decimalPointString, @"^((?<1>-?\d+)\.(?<2>\d+))$", RegexOptions.ExplicitCapture );
                if (match.Success)
                {
                    BigInteger whole = ( match.Result( "${1}" ) == "" ) ? ( new BigInteger( 0 ) ) : BigInteger.Parse( match.Result( "${1}" ) );
                    BigInteger remainder = BigInteger.Parse( match.Result( "${2}" ) );
                    BigInteger denom = BigInteger.Pow( 10, match.Result( "${2}" ).Length );
                    this.Fraction = new BigRational( whole, remainder, denom );
                }
                else
                {
                    // Text with integer digits only becomes a whole value over 1.
                    match = Regex.Match( decimalPointString, @"^(?<1>-?\d+)$" );
                    if (match.Success)
                    {
                        BigInteger w = BigInteger.Parse( decimalPointString );
                        this.Fraction = new BigRational( w, (BigInteger)1 );
                    }
                    else
                    {
                        // Anything else, such as .5 with no integer digits, is parsed by
                        // NumberParser into a double and converted through the decimal-based
                        // constructor.
                        double? z = NumberParser.GetDecimalValueFromString( decimalPointString );
                        if (!z.HasValue)
                        {
                            throw new FormattedException( "{0} is not a valid value for the RationalFraction", v );
                        }
                        FromRationalFraction( new RationalFraction( z.Value ) );
                    }
                }
            }
            else
            {
                // check if the value is mixed value whole/numerator:denominator with optional critical index.
                match = Regex.Match( value, @"^" + r + @"(?<1>\s*\/\s*)" + r + @"\:" + r + c, RegexOptions.IgnorePatternWhitespace );
                if (!match.Success)
                {
                    throw new FormattedException( "{0} is not a valid value for the RationalFraction", v );
                }
                // Groups 1 to 3 are read as whole part, numerator and denominator, and group 4 as
                // the prefix name; a missing whole part counts as 0.
                string w = match.Result( "${1}" ), n = match.Result( "${2}" ), d = match.Result( "${3}" );
                t1 = match.Result( "${4}" );

                if (w == "")
                {
                    w = "0";
                }

                double wd, nd, dd;
                // A part that NumberParser cannot read gives a null whose Value throws; the catch
                // turns each such failure into the same FormattedException.
                try
                {
                    wd = NumberParser.GetDecimalValueFromString( w ).Value;
                    nd = NumberParser.GetDecimalValueFromString( n ).Value;
                    dd = NumberParser.GetDecimalValueFromString( d ).Value;
                }
                catch
                {
                    throw new FormattedException( "{0} is not a valid value for the RationalFraction", v );
                }

                // detect, if the same value could be ratinalized to the canonical form
                bool rationalized = false;
                // When all three parts pass ValueIsCanonicable, they are truncated to BigInteger
                // and combined exactly.
                if (NumberParser.ValueIsCanonicable( wd ))
                {
                    if (NumberParser.ValueIsCanonicable( nd ))
                    {
                        if (NumberParser.ValueIsCanonicable( dd ))
                        {
                            BigInteger whole = (BigInteger)wd;
                            BigInteger nom = (BigInteger)nd;
                            BigInteger den = (BigInteger)dd;
                            this.Fraction = new BigRational( whole, nom, den );
                            rationalized = true;
                        }
                    }
                }
                // Otherwise whole plus numerator divided by denominator is computed in double and
                // converted through the decimal-based constructor, so the result has only double
                // precision.
                if (!rationalized)
                {
                    // probably the value could be ratinalized only in the not canonical form, because whole or/and remainder or/and denominator parts are out of the double range; 
                    // m value will be ratinalized
                    double v1 = wd + nd / dd;
                    FromRationalFraction( new RationalFraction( v1 ) );
                }
            }
            // A prefix factor above 1 multiplies the value by its integer factor. Any other
            // factor, including exactly 1, divides by the whole-number reciprocal of the factor.
            // An unknown prefix name throws.
            if (t1 != "")
            {
                MetricPrefixes.PrefixInfo emp = MetricPrefixes.Prefixes.Find( t1 );
                if (emp == null)
                {
                    throw new FormattedException( "{0} is not a criticalIndex for the RationalFraction", t1 );
                }
                RationalFraction res;
                if (emp.Factor > 1)
                {
                    res = (int)emp.Factor * this;
                }
                else
                {
                    res = this / (ulong)(1  / emp.Factor);
                }
                FromRationalFraction( res );
            }
        }

        protected void FromRationalFraction( RationalFraction value )
        {
            // Copies the BigRational of value; this method and the From helpers below are the
            // targets of the object constructor's type dispatch.
            this.Fraction = value.Fraction;
        }

        protected void FromBigRational( BigRational value )
        {
            this.Fraction = value;
        }

        protected void FromDecimal( decimal value )
        {
            // Converts the decimal through ToBigRational.
            this.Fraction = ToBigRational( value );
        }

        protected static BigRational ToBigRational( decimal value )
        {
            return new BigRational( value );
        }


        protected static BigRational ToBigRational( double value )
        {
            // Doubles within about plus or minus 7.92e28, the range of decimal, go through
            // decimal; larger magnitudes and NaN, which fails both comparisons, use BigRational's
            // own double constructor.
            if ((value <= 7.922816251426434E+28) && (-7.922816251426434E+28 <= value))
            {
                return new BigRational( ((decimal)value) );
            }
            else
            {
                return new BigRational( value );
            }
        }

        protected void FromDouble( double value )
        {
            Fraction = ToBigRational( value );
        }

        protected void FromUInt64( ulong value )
        {
            // The integer helpers use the three-part BigRational constructor with the value as
            // whole part, numerator 0 and denominator 1.
            Fraction = new BigRational( value, 0, 1 );
        }

        protected void FromInt64( long value )
        {
            Fraction = new BigRational( value, 0, 1 );
        }

        /// <summary>The static form the percent entry control calls: the value as a fraction.</summary>
        public static RationalFraction FromUInt32( double value ) { return new RationalFraction( value ); }

        /// <summary>
        /// Called for uint by the object constructor; the exact uint match is preferred over the
        /// static FromUInt32(double) overload.
        /// </summary>
        protected void FromUInt32( uint value )
        {
            Fraction = new BigRational( value, 0, 1 );
        }

        protected void FromInt32( int value )
        {
            Fraction = new BigRational( value, 0, 1 );
        }

        protected void FromUInt16( ushort value )
        {
            Fraction = new BigRational( value, 0, 1 );
        }

        protected void FromInt16( short value )
        {
            Fraction = new BigRational( value, 0, 1 );
        }

        protected void FromSByte( sbyte value )
        {
            Fraction = new BigRational( value, 0, 1 );
        }

        protected void FromByte( byte value )
        {
            Fraction = new BigRational( value, 0, 1 );
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml( XmlReader reader )
        {
            // An empty element is consumed and leaves the current value unchanged, which for an
            // instance made by the parameterless constructor is 0/1.
            if (reader.IsEmptyElement && reader.NodeType != XmlNodeType.EndElement)
            {
                reader.Read();
                return;
            }
            // For a non-empty element the text is parsed by the string constructor. Empty text
            // gives 0/1, and any parse failure is rethrown as FormattedException. The finally
            // block reads the end element whether or not parsing succeeded.
            reader.ReadStartElement();
            if (!reader.IsEmptyElement && reader.NodeType != XmlNodeType.EndElement)
            {
                string s = reader.ReadString();
                try
                {
                    if (!string.IsNullOrEmpty( s ))
                    {
                        RationalFraction rf = new RationalFraction( s );
                        this.Fraction = rf.Fraction;
                    }
                    else
                    {
                        this.Fraction = new BigRational( 0, 1 );
                    }
                }
                catch
                {
                    throw new FormattedException( "{0} is not a RationalFraction", s );
                }
                finally
                {
                    reader.ReadEndElement();
                }
            }
        }

        void IXmlSerializable.WriteXml( XmlWriter writer )
        {
            // Writes the numerator, a slash and the denominator as the element text, for example
            // 3/4.
            writer.WriteString( this.Fraction.Numerator.ToString() + "/" + this.Fraction.Denominator.ToString() );
        }
        #endregion
        #region Comparisons
        public static int Compare( RationalFraction left, RationalFraction right)
        {
            // Compares by value through BigRational.Compare; a null argument fails when its
            // Fraction is read.
            return BigRational.Compare( left.Fraction, right.Fraction );
        }
        #endregion

        #region Comparers
        /// <summary>Allows us to compare two RationalFractions in ascending order.</summary>
        public class AscendingComparer : IComparer
        {
            /// <summary>
            /// Null sorts before any value, and two nulls are equal. Otherwise both arguments are
            /// cast, so other types throw InvalidCastException, and the value operators decide the
            /// order.
            /// </summary>
            public int Compare( Object first, Object second )
            {
                // Although you can gain some very small speed increases by removing the explicit
                // null checks in here and letting the code throw NullReferenceExceptions, I don't
                // recommend it. The things you'll have to sacrifice aren't worth the tiny increase
                // in performance.
                if (first == null)
                {
                    if (second == null) return 0;
                    else return -1;
                }
                else if (second == null) return 1;

                if ((RationalFraction)first < (RationalFraction)second)
                {
                    return -1;
                }
                if ((RationalFraction)first == (RationalFraction)second)
                {
                    return 0;
                }
                return 1;
            }
        }

        /// <summary>Allows us to compare two RationalFractions in descending order.</summary>
        public class DescendingComparer : IComparer
        {
            /// <summary>
            /// Reverse of AscendingComparer: null sorts after all values, and larger values come
            /// first.
            /// </summary>
            public int Compare( Object first, Object second )
            {
                // Although you can gain some very small speed increases by removing the explicit
                // null checks in here and letting the code throw NullReferenceExceptions, I don't
                // recommend it. The things you'll have to sacrifice aren't worth the tiny increase
                // in performance.
                if (first == null && second == null) return 0;
                else if (first == null) return 1;
                else if (second == null) return -1;

                if ((RationalFraction)first < (RationalFraction)second)
                {
                    return 1;
                }
                if ((RationalFraction)first == (RationalFraction)second)
                {
                    return 0;
                }
                return -1;
            }
        }
        #endregion

        /// <summary>
        /// Result holder filled by ToPresentationConst: DecimalPresentation and Presentation are
        /// the assembled strings, and the other fields hold their parts.
        /// </summary>
        public class ToPresentationRetval
        {
            public RationalFraction Value;
            public string DecimalPresentation;
            public string Presentation;
            public string WholePart = "";
            public string FractionPart = "";
            public string Overflow = "";
            public string Suffix = "";
            public string FractionWhole = "";
            public string FractionRemainder = "";

            /// <summary>
            /// The fraction digits followed by the overflow mark, if any.
            /// </summary>
            public string FractionPartWithOverflow
            {
                get
                {
                    return FractionPart + Overflow;
                }
            }
            /// <summary>
            /// ToPresentation uses this to decide whether BothIfOverflow appends the fraction form.
            /// </summary>
            public bool HasFractionPartOverflow
            {
                get
                {
                    return !string.IsNullOrEmpty( Overflow );
                }
            }
            public override string ToString()
            {
                // Joins the two assembled forms with a space.
                return DecimalPresentation + " " + Presentation + "";
            }
        }

        /// <summary>
        /// Holder for DivRem: the quotient and the remainder, each as a new instance.
        /// </summary>
        public class RationalFractionRemainder
        {
            public RationalFraction quotinent;
            public RationalFraction remainder;
        }

        /// <summary>
        /// Chooses the text that ToPresentationConst appends when digits are cut off.
        /// </summary>
        public enum OverflowMark
        {
            Short = 0,
            Default = 1,
            Long = 2,
        }

        /// <summary>
        /// In ToPresentationConst: Improper shows N/D, or 0 for zero; Mixed always shows whole and
        /// fraction parts; MixedCompact leaves out a zero part; Hex shows numerator and denominator
        /// in hex.
        /// </summary>
        public enum FractionView
        {
            Improper = 0,
            Mixed = 1,
            MixedCompact = 2,
            Hex = 3,
        }

        /// <summary>
        /// Selects which strings ToPresentation returns: decimal only, fraction only, both, or both
        /// under a condition (digits cut off, or a value that is not whole).
        /// </summary>
        public enum PresentationFormat
        {
            Decimal = 0,
            BothIfOverflow = 1,
            Both = 2,
            BothIfNotWhole = 3,
            Fraction = 4,
        }
    }
}
