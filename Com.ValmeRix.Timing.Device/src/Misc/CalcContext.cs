using System;
using System.Numerics;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>The least common multiple tool's shared values.</summary>
    public static class CalcCommon
    {
        /// <summary>The text a frequency entry starts with: empty, so that the user types each one.</summary>
        public const string FREQ_DEFAULT = "";
    }

    /// <summary>The result of a search for a common multiple.</summary>
    public class CalcResult
    {
        /// <summary>The smallest common multiple found (n1 * f1), null when none is within the bounds.</summary>
        public RationalFraction SmallestMult;
        /// <summary>The multiples of the two frequencies: SmallestMult = N1 * f1, close to N2 * f2.</summary>
        public BigInteger N1;
        public BigInteger N2;
        /// <summary>How far N2 * f2 lies from SmallestMult, in PPM of SmallestMult.</summary>
        public double Error_PPM;
    }

    /// <summary>
    /// The least common multiple of two frequencies, exact (LCM) or within a PPM tolerance
    /// (PPM_Delta_Search). With Verbose the steps are written to a log in the log folder (A.YPK.Top_Folder).
    /// </summary>
    public static class CalcContext
    {
        public static bool Verbose { get; set; }

        /// <summary>
        /// The exact least common multiple of two positive rationals: lcm(p/q, r/s) = lcm(p, r) / gcd(q, s)
        /// (both reduced).
        /// </summary>
        public static RationalFraction LCM(RationalFraction f1, RationalFraction f2)
        {
            Check_Positive(f1, "f1");
            Check_Positive(f2, "f2");
            BigInteger gcd_n = BigInteger.GreatestCommonDivisor(f1.N, f2.N);
            BigInteger lcm_n = f1.N / gcd_n * f2.N;
            BigInteger gcd_d = BigInteger.GreatestCommonDivisor(f1.D, f2.D);
            RationalFraction lcm = (RationalFraction)lcm_n / (RationalFraction)gcd_d;
            if (Verbose)
            {
                Log(log => log.Row("LCM", f1.ToFractionString(), f2.ToFractionString(), lcm.ToFractionString()));
            }
            return lcm;
        }

        /// <summary>
        /// The smallest multiple of f1 (n1 * f1) that lies within ppm of a multiple of f2 (n2 * f2):
        /// n2 / n1 is the fraction with the smallest denominator within ppm of f1 / f2 (the simplest
        /// fraction of that interval, found down the Stern-Brocot tree). With ppm 0 this is the exact LCM.
        /// max_1 and max_2 are optional upper bounds on the multiple; when it lies above either, the
        /// result holds no multiple (SmallestMult null).
        /// </summary>
        public static CalcResult PPM_Delta_Search(RationalFraction f1, RationalFraction f2, RationalFraction max_1, RationalFraction max_2, ulong ppm)
        {
            Check_Positive(f1, "f1");
            Check_Positive(f2, "f2");
            if (ppm >= 1000000) throw new ArgumentOutOfRangeException("ppm", "The PPM tolerance must be below 1000000.");

            RationalFraction ratio = f1 / f2;
            RationalFraction tolerance = (RationalFraction)(long)ppm / 1000000;
            RationalFraction lo = ratio * (1 - tolerance);
            RationalFraction hi = ratio * (1 + tolerance);
            RationalFraction simplest = Simplest_In(lo, hi);

            var result = new CalcResult { N1 = simplest.D, N2 = simplest.N };
            RationalFraction mult = f1 * (RationalFraction)result.N1;
            RationalFraction other = f2 * (RationalFraction)result.N2;
            result.Error_PPM = (double)((other - mult) / mult) * 1e6;
            bool above = (!ReferenceEquals(max_1, null) && mult > max_1) || (!ReferenceEquals(max_2, null) && mult > max_2);
            result.SmallestMult = above ? null : mult;

            if (Verbose)
            {
                Log(log => log.Row("PPM_Delta_Search", f1.ToFractionString(), f2.ToFractionString(), ppm, result.N1, result.N2,
                    mult.ToFractionString(), result.Error_PPM, above ? "above the bounds" : ""));
            }
            return result;
        }

        /// <summary>
        /// The fraction with the smallest denominator (and numerator) in [lo, hi], 0 &lt; lo &lt;= hi: an
        /// integer when one lies in the interval, else the integer part followed by the simplest fraction
        /// of the inverted remainder interval.
        /// </summary>
        static RationalFraction Simplest_In(RationalFraction lo, RationalFraction hi)
        {
            BigInteger whole = lo.GetWholePart();
            if ((RationalFraction)whole == lo) return lo;
            if ((RationalFraction)(whole + 1) <= hi) return (RationalFraction)(whole + 1);
            RationalFraction rest = Simplest_In(1 / (hi - whole), 1 / (lo - whole));
            return whole + 1 / rest;
        }

        static void Check_Positive(RationalFraction f, string name)
        {
            if (ReferenceEquals(f, null) || f.Sign <= 0) throw new ArgumentException("The frequency must be above zero.", name);
        }

        static void Log(Action<ExtendedListLogger> write)
        {
            var log = new A.YPK("LCM");
            try
            {
                write(log.Writer);
            }
            finally
            {
                log.Writer.Close();
            }
        }
    }
}
