namespace Com.ValmeRix.Timing.Misc
{
    public partial class Units
    {
        /// <summary>The value in engineering form (GetntValue), with the given precision.</summary>
        public static string CZ(double value) { return GetntValue(value); }
        public static string CZ(double value, int precision) { return GetntValue(value, precision); }
    }
}
