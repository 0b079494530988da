namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// RationalFraction members under the names the Si5332, Si535x and Si55xx code calls them by. A null
    /// value orders below every value; Is_Approx_Equal allows one part in a billion.
    /// </summary>
    public partial class RationalFraction
    {
        public double ConvertToDouble { get { return GetDouble(); } }

        static int Order(RationalFraction a, RationalFraction b)
        {
            if ((object)a == null || (object)b == null) return ((object)a == null ? 0 : 1) - ((object)b == null ? 0 : 1);
            return a < b ? -1 : a > b ? 1 : 0;
        }

        public static bool Is_Less_Than(RationalFraction a, RationalFraction b) { return Order(a, b) < 0; }
        public static bool Is_Less_Than(RationalFraction a, double b) { return Order(a, new RationalFraction(b)) < 0; }
        public static bool Is_Greater_Than(RationalFraction a, RationalFraction b) { return Order(a, b) > 0; }
        public static bool IsLessThan(RationalFraction a, RationalFraction b) { return Order(a, b) < 0; }
        public static bool IsLessThan(RationalFraction a, double b) { return Order(a, new RationalFraction(b)) < 0; }
        public static bool IsGreaterThan(RationalFraction a, RationalFraction b) { return Order(a, b) > 0; }
        public static bool Is_Not_Equal(RationalFraction a, RationalFraction b) { return a != b; }
        public bool Is_Greater_Than(RationalFraction other) { return Order(this, other) > 0; }
        /// <summary>The value as plain text (the Si535x messages and project XML).</summary>
        public string LF() { return ToString(); }
        public string ToXmlString() { return ToString(); }
        public static RationalFraction To_RationalFraction(double value) { return new RationalFraction(value); }
        public double To_Double() { return GetDouble(); }
        public static RationalFraction FromHz(double hertz) { return new RationalFraction(hertz); }
        /// <summary>Whether the value is a whole multiple of the divisor.</summary>
        public static bool Divisible(RationalFraction value, int divisor) { return (object)value != null && (value / divisor).IsWholeNumber(); }

        public static bool Is_Approx_Equal(RationalFraction a, double b)
        {
            return (object)a != null && System.Math.Abs(a.GetDouble() - b) <= System.Math.Abs(b) * 1e-9;
        }
    }
}
