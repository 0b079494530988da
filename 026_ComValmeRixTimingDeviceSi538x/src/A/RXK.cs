using System;

namespace A
{
    /// <summary>
    /// A setting's allowed range: from Minimum (WZ) to Maximum in steps of Resolution (AZ), as a
    /// spin editor shows it.
    /// </summary>
    public class RXK
    {
        public RXK(double minimum, double maximum, double resolution)
        {
            Minimum = minimum;
            Maximum = maximum;
            Resolution = resolution;
        }

        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
        public double Resolution { get; private set; }

        public double WZ { get { return Minimum; } }
        public double AZ { get { return Resolution; } }

        /// <summary>
        /// True when the value lies within the range.
        /// </summary>
        public bool FZ(double value)
        {
            return value >= Minimum && value <= Maximum;
        }
    }
}
