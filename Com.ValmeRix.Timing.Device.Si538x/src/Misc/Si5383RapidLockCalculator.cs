/*
 * Chooses up to four rapid-lock stages of loop exponents and counts by numerically simulating loop
 * responses. For each candidate event count j from 1 to 10, Calc repeatedly builds a response on a
 * fixed time grid from the current pair of exponents, integrates it with Rectangular_Riemann and
 * records the first time the integral passes a j-dependent threshold. It then steps the exponents
 * down until a response built with the final loop settings peaks at or below a limit. The j whose
 * stage times sum lowest wins; its stages are copied into OutputParams, padded to four slots and
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Fmt_XDF = A.XDF;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public static class Si5383RapidLockCalculator
    {
        /// <summary>
        /// Fvco divides the fixed limits and scales the responses; only M3.Nr is read from M3;
        /// NL_NF and NL_NI shape only the response that decides when stepping stops, not the
        /// starting stage exponents.
        /// </summary>
        public class InputParams
        {
            public double Fvco;
            public RationalFraction M3;
            public byte DCO_Scale;
            public byte NL_NF;
            public byte NL_NI;
        }
        /// <summary>
        /// Four slots per array, indexed by stage; Calc always fills all four.
        /// </summary>
        public class OutputParams
        {
            public readonly byte[] RL_NF;
            public readonly byte[] RL_NI;
            public readonly ushort[] RL_CNT;
            public OutputParams() { RL_NF = new byte[4]; RL_NI = new byte[4]; RL_CNT = new ushort[4]; }
            /// <summary>
            /// Writes one line per slot; Calc writes the same four lines itself, so Test_5388 logs
            /// them twice.
            /// </summary>
            public void Log()
            {
                Logging.Log(Fmt_XDF.ZZ(128187), RL_NF[0], RL_NI[0], RL_CNT[0]);
                Logging.Log(Fmt_XDF.ZZ(128250), RL_NF[1], RL_NI[1], RL_CNT[1]);
                Logging.Log(Fmt_XDF.ZZ(128313), RL_NF[2], RL_NI[2], RL_CNT[2]);
                Logging.Log(Fmt_XDF.ZZ(128376), RL_NF[3], RL_NI[3], RL_CNT[3]);
            }
        }
        public static OutputParams Calc(InputParams p)
        {
            OutputParams ret = new OutputParams();

            // Peak limit: stepping for an event count stops once the recomputed response's maximum
            // is at or below this value.
            double num = 75000000000.0 / p.Fvco;
            // Each recorded stage time is the crossing time stretched by this factor, e.g. a
            // crossing at sample 20 gives 0.15 × 20 × 1.05 = 3.15.
            double event_limit = 1.05;
            int num_events = 10;
            // num3 and num4 are the starting amplitudes of the two response terms for the first
            // stage of every event count.
            double num3 = 20.0;
            double num4 = -200.0;
            double num5 = 1500.0;
            double num6 = 0.15;
            List<double> list = new List<double>();
            list.Add(0.0);
            // Time grid 0, 0.15, 0.30 and so on up to 1500 (num6 step, num5 end); zero is added
            // before the loop, so the i > 0 check avoids a duplicate.
            for (int i = 0; i * num6 <= num5; i++)
            {
                if (i > 0)
                {
                    list.Add(i * num6);
                }
            }

            double num9 = (double)p.M3.Nr;
            double num17 = p.Fvco / 25000000000.0;
            double num18 = p.Fvco * Math.Pow(2.0, p.DCO_Scale) * Math.Pow(10.0, 9.0) / (Math.Pow(num9, 2.0) * Math.Pow(2.0, 32.0) * Math.Pow(2.0, 7.0));
            double num19 = num9 / p.Fvco;
            double num20 = Math.Pow(2.0, p.NL_NF);
            // num23 to num26 use the caller's final exponents; num25 plays the role of a damping
            // factor (exactly 1 selects the t·e^(−at) form, above 1 the sinh/cosh form) and num26
            // the rate.
            double num23 = num17 * num20 * num18 * num19;
            double num24 = Math.Pow(2.0, p.NL_NI - 11.0) / Math.Pow(2.0, p.NL_NF);
            double num25 = Math.Sqrt(num23 / (4.0 * num24));
            double num26 = num23 / (2.0 * num25);
            // Starting exponents: num27 is the floor of a base-2 logarithm built from Fvco, M3.Nr
            // and DCO_Scale, and num29 is derived from num27 through num28, so neither depends on
            // NL_NF or NL_NI.
            double num27 = Math.Floor(Math.Log(15.707963267948967 * num9 / (p.Fvco * Math.Pow(2.0, -32.0) * Math.Pow(2.0, -7.0) * Math.Pow(2.0, p.DCO_Scale)), 2.0));
            double num28 = p.Fvco * Math.Pow(2.0, num27) * Math.Pow(2.0, -32.0) * Math.Pow(2.0, -7.0) * Math.Pow(2.0, p.DCO_Scale) / (157.07963267948966 * num9);
            double num29 = Math.Floor(Math.Log(6.283185307179586 * num28 * Math.Pow(2.0, num27) / 4.0, 2.0) + 11.0);
            double num7 = num3;
            double num8 = num4;
            double num10 = num27;
            double num11 = num29;
            int num12 = 1;
            double num13 = 0.0;
            List<List<double>> list2 = new List<List<double>>();
            List<List<double>> list3 = new List<List<double>>();
            List<List<double>> list4 = new List<List<double>>();
            // Each event count restarts from the same exponents and amplitudes and gets its own
            // lists of first exponents (list3), second exponents (list4) and stage times (list2),
            // all indexed by j − 1.
            for (int j = 1; j <= num_events; j++)
            {
                num12 = 0;
                // Starting just above the limit forces at least one stage per event count for any
                // finite limit.
                num13 = num + 1.0;
                num7 = num3;
                num8 = num4;
                num10 = num27;
                num11 = num29;
                list3.Add(new List<double>());
                list4.Add(new List<double>());
                list2.Add(new List<double>());
                while (num13 > num)
                {
                    // Exponents are recorded once per stage, as is the stage time below, so list3,
                    // list4 and list2 keep equal lengths for each event count.
                    list3[j - 1].Add(num10);
                    list4[j - 1].Add(num11);
                    double num14 = Math.Pow(2.0, num10);
                    double num15 = Math.Pow(2.0, num11) / Math.Pow(2.0, 11.0);
                    double num16 = num17 * num14 * num18 * num19;
                    double num20b = Math.Pow(2.0, num11 - 11.0) / Math.Pow(2.0, num10);
                    double num21b = Math.Sqrt(num16 / (4.0 * num20b));
                    double num22 = num16 / (2.0 * num21b);
                    List<double> list5 = new List<double>();
                    List<double> list6 = new List<double>();
                    List<double> list7 = new List<double>();
                    // An exact 1.0 selects the critically damped form and values above 1 the
                    // sinh/cosh form; a value below 1 throws, as it does again for num25.
                    if (num21b == 1.0)
                    {
                        for (int k = 0; k < list.Count<double>(); k++)
                        {
                            list5.Add(num7 * list[k] * Math.Exp(-num22 * list[k]));
                            list6.Add(num8 * (1.0 - num22 * list[k]) * Math.Exp(-num22 * list[k]));
                        }
                    }
                    else if (num21b > 1.0)
                    {
                        double num31a = Math.Sqrt(Math.Pow(num21b, 2.0) - 1.0);
                        for (int l = 0; l < list.Count<double>(); l++)
                        {
                            list5.Add(num7 / (num22 * num31a) * Math.Sinh(num31a * num22 * list[l]) * Math.Exp(-num21b * num22 * list[l]));
                            list6.Add(num8 * (Math.Cosh(num31a * num22 * list[l]) - num21b / num31a * Math.Sinh(num31a * num22 * list[l])) * Math.Exp(-num21b * num22 * list[l]));
                        }
                    }
                    else
                    {
                        throw new Exception(Fmt_XDF.ZZ(128025));
                    }
                    for (int m = 0; m < list.Count<double>(); m++)
                    {
                        list7.Add(list5[m] + list6[m]);
                    }
                    // Cumulative integral of the summed response, scaled by num17 and num15 before
                    // it is compared with num32.
                    double[] array = Rectangular_Riemann(list.ToArray(), list7.ToArray());
                    for (int n = 0; n < array.Length; n++)
                    {
                        array[n] = array[n] * num17 * num15;
                    }
                    double num30 = num7 / 1000000000.0 * (Math.Pow(2.0, 32.0) * Math.Pow(2.0, 7.0) * Math.Pow(2.0, -(double)p.DCO_Scale) * num9) / (1.0 + num7 / 1000000000.0);
                    double num31 = Math.Pow(2.0, num11) / Math.Pow(2.0, 11.0);
                    // The threshold is lowered by one num31 step for each increase in j.
                    double num32 = num30 - num31 * j;
                    int num33 = 0;
                    int num34 = 0;
                    // Finds the first sample above the threshold, with num34 marking that one was
                    // found; if none is, num33 stays 0 and the stage time recorded is 0.
                    for (int num35 = 0; num35 < array.Length; num35++)
                    {
                        if (array[num35] > num32 && num34 != 1)
                        {
                            num33 = num35;
                            num34 = 1;
                        }
                    }
                    list2[j - 1].Add(num6 * num33 * event_limit);
                    // The next stage's first amplitude is solved from a target of j + 3 steps; its
                    // second starts from the response value at the crossing sample, offset by
                    // 2.5e10 / Fvco.
                    double num14b = num31 * (j + 3);
                    double num36 = num30 - num14b;
                    num7 = 1000000000.0 * num14b / (Math.Pow(2.0, 32.0) * Math.Pow(2.0, 7.0) * Math.Pow(2.0, -(double)p.DCO_Scale) * (num9 - num36 / (Math.Pow(2.0, 32.0) * Math.Pow(2.0, 7.0) * Math.Pow(2.0, -(double)p.DCO_Scale))) - num14b);
                    num8 = list7[num33] - 2.5E+10 / p.Fvco;
                    // The stop test rebuilds the response with the caller's final settings (num25,
                    // num26) and the new amplitudes, reusing list5 to list7 in place.
                    if (num25 == 1.0)
                    {
                        for (int num37 = 0; num37 < list.Count<double>(); num37++)
                        {
                            list5[num37] = num7 * list[num37] * Math.Exp(-num26 * list[num37]);
                            list6[num37] = num8 * (1.0 - num22 * list[num37]) * Math.Exp(-num26 * list[num37]);
                        }
                    }
                    else
                    {
                        if (num25 <= 1.0)
                        {
                            throw new Exception(Fmt_XDF.ZZ(128025));
                        }
                        double num38 = Math.Sqrt(Math.Pow(num25, 2.0) - 1.0);
                        for (int num39 = 0; num39 < list.Count<double>(); num39++)
                        {
                            list5[num39] = num7 / (num26 * num38) * Math.Sinh(num38 * num26 * list[num39]) * Math.Exp(-num25 * num26 * list[num39]);
                            list6[num39] = num8 * (Math.Cosh(num38 * num26 * list[num39]) - num25 / num38 * Math.Sinh(num38 * num26 * list[num39])) * Math.Exp(-num25 * num26 * list[num39]);
                        }
                    }
                    for (int num40 = 0; num40 < list.Count<double>(); num40++)
                    {
                        list7[num40] = list5[num40] + list6[num40];
                    }
                    num13 = list7.Max();
                    // Each stage lowers the first exponent by 1 and the second by 2.
                    num10 -= 1.0;
                    num11 -= 2.0;
                    num12++;
                }
            }
            // Total time per event count; the smallest wins, and ties keep the lower j because
            // only a strictly smaller sum replaces num43.
            double[] array2 = new double[list2.Count];
            for (int num41 = 0; num41 < array2.Length; num41++)
            {
                for (int num42 = 0; num42 < list2[num41].Count; num42++)
                {
                    array2[num41] = list2[num41][num42] + array2[num41];
                }
            }
            int num43 = 0;
            for (int num44 = 1; num44 < array2.Length; num44++)
            {
                if (array2[num44] < array2[num43])
                {
                    num43 = num44;
                }
            }
            double num45 = 0.0;
            int num46 = 0;
            for (int num47 = 0; num47 < list2[num43].Count; num47++)
            {
                if (list2[num43][num47] > 0.0)
                {
                    // num46 counts stages with a nonzero time; a zero time comes from a threshold
                    // that was never crossed.
                    num46++;
                }
                num45 += list2[num43][num47];
            }
            // Only four register slots exist, so more than four stages throws.
            if (num46 > 4 || list2[num43].Count > 4)
            {
                throw new Exception(Fmt_XDF.ZZ(128078));
            }

            // Exponents are cast to byte for the register fields.
            for (int num47 = 0; num47 < list2[num43].Count; num47++)
            {
                ret.RL_NF[num47] = (byte)list3[num43][num47];
                ret.RL_NI[num47] = (byte)list4[num43][num47];
            }
            // Missing slots repeat the previous slot's exponents, cascading: with one stage, slots
            // 1 to 3 all copy slot 0.
            if (list2[num43].Count < 2)
            {
                ret.RL_NF[1] = (byte)list3[num43][0];
                ret.RL_NI[1] = (byte)list4[num43][0];
            }
            if (list2[num43].Count < 3)
            {
                ret.RL_NF[2] = ret.RL_NF[1];
                ret.RL_NI[2] = ret.RL_NI[1];
            }
            if (list2[num43].Count < 4)
            {
                ret.RL_NF[3] = ret.RL_NF[2];
                ret.RL_NI[3] = ret.RL_NI[2];
            }
            // Unused slots get a time of 1.0, which yields a count of 0.
            for (int num47 = 0; num47 < 4; num47++)
            {
                if (num47 > list2[num43].Count - 1)
                {
                    list2[num43].Add(1.0);
                }
            }
            for (int num47 = 0; num47 < 4; num47++)
            {
                // The count is the stage time minus one, rounded up and floored at 0, e.g. 3.15
                // gives ceil(2.15) = 3.
                ret.RL_CNT[num47] = (ushort)Math.Max(0.0, Math.Ceiling(list2[num43][num47] - 1.0));
            }

            Logging.Log(Fmt_XDF.ZZ(128187), ret.RL_NF[0], ret.RL_NI[0], ret.RL_CNT[0]);
            Logging.Log(Fmt_XDF.ZZ(128250), ret.RL_NF[1], ret.RL_NI[1], ret.RL_CNT[1]);
            Logging.Log(Fmt_XDF.ZZ(128313), ret.RL_NF[2], ret.RL_NI[2], ret.RL_CNT[2]);
            Logging.Log(Fmt_XDF.ZZ(128376), ret.RL_NF[3], ret.RL_NI[3], ret.RL_CNT[3]);
            return ret;
        }

        /// <summary>
        /// Runs Calc on one fixed set of sample inputs; Calc logs the result.
        /// </summary>
        public static OutputParams Test_5383()
        {
            OutputParams result = Calc(new InputParams
            {
                Fvco = 14140000000.0,
                M3 = new RationalFraction(47445966848L, 3355443200L),
                DCO_Scale = 0,
                NL_NF = 6,
                NL_NI = 1
            });
            return result;
        }

        /// <summary>
        /// Runs Calc on a second fixed set of sample inputs.
        /// </summary>
        public static OutputParams Test_5388()
        {
            OutputParams oparams = Calc(new InputParams
            {
                Fvco = 14188320000.0,
                M3 = new RationalFraction(23246143488L, 2215608320L),
                DCO_Scale = 0,
                NL_NF = 9,
                NL_NI = 8
            });
            oparams.Log();
            return oparams;
        }

        /// <summary>
        /// Trapezoid sum of the segments from x[i] to x[j − 1]; with x = 0, 0.15, 0.30 and y = 0,
        /// 2, 4, i = 0 and j = 3 give 0.15 + 0.45 = 0.6, and j ≤ i + 1 gives 0.
        /// </summary>
        private static double Rectangular_Riemann(double[] x, double[] y, int i, int j)
        {
            double num = 0.0;
            for (int k = i + 1; k < j; k++)
            {
                num += (x[k] - x[k - 1]) * ((y[k] + y[k - 1]) / 2.0);
            }
            return num;
        }
        /// <summary>
        /// Cumulative trapezoid sums: element i is the area from x[0] to x[i], so the same inputs
        /// give 0, 0.15, 0.6; x needs at least one element and y at least as many as x.
        /// </summary>
        private static double[] Rectangular_Riemann(double[] x, double[] y)
        {
            double[] array = new double[x.Length];
            array[0] = 0.0;
            for (int i = 1; i < x.Length; i++)
            {
                array[i] = (x[i] - x[i - 1]) * ((y[i] + y[i - 1]) / 2.0);
                array[i] = array[i - 1] + array[i];
            }
            return array;
        }
    }
}
