/*
 * Advances a BigRational candidate from WT.K.H by a fixed step until both values built from it,
 * one with WT.U and one with WT.E, pass H against the limits in WT.Q and WT.H. H compares
 * numerator and denominator with the maxima cached once in each RT. The EJ result records the
 * outcome, the winning candidate with both values, and the pass count. The search gives up once
 * BigRational.ZX of the candidate and WT.K.E returns true.
 */
using Com.ValmeRix.Timing.Misc;
using Free;
using System.Numerics;

namespace A
{
    public class HJ
    {
        /// <summary>
        /// result.U counts every pass, the successful one included. upperRatio is only built after
        /// lowerRatio passes, so upperRejects counts only passes rejected by the second test.
        /// </summary>
        public static HJ.EJ E(HJ.WT E)
        {
            HJ.EJ result = new HJ.EJ();
            Free.BigRational candidate = Free.BigRational.YM(E.K.H);
            Free.BigRational step = new Free.BigRational((BigInteger)1, (BigInteger)BasicTypeEx.MaxUnsigned(8));
            int iterations = 0;
            int lowerRejects = 0;
            int upperRejects = 0;
            for (; ; )
            {
                result.U++;
                Free.BigRational lowerRatio = Free.BigRational.HM(candidate, E.U);
                if (HJ.H(lowerRatio, E.Q))
                {
                    Free.BigRational upperRatio = Free.BigRational.HM(E.E, candidate);
                    if (HJ.H(upperRatio, E.H))
                    {
                        result.E = HJ.MJ.E;
                        result.K = upperRatio;
                        result.Q = lowerRatio;
                        result.H = candidate;
                        return result;
                    }
                    upperRejects++;
                }
                else
                {
                    lowerRejects++;
                }
                // Every 100000th pass logs both reject counters and the current candidate as a
                // double; the search itself is unaffected.
                if (++iterations % 100000 == 0)
                {
                    Log.O(LN.H(27296), new object[]
                    {
                        iterations,
                        lowerRejects,
                        upperRejects,
                        (double)Free.BigRational.KM(candidate)
                    });
                }
                candidate = Free.BigRational.MM(candidate, step);
                // When this ends the loop, only E and U of the result are set; H, K and Q keep
                // their defaults.
                if (Free.BigRational.ZX(candidate, Free.BigRational.YM(E.K.E)))
                {
                    break;
                }
            }
            result.E = HJ.MJ.H;
            return result;
        }
        /// <summary>
        /// True when the denominator is at most H.H.H and the numerator at most H.E.H, the maxima
        /// cached in the SJ's two RTs.
        /// </summary>
        public static bool H(Free.BigRational E, SJ H)
        {
            return E.Denominator <= H.H.H && E.Numerator <= H.E.H;
        }
        /// <summary>
        /// K.H is the first candidate and K.E the stop value; E and U are combined with the
        /// candidate, and H and Q limit the two results.
        /// </summary>
        public class WT
        {
            public Free.BigRational E;
            public HJ.SJ H;
            public HJ.XJ K;
            public HJ.SJ Q;
            public Free.BigRational U;
            public override string ToString()
            {
                return TextFunctions.Format(LN.H(27421), new object[]
                {
                    this.E,
                    this.H.E.E,
                    this.H.H.E,
                    this.K.E,
                    this.K.H,
                    this.Q.E.E,
                    this.Q.H.E,
                    this.U
                });
            }
        }
        /// <summary>
        /// H is filled from BasicTypeEx.MaxUnsigned(E) once, in the constructor, so changing E afterwards leaves H
        /// unchanged.
        /// </summary>
        public class RT
        {
            public int E;
            public ulong H;
            public RT(int E)
            {
                this.E = E;
                this.H = BasicTypeEx.MaxUnsigned(E);
            }
        }
        public class SJ
        {
            public HJ.RT E;
            public HJ.RT H;
            public SJ(int E, int H)
            {
                this.E = new HJ.RT(E);
                this.H = new HJ.RT(H);
            }
        }
        public class XJ
        {
            public double E;
            public double H;
            public XJ(double E, double H)
            {
                this.E = E;
                this.H = H;
            }
        }
        /// <summary>
        /// K holds the value tested against WT.H, Q the one tested against WT.Q, and U the number
        /// of passes.
        /// </summary>
        public class EJ
        {
            public HJ.MJ E;
            public Free.BigRational H;
            public Free.BigRational K;
            public Free.BigRational Q;
            public ulong U;
            public override string ToString()
            {
                return TextFunctions.Format(LN.H(27530), new object[]
                {
                    this.K,
                    this.H,
                    (double)Free.BigRational.KM(this.H),
                    this.Q
                });
            }
        }
        public enum MJ
        {
            E,
            H
        }
    }
}
