/*
 * Carries a progress value with its bounds; Fraction maps it onto 0..1, so Value 5 within 0..10
 * gives 0.5.
 */
using System;

namespace A
{
    public class ProgressEventArgs : EventArgs
    {
        public double Minimum;

        public double Maximum;

        public double Value;

        public double Fraction => (Value - Minimum) / (Maximum - Minimum);

        public string PercentText => QB.CH(Fraction * 100).ToString() + LN.H(936);
    }
}
