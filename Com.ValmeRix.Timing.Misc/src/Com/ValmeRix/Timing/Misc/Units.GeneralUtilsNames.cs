namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The short names GeneralUtils calls: ZZ the prefix table, BZ a trimmed number text, DZ a rounded value.</summary>
    public partial class Units
    {
        public static JKL ZZ { get { return Prefix; } }

        public static string BZ(double value, int precision) { return FormatTrimmedValue(value, precision); }

        public static double DZ(double value, int precision, UnitID unit) { return GetValue(value, precision, unit); }
        public static double DZ(double value, int precision, PrefixID prefix) { return GetValue(value, precision, prefix); }
        public static double DZ(double value, int precision) { return GetValue(value, precision); }
        public static double DZ(double value, UnitID unit) { return GetValue(value, unit); }

        public partial class JKL
        {
            public SKL BZ(string prefix) { return FindPrefix(prefix); }
        }

        public partial class SKL
        {
            public double ZZ { get { return Factor; } }

            // The names the time entry fields read: the symbol as written ("μ"), its plain form ("u"), the factor.
            public string Case_Sensitive_Symbol { get { return Name; } }
            public string English_Symbol { get { return Abbreviation; } }
            public double Unit_Factor { get { return Factor; } }
        }
    }
}
