namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>CZ: a frequency in hertz with its prefix, as the device texts show it (speed of a bus, a clock's limit).</summary>
    public partial class Units
    {
        public static string CZ(double? value) { return GetHertz(value); }
        public static string CZ(double? value, int precision) { return GetHertz(value, precision); }
        // The tone report's form (Si538xFreqPlan): at least min_precision and at most precision decimals.
        public static string CZ(double? value, int min_precision, int precision) { return GetHertz(value, precision, min_precision); }
    }
}
