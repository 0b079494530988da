namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>CZ: a frequency in hertz with its prefix, as the device texts show it (speed of a bus, a clock's limit).</summary>
    public partial class HKL
    {
        public static string CZ(double? value) { return GetHertz(value); }
        public static string CZ(double? value, int precision) { return GetHertz(value, precision); }
    }
}
