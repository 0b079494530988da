using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// The formatting modes and helpers that the device parts call on RationalFraction
    /// (ToFreqString, ToSecondsString, ToDividerString and their kin hand on to ToFormattedString).
    /// </summary>
    public partial class RationalFraction
    {
        /// <summary>How a value is written.</summary>
        public enum FormatMode
        {
            /// <summary>Decimal digits only (repeating digits per HOL).</summary>
            Normal,
            /// <summary>Decimal digits, followed by the exact fraction when the digits are not exact.</summary>
            Verbose,
            /// <summary>Decimal digits only.</summary>
            Decimal,
            /// <summary>Exact decimal when it has one within the places, else "n / d".</summary>
            Exact,
            /// <summary>Exact decimal when it has one within the places, else "n/d" (as a user types it).</summary>
            ExactTimingGuru,
            /// <summary>Rounded to exactly max_decimal_places digits.</summary>
            Fixed,
            /// <summary>Decimal digits and, for a value that is not whole, the fraction "(n / d)".</summary>
            FullDenomSeparator,
            /// <summary>Decimal digits padded with zeros to max_decimal_places.</summary>
            FullDigits,
            /// <summary>Scaled by a metric prefix so the whole part is not zero, with the unit's symbol.</summary>
            NonZeroUnit,
            /// <summary>Mantissa and power of ten ("1.5e6").</summary>
            Scientific,
            /// <summary>As Verbose (the fraction is kept reduced).</summary>
            Unreduced,
            /// <summary>As double.ToString("g6") with max_decimal_places significant digits.</summary>
            g6,
            /// <summary>The exact fraction "n / d" for a value that is not whole.</summary>
            Fractional,
            // Members that callers name, with values of their own (written as Normal).
            Default,
            Simple,
            ENGINEERING,
            FOR_HUMANS,
            PLAIN_STRING,
            Si_Hz,
            FREQ_UNITS_WITH_PERIOD,
            Short,
            PA,
            Spaced,
            Fixed_Width,
            LFM_OTHER_PF,
            Logical,
            Display,
            OmitTrailing,
            /// <summary>The decimal digits and the exact fraction with numerator and denominator in hex (the LCM tool's).</summary>
            HexDouble,
            // The FOTF report's frequency format: a value of its own (written as Normal).
            FractionExactDigitsWithPrefix,
            // The Si538x DCO view's reference frequency format: a value of its own (written as Normal).
            NumeratorOnly,
            Auto = Verbose,
            // Members that callers name (aliases: the same value where only the spelling differs).
            Automatic = Auto,
            NORMAL = Normal,
            // The Si512x plan's names: Scientific_Notation is Scientific; Commas is written as Decimal.
            Scientific_Notation = Scientific,
            Commas = Decimal,
            SIgnificant_Digits = g6,
            AUTO = Auto,
            // The Si535x divider report's name.
            Design_Specification_Verbose = Verbose,
            // The PTP module's input page's name.
            Only_Exact = Exact,
            // The Si5332 family's names.
            Show_Fractional = Fractional,
            // The Si538x plans' names: same-word spellings share the value, the others have their own (written as Verbose).
            B = 100, BRIEF, Compact, FREQUENCY, Finest, Number, POINT_OH_HERTZ, Real, ValueWithUnit, WMC_Style,
            // The Si535x frequency edit's names (written as Verbose: decimal digits, then the fraction when they are not exact).
            NormalizedFractionOnly, NormalizedFractionAndIEEEString32,
            Engineering = ENGINEERING,
            Plain = PLAIN_STRING,
            Fraction = Fractional,
            General = Auto,
            Long = Verbose,
            // The frequency list popup's caption: decimal and fraction (for a value that is not whole),
            // decimal only, and the fraction only when the decimal is not exact.
            FULL = FullDenomSeparator,
            DECIMAL_ONLY = Decimal,
            DECIMAL_OR_FULL = Verbose,
            DecimalApproximation = Decimal,
            Round = Fixed,
            FORCE_FIXED_POINT = Fixed,
            // The frequency views' names (As_String): decimal digits.
            Full_Frequency = Normal,
            // Significant digits only (the frequency caption's form).
            Reduced = g6,
            // The phase-noise chart's name: scaled by a metric prefix, with the unit's symbol.
            Pretty_Freq = NonZeroUnit,
            // The Si512x frequency caption's name: the unit steps by thousands (kHz, MHz).
            Units_On_Even_Thousands = NonZeroUnit,
            // The Si5332 clock panels' name: decimal digits, not padded with zeros.
            Delete_Trailing_Zeros_OLD = Decimal,
            // The Si533x output and multisynth views' names: decimal digits then the fraction when they
            // are not exact; decimal digits and the fraction of a value that is not whole.
            DecFrac = Verbose,
            RationalAndDecimal = FullDenomSeparator,
            // The Si55xx output-selects caption.
            DECIMAL = Decimal,
            // The phase delay divider editor's spelling of Short: the same value
            SHORT = Short,
            // The Si538x clock frequency caption's name: the frequency in Hz.
            Hz = Si_Hz,
        }

        /// <summary>How decimals that go on beyond max_decimal_places are written.</summary>
        public enum HOL
        {
            Limit_To_Max_Decimal_Places,
            /// <summary>Every digit of a terminating decimal; others are limited.</summary>
            All,
            /// <summary>Cut-off digits are marked with "...".</summary>
            Ellipsis,
            /// <summary>A repeating cycle found within the places is written in parentheses: 0.1(6).</summary>
            RepeatingDecimals,
            UKNAH,
            // Members that callers name, with values of their own (written as Limit_To_Max_Decimal_Places).
            High,
            PAF,
            ImproperUnlessInteger,
            WITH,
            Hz,
            // The Si535x reports' names (written as Limit_To_Max_Decimal_Places).
            Integer_Output_Divider,
            Decimal,
            // The Si5332 family's names.
            Specify_Output_Type,
            Compact,
            NoSpace,
            // The Si538x plans' names (written as Limit_To_Max_Decimal_Places).
            B, Int, One, Percent, Round, SPECIFIC, kHz,
            // The frequency list popup's name (written as Limit_To_Max_Decimal_Places).
            ERROR_AMT_RELATIVE_LESS_THAN_ONE,
            // The Si533x multisynth view's name (written as Limit_To_Max_Decimal_Places).
            HOLn,
            // The Si55xx output and PHMON captions' names (written as Limit_To_Max_Decimal_Places).
            ONES,
            Frequency,
            Auto = Limit_To_Max_Decimal_Places,
            NONE = Limit_To_Max_Decimal_Places,
            // The FOTF report's names for Hz.
            HZ = Hz,
            HOL_Hertz = Hz,
            Hertz = Hz,
            // The Si512x frequency caption's name: every digit of a terminating decimal.
            No_Limit = All,
            // The Si533x output view's name: the digits needed, up to the places given.
            NecessaryButMax = Limit_To_Max_Decimal_Places,
        }

        /// <summary>The value as an entry box shows it, in a form that reads back: the exact decimal, else "n/d".</summary>
        public string To_Display_String()
        {
            return ToFormattedString( FormatMode.ExactTimingGuru, Units.UnitID.None, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, 16 );
        }

        /// <summary>The frequency in Hz with at most sigs significant digits (the frequency caption).</summary>
        public string ToFreqString( int sigs, FormatMode mode = FormatMode.Reduced )
        {
            return ToFormattedString( mode, Units.UnitID.Hertz, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, sigs );
        }

        /// <summary>The value rounded to max_chars significant digits, so that its decimal text fits an entry.</summary>
        public RationalFraction Rationalized_For_Display( long max_chars )
        {
            if (Sign == 0) { return this; }
            int e = (int)Math.Floor( BigInteger.Log10( BigInteger.Abs( N ) ) - BigInteger.Log10( D ) );
            RationalFraction scale = Exp10( max_chars - 1 - e );
            return ( this * scale ).Round() / scale;
        }

        /// <summary>Whether the whole part's digits are grouped by thousands (As_String).</summary>
        public enum Grouping { None, Thousands }

        /// <summary>The value in a notation, with up to 16 decimals.</summary>
        public string As_String( Notation notation )
        {
            return As_String( FormatMode.Normal, Units.UnitID.None, notation, Grouping.None, -1, "" );
        }

        /// <summary>The frequency in Hz in a notation (the Si538x DCO views'): As_String with the Hertz unit.</summary>
        public string ToFreqString( FormatMode numFmt, Notation notation = Notation.Decimal, int max_decimal_places = 16 )
        {
            return As_String( numFmt, Units.UnitID.Hertz, notation, Grouping.None, max_decimal_places, "" );
        }

        /// <summary>
        /// The value as the frequency views show it. Fraction is "n / d"; Scientific and Engineering a
        /// mantissa and a power of ten (Engineering's a multiple of three); Decimal the mode's digits, scaled
        /// by a metric prefix with the unit's symbol when a unit is given (Auto: Hertz). The suffix goes last.
        /// </summary>
        public string As_String( FormatMode mode, Units.UnitID unit, Notation notation, Grouping grouping, int max_decimal_places, string suffix )
        {
            Units.UnitID symbol_unit = unit == Units.UnitID.Auto ? Units.UnitID.Hertz : unit;
            string symbol = Units.Unit.ContainsKey( symbol_unit ) ? " " + Units.Unit[ symbol_unit ].Abbreviation : "";
            string s;
            switch (notation)
            {
                case Notation.Fraction:
                    s = ToFormattedString( FormatMode.Fractional, unit, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places );
                    break;
                case Notation.Scientific:
                    s = ToFormattedString( FormatMode.Scientific, unit, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places ) + symbol;
                    break;
                case Notation.Engineering:
                    {
                        int e = 0;
                        RationalFraction m = this;
                        while (m.Sign != 0 && Abs( m ) >= 1000) { m = m / 1000; e += 3; }
                        while (m.Sign != 0 && Abs( m ) < 1) { m = m * 1000; e -= 3; }
                        s = Group( m.ToFormattedString( FormatMode.Normal, unit, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places ), grouping ) + "e" + e + symbol;
                    }
                    break;
                default:
                    s = symbol_unit == Units.UnitID.None
                        ? Group( ToFormattedString( mode, unit, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places ), grouping )
                        : ToFormattedString( FormatMode.NonZeroUnit, symbol_unit, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places );
                    break;
            }
            return s + suffix;
        }

        /// <summary>Commas between the thousands of the whole part, with Grouping.Thousands.</summary>
        static string Group( string digits, Grouping grouping )
        {
            if (grouping != Grouping.Thousands) { return digits; }
            int start = digits.StartsWith( "-" ) ? 1 : 0;
            int end = digits.IndexOf( '.' );
            if (end < 0) { end = digits.Length; }
            for (int i = end - 3; i > start; i -= 3) { digits = digits.Insert( i, "," ); }
            return digits;
        }

        /// <summary>Whether the exact fraction is added to a decimal that is not exact.</summary>
        public enum JOL
        {
            Suppress,
            Wrap_In_Parens,
            /// <summary>The exact fraction is given for every value, exact or not (BF).</summary>
            INCLUDE_ALL,
            // The crosstalk list's name.
            Normal = Suppress,
        }

        public enum FreqUnit { Hz, kHz, MHz, GHz }
        /// <summary>The Si5332 report's name for the Hz unit choice of HOL.</summary>
        public static class FrequencyUnit { public const HOL Hz = HOL.Hz; }
        public enum Prefix { None, Kilo, Mega, Giga }
        public enum Unit { Hertz }
        public enum Notation { Scientific,
            // The display notations the frequency views call (As_String).
            Decimal, Fraction, Engineering }

        /// <summary>The limit values that stand for an overflow or a division by zero.</summary>
        public static RationalFraction MAX_VAL { get { return new RationalFraction( long.MaxValue ); } }
        public static RationalFraction MIN_VAL { get { return new RationalFraction( long.MinValue ); } }

        public static RationalFraction From( double value ) { return new RationalFraction( value ); }
        public static RationalFraction Parse( double value ) { return new RationalFraction( value ); }
        public static bool Is_Null( RationalFraction value ) { return ReferenceEquals( value, null ); }
        public static bool Eq( RationalFraction a, RationalFraction b ) { return a == b; }
        public static bool Are_Equal( RationalFraction a, RationalFraction b ) { return a == b; }
        public static RationalFraction Inv( RationalFraction value ) { return Invert( value ); }
        public static RationalFraction Exp10( double exponent ) { return Exp( 10, exponent ); }

        /// <summary>baseValue to a whole power (the exponent is rounded).</summary>
        public static RationalFraction Exp( RationalFraction baseValue, double exponent )
        {
            int e = (int)Math.Round( exponent );
            RationalFraction p = Pow( baseValue, BigInteger.Abs( e ) );
            return e < 0 ? Invert( p ) : p;
        }

        public bool IsInteger { get { return IsWholeNumber(); } }

        public decimal GetDecimalValue( int places )
        {
            return Math.Round( (decimal)this, Math.Min( places, 28 ) );
        }

        public RationalFraction Best_Fit( int numeratorBits, int denominatorBits )
        {
            return Normalize( this, (byte)numeratorBits, (byte)denominatorBits );
        }

        /// <summary>
        /// The value itself if its numerator and denominator pass the check, else the closest
        /// continued-fraction convergent (or semiconvergent) that passes; null when none does.
        /// </summary>
        public static RationalFraction Force_Within_Limit( RationalFraction value, Func<BigInteger, BigInteger, bool> fits )
        {
            if (ReferenceEquals( value, null ) || fits( value.N, value.D ))
            {
                return value;
            }
            RationalFraction best = null;
            BigInteger n = value.N, d = value.D;
            BigInteger p0 = 0, q0 = 1, p1 = 1, q1 = 0;
            while (d != 0)
            {
                BigInteger a = BigInteger.Divide( n, d );
                if (n < 0 && a * d != n) { a -= 1; }
                // semiconvergents between the previous convergent and the next one
                for (BigInteger k = (a + 1) / 2; k <= a; k++)
                {
                    BigInteger pk = k * p1 + p0, qk = k * q1 + q0;
                    if (qk > 0 && fits( pk, qk ))
                    {
                        RationalFraction c = new RationalFraction( pk, qk );
                        if (best == null || Abs( c - value ) < Abs( best - value )) { best = c; }
                    }
                }
                BigInteger p2 = a * p1 + p0, q2 = a * q1 + q0;
                p0 = p1; q0 = q1; p1 = p2; q1 = q2;
                BigInteger r = n - a * d;
                n = d; d = r;
            }
            return best;
        }

        public string ToFreqString( FormatMode mode )
        {
            return ToFreqString( mode, -1 );
        }

        public string ToFreqString( FormatMode mode, int width )
        {
            return ToFormattedString( mode, Units.UnitID.Hertz, JOL.Wrap_In_Parens, HOL.Limit_To_Max_Decimal_Places, width );
        }

        public string ToFreqString( FormatMode mode, FreqUnit unit, int max_decimal_places )
        {
            return ( this / BigInteger.Pow( 1000, (int)unit ) ).ToFormattedString( mode, Units.UnitID.Hertz, JOL.Wrap_In_Parens, HOL.Limit_To_Max_Decimal_Places, max_decimal_places );
        }

        public string ToFreqString( FormatMode mode, Prefix prefix, int max_decimal_places )
        {
            return ToFreqString( mode, (FreqUnit)(int)prefix, max_decimal_places );
        }

        public string ToFreqString( FormatMode mode, Unit unit, int max_decimal_places )
        {
            return ToFreqString( mode, FreqUnit.Hz, max_decimal_places );
        }

        public string ToScientificString( FormatMode mode, Notation notation, int max_decimal_places )
        {
            return ToFormattedString( FormatMode.Scientific, Units.UnitID.None, JOL.Suppress, HOL.Limit_To_Max_Decimal_Places, max_decimal_places );
        }

        /// <summary>
        /// Writes the value in the given mode; there is always a digit before the decimal point.
        /// A negative max_decimal_places means 16. The unit is written only by NonZeroUnit (other
        /// modes write the value in the unit itself). The suffix goes at the end.
        /// </summary>
        public string ToFormattedString( FormatMode mode, Units.UnitID unit, JOL frac_mode, HOL repeating_decimal_mode, int max_decimal_places, string suffix = "" )
        {
            int places = max_decimal_places < 0 ? 16 : max_decimal_places;
            bool exact;
            string s;
            switch (mode)
            {
                case FormatMode.g6:
                    s = ( (double)this ).ToString( "g" + ( places > 0 ? places : 6 ), CultureInfo.InvariantCulture );
                    break;
                case FormatMode.Fixed:
                    {
                        BigInteger scale = BigInteger.Pow( 10, places );
                        RationalFraction rounded = ( this * scale ).Round();
                        BigInteger whole = BigInteger.Abs( rounded.GetWholePart() );
                        string digits = BigInteger.Remainder( whole, scale ).ToString().PadLeft( places, '0' );
                        s = ( rounded.Sign < 0 ? "-" : "" ) + BigInteger.Divide( whole, scale ).ToString() + ( places > 0 ? "." + digits : "" );
                    }
                    break;
                case FormatMode.Scientific:
                    {
                        if (Sign == 0)
                        {
                            s = "0";
                            break;
                        }
                        int e = (int)Math.Floor( BigInteger.Log10( BigInteger.Abs( N ) ) - BigInteger.Log10( D ) );
                        RationalFraction m = this / Exp10( e );
                        if (Abs( m ) >= 10) { e++; m = m / 10; }
                        else if (Abs( m ) < 1) { e--; m = m * 10; }
                        s = m.Decimal_Text( places, repeating_decimal_mode, out exact ) + "e" + e;
                    }
                    break;
                case FormatMode.NonZeroUnit:
                    {
                        Units.DKL p = Units.GetPrefix( (double)this );
                        RationalFraction scaled = p.Prefix == null || p.Prefix.Factor == 0 ? this : this / new RationalFraction( (decimal)p.Prefix.Factor );
                        string sym = Units.Unit.ContainsKey( unit ) ? Units.Unit[ unit ].Abbreviation : "";
                        s = scaled.Decimal_Text( places, repeating_decimal_mode, out exact ) + " " + ( p.Prefix == null ? "" : p.Prefix.Abbreviation ) + sym;
                    }
                    break;
                case FormatMode.Exact:
                case FormatMode.ExactTimingGuru:
                    s = Decimal_Text( places, HOL.Limit_To_Max_Decimal_Places, out exact );
                    if (!exact)
                    {
                        s = mode == FormatMode.Exact ? N + " / " + D : N + "/" + D;
                    }
                    break;
                case FormatMode.Fractional:
                    s = IsWholeNumber() ? GetWholePart().ToString() : N + " / " + D;
                    break;
                case FormatMode.HexDouble:
                    s = ToPresentation( PresentationFormat.Both, MetricPrefixes.Unit.None, FractionView.Hex );
                    break;
                case FormatMode.FullDigits:
                    s = Decimal_Text( places, repeating_decimal_mode, out exact );
                    if (places > 0 && exact)
                    {
                        int dot = s.IndexOf( '.' );
                        s = dot < 0 ? s + "." + new string( '0', places ) : s.PadRight( dot + 1 + places, '0' );
                    }
                    break;
                case FormatMode.Decimal:
                case FormatMode.Normal:
                    s = Decimal_Text( places, repeating_decimal_mode, out exact );
                    break;
                default: // Verbose, Unreduced, FullDenomSeparator
                    s = Decimal_Text( places, repeating_decimal_mode, out exact );
                    if (( !exact || ( mode == FormatMode.FullDenomSeparator && !IsWholeNumber() ) ) && frac_mode == JOL.Wrap_In_Parens)
                    {
                        s = s + " (" + N + " / " + D + ")";
                    }
                    break;
            }
            return s + suffix;
        }

        /// <summary>
        /// The decimal digits of the value, cut at the given number of places; exact is false when
        /// digits were cut off. HOL decides how a cut is shown.
        /// </summary>
        string Decimal_Text( int places, HOL repeating_decimal_mode, out bool exact )
        {
            BigInteger n = BigInteger.Abs( N ), d = D;
            BigInteger whole = BigInteger.DivRem( n, d, out BigInteger r );
            StringBuilder digits = new StringBuilder();
            Dictionary<BigInteger, int> seen = new Dictionary<BigInteger, int>();
            int limit = places;
            if (repeating_decimal_mode == HOL.All && Terminates( d ))
            {
                limit = int.MaxValue;
            }
            int cycle = -1;
            while (r != 0 && digits.Length < limit)
            {
                if (repeating_decimal_mode == HOL.RepeatingDecimals)
                {
                    if (seen.TryGetValue( r, out cycle )) { break; }
                    seen[ r ] = digits.Length;
                    cycle = -1;
                }
                r *= 10;
                digits.Append( (char)( '0' + (int)BigInteger.DivRem( r, d, out r ) ) );
            }
            exact = r == 0;
            string frac = digits.ToString();
            if (cycle >= 0)
            {
                frac = frac.Substring( 0, cycle ) + "(" + frac.Substring( cycle ) + ")";
                exact = true;
            }
            else
            {
                frac = frac.TrimEnd( '0' );
            }
            string s = ( Sign < 0 ? "-" : "" ) + whole + ( frac.Length > 0 ? "." + frac : "" );
            if (!exact && repeating_decimal_mode == HOL.Ellipsis)
            {
                s += "...";
            }
            return s;
        }

        static bool Terminates( BigInteger d )
        {
            while (d % 2 == 0) { d /= 2; }
            while (d % 5 == 0) { d /= 5; }
            return d == 1;
        }

        /// <summary>
        /// The pieces of a value as a list shows it in aligned columns: the decimal text split at the
        /// point (AZ the part before it, RZ the point and the digits after it), the exact fraction
        /// (GZ the numerator, BZ the denominator; empty when the fraction is not given) and the suffix (LZ).
        /// </summary>
        public class EOL
        {
            public string AZ = "";
            public string RZ = "";
            public string GZ = "";
            public string BZ = "";
            public string LZ = "";
        }

        /// <summary>
        /// Splits the value, written in the unit (MHz: the value in Hz over 1e6), into its column pieces.
        /// The fraction is given for every value with JOL.INCLUDE_ALL, for a decimal that is not exact with
        /// Wrap_In_Parens, and never with Suppress. A negative max_decimal_places means 16.
        /// </summary>
        /// <summary>Whether the decimal of the value repeats (does not end).</summary>
        public bool DZ() { return !Terminates( D ); }

        public EOL BF( Units.UnitID unit, JOL frac_mode, HOL repeating_decimal_mode, int max_decimal_places, string suffix )
        {
            RationalFraction v = unit == Units.UnitID.MHz ? this / 1000000 : this;
            string s = v.Decimal_Text( max_decimal_places < 0 ? 16 : max_decimal_places, repeating_decimal_mode, out bool exact );
            int dot = s.IndexOf( '.' );
            EOL pieces = new EOL();
            pieces.AZ = dot < 0 ? s : s.Substring( 0, dot );
            pieces.RZ = dot < 0 ? "" : s.Substring( dot );
            if (frac_mode == JOL.INCLUDE_ALL || ( frac_mode == JOL.Wrap_In_Parens && !exact ))
            {
                pieces.GZ = v.N.ToString();
                pieces.BZ = v.D.ToString();
            }
            pieces.LZ = suffix ?? "";
            return pieces;
        }
    }

    public static class RationalFractionExtensions
    {
        /// <summary>Null reads as nil: a frequency not yet entered.</summary>
        public static bool Is_Nil( this RationalFraction value ) { return ReferenceEquals( value, null ); }
        public static bool Is_Not_Nil( this RationalFraction value ) { return !ReferenceEquals( value, null ); }
        /// <summary>Zero or not set: an unused frequency.</summary>
        public static bool ZERO( this RationalFraction value ) { return ReferenceEquals( value, null ) || value.Sign == 0; }
        public static RationalFraction toRatFrac( this int value ) { return new RationalFraction( value ); }
        public static RationalFraction toRatFrac( this uint value ) { return new RationalFraction( (long)value ); }
        public static RationalFraction toRatFrac( this long value ) { return new RationalFraction( value ); }
        public static RationalFraction toRatFrac( this ulong value ) { return new RationalFraction( value ); }
    }
}
