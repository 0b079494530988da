namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The formatting and arithmetic forms the frequency planners call.</summary>
    public partial class RationalFraction
    {
        public enum UnitStyle { ABBREVIATION }

        public string ToFreqString( FormatMode mode, HOL repeating_decimal_mode, int max_decimal_places )
        {
            return ToFormattedString( mode, Units.UnitID.Hertz, JOL.Wrap_In_Parens, repeating_decimal_mode, max_decimal_places );
        }

        public string ToFreqString( FormatMode mode, UnitStyle style, int max_decimal_places )
        {
            return ToFreqString( mode, FreqUnit.Hz, max_decimal_places );
        }

        public static RationalFraction Minus( RationalFraction r1, RationalFraction r2 ) { return r1 - r2; }

        /// <summary>The ratio of the two (Fvco and Fpfd give the feedback divider).</summary>
        public static RationalFraction Create( RationalFraction numerator, RationalFraction denominator ) { return numerator / denominator; }
    }
}
