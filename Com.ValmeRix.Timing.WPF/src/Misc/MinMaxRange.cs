namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// The bounds, and the step the value snaps to, that a spin editor takes in one call.
    /// </summary>
    public class MinMaxRange
    {
        public MinMaxRange(double minimum, double maximum, double resolution = 0)
        {
            Minimum = minimum;
            Maximum = maximum;
            Resolution = resolution;
        }

        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Resolution { get; set; }

        /// <summary>A setting's range as the device library gives it (A.SettingRange, the Si538x OOF thresholds).</summary>
        public static implicit operator MinMaxRange(global::A.SettingRange range) { return new MinMaxRange(range.Minimum, range.Maximum, range.Resolution); }
    }

    /// <summary>
    /// Whole-number bounds that a numeric editor takes in one call.
    /// </summary>
    public class IntRange
    {
        public IntRange(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public int Minimum { get; set; }
        public int Maximum { get; set; }
    }
}
