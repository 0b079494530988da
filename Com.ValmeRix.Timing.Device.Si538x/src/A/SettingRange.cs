using System;

namespace A
{
    /// <summary>
    /// A setting's allowed range: from Minimum to Maximum in steps of Resolution, as a spin editor
    /// shows it.
    /// </summary>
    public class SettingRange
    {
        public SettingRange(double minimum, double maximum, double resolution)
        {
            Minimum = minimum;
            Maximum = maximum;
            Resolution = resolution;
        }

        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
        public double Resolution { get; private set; }

        /// <summary>
        /// True when the value lies within the range.
        /// </summary>
        public bool Contains(double value)
        {
            return value >= Minimum && value <= Maximum;
        }
    }
}
