using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>RMS phase jitter from a phase-noise curve (dBc/Hz over offset frequency).</summary>
    public static class JitterCalc
    {
        /// <summary>How the curve is integrated between its points.</summary>
        public enum FilterID
        {
            /// <summary>The trapezoidal rule over the points' linear noise powers.</summary>
            Trapezoidal,
        }

        /// <summary>
        /// The RMS phase noise in radians over start_freq..end_freq: the square root of twice the
        /// integral of the curve's linear power 10^(dBc/10). The band's edges between two points
        /// take the level on the straight line between them over log frequency (as the curve is
        /// plotted); parts of the band below the first or above the last point follow the curve
        /// out from that point with the slope given (dB per decade).
        /// </summary>
        public static double Integrate(FilterID filter, IList<double> offset_freqs, IList<double> dbc_hz, double start_freq, double end_freq, double slope_below_db_per_decade, double slope_above_db_per_decade)
        {
            int n = offset_freqs.Count;
            Func<double, double> level = f =>
            {
                if (f <= offset_freqs[0])
                    return dbc_hz[0] + slope_below_db_per_decade * Math.Log10(f / offset_freqs[0]);
                if (f >= offset_freqs[n - 1])
                    return dbc_hz[n - 1] + slope_above_db_per_decade * Math.Log10(f / offset_freqs[n - 1]);
                int i = 1;
                while (offset_freqs[i] < f)
                    i++;
                double t = Math.Log10(f / offset_freqs[i - 1]) / Math.Log10(offset_freqs[i] / offset_freqs[i - 1]);
                return dbc_hz[i - 1] + t * (dbc_hz[i] - dbc_hz[i - 1]);
            };

            // The band's edges and every point inside it, in order.
            var freqs = new List<double> { start_freq };
            foreach (double f in offset_freqs)
                if (f > start_freq && f < end_freq)
                    freqs.Add(f);
            freqs.Add(end_freq);

            double area = 0;
            for (int i = 1; i < freqs.Count; i++)
            {
                double p0 = Math.Pow(10, level(freqs[i - 1]) / 10);
                double p1 = Math.Pow(10, level(freqs[i]) / 10);
                area += (p0 + p1) / 2 * (freqs[i] - freqs[i - 1]);
            }
            return Math.Sqrt(2 * area);
        }

        /// <summary>RMS phase in radians at the carrier frequency (Hz), as seconds of jitter.</summary>
        public static double To_RMS_Jitter_Seconds(double carrier_freq, double rms_radians)
        {
            return rms_radians / (2 * Math.PI * carrier_freq);
        }
    }
}
