namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// The bounds that DoubleUpDownControl takes in one call, in the bound property's own (raw,
    /// unscaled) units.
    /// </summary>
    public class Range : MinMaxRange
    {
        public Range(double min_raw, double max_raw) : base(min_raw, max_raw) { }

        public double Min_Raw { get { return Minimum; } }
        public double Max_Raw { get { return Maximum; } }
    }
}
