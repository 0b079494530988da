/*
 * Holds one solved frequency plan for a SiMock1 design: the phase-detector and VCO frequencies,
 * the M ratio, and lists of input (P), multisynth (N) and output (R) dividers. The plan can be
 * rendered as text, written into a SiMock1EasyDUT, and checked for likely output tones.
 * Estimate_Output_Tones scores M once with Estimate_Tone_M and scores each N divider's outputs
 * with Estimate_Tone_Nx_Outside_PLL, then combines the two scores per output as a root-sum-square.
 * Both scoring routines go through Estimate_Tone_Generic, which measures how close a divider lies
 * to each entry of a fixed table of small fractions. After an XML load, Post_Deserialize must run
 * to restore Design and Meta before anything else uses the plan.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
    /// <summary>
    /// Portion of frequency plan for SiMock1.
    /// </summary>
    [Serializable]
    [A.VT]
    public class SiMock1FreqPlan : FreqPlan<SiMock1Design, EstimatedPowerSet, SiMock1EasyDUT>
    {
        #region Static Data
        public static double Tone_Score_DRC_Threshold;
        /// <summary>
        /// When false, Do_Check returns before estimating any tones, so Check produces an empty
        /// result.
        /// </summary>
        public static bool DRC_Includes_Tone_Check;
        /// <summary>
        /// Gates every log call in Estimate_Tone_Generic; scoring itself does not change.
        /// </summary>
        public static bool Detailed_Tone_Logging;
        /// <summary>
        /// Shared read-only table, filled once by the static constructor and scanned on every
        /// Estimate_Tone_Generic call.
        /// </summary>
        private static readonly ToneFraction[] Tone_Fractions;

        static SiMock1FreqPlan()
        {
            // Holds every reduced fraction p/q with 0 <= p <= q and q up to 8, so 2/4 is absent
            // and 1/2 stands for it. M and N scores are equal in each entry and fall as the
            // denominator grows: 2.4 for 0/1 and 1/1, 2.1 for halves, 1.7 for thirds, 1.4 for
            // quarters, and 1.0 from fifths on.
            Tone_Fractions = new ToneFraction[]
            {
                new ToneFraction(0, 1, 2.4, 2.4),
                new ToneFraction(1, 1, 2.4, 2.4),
                new ToneFraction(1, 2, 2.1, 2.1),
                new ToneFraction(1, 3, 1.7, 1.7),
                new ToneFraction(2, 3, 1.7, 1.7),
                new ToneFraction(1, 4, 1.4, 1.4),
                new ToneFraction(3, 4, 1.4, 1.4),
                new ToneFraction(1, 5, 1.0, 1.0),
                new ToneFraction(2, 5, 1.0, 1.0),
                new ToneFraction(3, 5, 1.0, 1.0),
                new ToneFraction(4, 5, 1.0, 1.0),
                new ToneFraction(1, 6, 1.0, 1.0),
                new ToneFraction(5, 6, 1.0, 1.0),
                new ToneFraction(1, 7, 1.0, 1.0),
                new ToneFraction(2, 7, 1.0, 1.0),
                new ToneFraction(3, 7, 1.0, 1.0),
                new ToneFraction(4, 7, 1.0, 1.0),
                new ToneFraction(5, 7, 1.0, 1.0),
                new ToneFraction(6, 7, 1.0, 1.0),
                new ToneFraction(1, 8, 1.0, 1.0),
                new ToneFraction(3, 8, 1.0, 1.0),
                new ToneFraction(5, 8, 1.0, 1.0),
                new ToneFraction(7, 8, 1.0, 1.0),
            };
        }
        #endregion

        #region Protected Ctor
        /// <summary>
        /// Leaves every property unset, including Design and Meta, which Post_Deserialize supplies
        /// later.
        /// </summary>
        protected SiMock1FreqPlan()
        {
        }
        #endregion

        #region Internal Ctor
        /// <summary>
        /// Sizes P from the design's inputs, R from its outputs, and N from Max_Num_N_Dividers.
        /// Meta is built last because it receives this partly built plan. Fpfd, Fvco, M and Fdco
        /// stay unset until assigned elsewhere.
        /// </summary>
        internal SiMock1FreqPlan(SiMock1Design design)
        {
            this.Design = design;
            this.P = new DividerList(design.Config.Inputs);
            this.N = new NDividerList(design, design.Meta.Max_Num_N_Dividers);
            this.R = new DividerList(design.Config.Outputs);
            this.Meta = new SiMock1FreqPlanMeta(this);
        }
        #endregion

        #region Public Properties
        public RationalFraction Fpfd { get; set; }
        public RationalFraction Fvco { get; set; }
        /// <summary>
        /// Estimate_Tone_M uses M as the divider and Fpfd as the frequency fed into it.
        /// </summary>
        public RationalFraction M { get; set; }
        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public DividerList P { get; set; }
        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public NDividerList N { get; set; }
        [XmlArrayItem(ElementName = "Div", IsNullable = true)]
        public DividerList R { get; set; }

        [XmlArrayItem(ElementName = "Freq", IsNullable = true)]
        public RationalFractionList Fdco { get; set; }

        /// <summary>
        /// Not serialized, so Post_Deserialize rebuilds it.
        /// </summary>
        [XmlIgnore]
        public SiMock1FreqPlanMeta Meta { get; private set; }
        /// <summary>
        /// Reports the solver's version rather than a stored value.
        /// </summary>
        public override int Planner_Version
        {
            get
            {
                return SiMock1FreqPlanSolver.Version;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Delegates to the N list. Write relies on this lookup to map each assigned output to its
        /// multisynth index.
        /// </summary>
        public NDivider Find(SiMock1ClockOutputConfig output)
        {
            return this.N.Find(output);
        }

        /// <summary>
        /// Recomputes everything on each call, and Do_Check and Add_Tone_Score each call it.
        /// Example: M_Score 1.7 with an N-only score of 1.0 gives sqrt(2.89 + 1) ≈ 1.97. That is
        /// above the 1.5 threshold, so the output is reportable.
        /// </summary>
        public OutputToneResults Estimate_Output_Tones()
        {
            // Create results object
            var result = new OutputToneResults(this);

            // Determine tone due to M
            result.M_Score = Estimate_Tone_M(Fvco, M, Fpfd);

            // Determine tone for each output from its N divider
            Estimate_Tone_Nx(result);

            // Combine M and Nx tones
            foreach (var row in result.Outputs)
                row.Tone_Score = Math.Sqrt(Math.Pow(result.M_Score, 2) + Math.Pow(row.Tone_Score_N_Only, 2));

            // Return result
            return result;
        }

        /// <summary>
        /// Delegates with a zero argument for include_protected.
        /// </summary>
        public override string ToString()
        {
            return ToString(0);
        }
        /// <summary>
        /// Prints the frequencies and the used N dividers, then P per input, M, every N divider,
        /// and R per output, followed by the tone section. P and R show N/A when the clock is
        /// excluded from the plan, the divider is absent, or its numerator is zero.
        /// </summary>
        public override string ToString(A.WXK include_protected)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Fpfd = {0}", Fpfd.ToFreqString()); sb.AppendLine();
            sb.AppendFormat("Fvco = {0}", Fvco.ToFreqString()); sb.AppendLine();
            foreach (var row in N)
                if (row.Is_Used)
                {
                    sb.AppendFormat("N[{0}] = {1}", row.Index, row.Fid.ToFreqString()); sb.AppendLine();
                }
            sb.AppendLine();

            sb.AppendLine("// Input Dividers");
            foreach (var iclock in Design.Config.Inputs)
            {
                var p = P[iclock.Index];
                sb.AppendFormat("P[{0}] = {1}", iclock.Suffix,
                    !iclock.Include_In_Freq_Plan ? "N/A" :
                    (!RationalFraction.KA(p, null) && p.N != 0) ? p.ToDividerString() : "N/A");
                sb.AppendLine();
            }
            sb.AppendFormat("M = {0}", RationalFraction.KA(M, null) ? "N/A" : M.ToDividerString()); sb.AppendLine();

            sb.AppendLine("// Multisynth Dividers (N)");
            foreach (var N_divider in this.N)
                sb.AppendLine(N_divider.ToString() + " ;");
            sb.AppendLine();

            sb.AppendLine("// Output Dividers and Frequencies (R)");
            foreach (var mono in Design.Config.Outputs)
            {
                // An output index past the end of R yields null, which the next statement prints
                // as N/A.
                var r_divider = mono.Index < R.Count ? R[mono.Index] : null;
                sb.AppendFormat("{0}: R = {1}",
                    mono.Suffix,
                    !mono.Include_In_Freq_Plan ? "N/A" :
                    (RationalFraction.KA(r_divider, null) || (r_divider.N == 0)) ? "N/A" : r_divider.N.ToString());
                sb.AppendLine();
            }

            // Appends nothing unless the conditions checked in Add_Tone_Score hold.
            Add_Tone_Score(sb, include_protected);

            return sb.ToString();
        }
        /// <summary>
        /// No action is needed here once a plan calculation succeeds.
        /// </summary>
        public override void Plan_Calc_Successful()
        {
        }

        /// <summary>
        /// Creates a solver for the design and passes it on. The base Do_Check does not use it, but
        /// an override may.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();
            var solver = SiMock1FreqPlanSolver.Create_Solver(Design);
            Do_Check(result, solver, ignore_incomplete_data_entry);
            return result;
        }

        /// <summary>
        /// Adds one DRC warning for each output whose combined tone score is reportable. With
        /// DRC_Includes_Tone_Check off, it adds nothing.
        /// </summary>
        protected virtual void Do_Check(DesignCheckResult result, SiMock1FreqPlanSolver solver, bool ignore_incomplete_data_entry)
        {
            if (!DRC_Includes_Tone_Check) 
                return;

            foreach (var tone in Estimate_Output_Tones().Outputs.Where(o => o.Has_Reportable_Tone))
            {
                var message = tone.Clock.Name + " might have tones with some choices of x and y.";
                result.Add_Warning(PlanCalc.DRC, message).Footnote = "Tone score has estimated value.";
            }
        }
        #endregion

        #region Tone Estimation
        /// <summary>
        /// One output's scores. Tone_Score stays 0 until Estimate_Output_Tones combines it with the
        /// M score, so until then Has_Reportable_Tone is false.
        /// </summary>
        public class ToneResultForOutput
        {
            public SiMock1ClockOutputConfig Clock { get; internal set; }
            public double Tone_Score { get; internal set; }
            public double Tone_Score_N_Only { get; internal set; }
            /// <summary>
            /// Uses a fixed threshold; a combined score must be strictly greater than 1.5.
            /// </summary>
            public bool Has_Reportable_Tone { get { return Tone_Score > 1.5; } }
        }

        /// <summary>
        /// Groups the per-output results that share one N divider, identified by its index.
        /// </summary>
        public class ToneResultForNDivider
        {
            public readonly int N_Index;
            public readonly List<ToneResultForOutput> Outputs;

            public ToneResultForNDivider(int n_index)
            {
                N_Index = n_index;
                Outputs = new List<ToneResultForOutput>();
            }
            public int Num_Outputs_With_Reportable_Tone { get { return Outputs.Count(o => o.Has_Reportable_Tone); } }

            /// <summary>
            /// Records only the N-only score. The combined Tone_Score is filled in later through
            /// OutputToneResults.Outputs.
            /// </summary>
            internal void Add(SiMock1ClockOutputConfig output, double score_only)
            {
                ToneResultForOutput row = new ToneResultForOutput();
                row.Clock = output;
                row.Tone_Score_N_Only = score_only;
                this.Outputs.Add(row);
            }
        }

        /// <summary>
        /// Collects the M score and one group per N divider. The aggregate properties below are
        /// recomputed on every read.
        /// </summary>
        public class OutputToneResults
        {
            public readonly SiMock1FreqPlan Plan;
            public double M_Score;
            public readonly List<ToneResultForNDivider> N_Dividers;

            public OutputToneResults(SiMock1FreqPlan plan)
            {
                this.Plan = plan;
                this.N_Dividers = new List<ToneResultForNDivider>();
            }

            /// <summary>
            /// Counts N dividers with at least one reportable output.
            /// </summary>
            public int Num_OIDs_With_Reportable_Tone { get { return N_Dividers.Count(id => id.Num_Outputs_With_Reportable_Tone > 0); } }
            public int Num_Outputs_With_Reportable_Tone { get { return N_Dividers.Sum(id => id.Num_Outputs_With_Reportable_Tone); } }
            /// <summary>
            /// Re-evaluated on each enumeration, but it yields the same row objects each time. This
            /// is why the combining loop in Estimate_Output_Tones updates the stored rows.
            /// </summary>
            public IEnumerable<ToneResultForOutput> Outputs { get { return N_Dividers.SelectMany(id => id.Outputs).OrderBy(o => o.Clock.Index); } }
            public double Max_Output_Tone_Score
            {
                get
                {
                    // Returns 0.0 when there are no outputs, since Max on an empty sequence would
                    // throw.
                    return Outputs.Any() ? Outputs.Max(o => o.Tone_Score) : 0.0;
                }
            }
            public double Min_Output_Tone_Score
            {
                get
                {
                    return Outputs.Any() ? Outputs.Min(o => o.Tone_Score) : 0.0;
                }
            }
            /// <summary>
            /// Any exception while formatting, such as a failed N lookup or a null M, is logged and
            /// replaced by a fixed message.
            /// </summary>
            public override string ToString()
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Max_Output_Tone_Score = " + Max_Output_Tone_Score);
                    sb.AppendLine("Min_Output_Tone_Score = " + Min_Output_Tone_Score);
                    sb.AppendLine("M = " + Plan.M.ToDividerString());
                    sb.AppendLine("M_Score = " + M_Score);
                    foreach (var row in N_Dividers)
                        if (row.Outputs.Count > 0)
                        {
                            // Finds the divider by matching Index, not by list position.
                            sb.AppendLine("N[" + row.N_Index + "] = " + Plan.N.Find(_ => _.Index == row.N_Index).Value.ToDividerString());
                            foreach (var out_score in row.Outputs)
                            {
                                sb.AppendLine("  " + out_score.Clock.Name + " => " + out_score.Tone_Score_N_Only + "; Combined => " + out_score.Tone_Score + " ," + out_score.Clock.Frequency.ToFreqString());
                            }
                        }

                    return sb.ToString();
                }
                catch (Exception e)
                {
                    A.EPK.DZ(e, "Divider cannot be zero.");
                    return " EPX: Hmm, Tone failed scoring. This might be a bug in ValmeRix.Timing.Targetless";
                }
            }
        }
        /// <summary>
        /// Inputs to Estimate_Tone_Generic. If IBW is left as NaN, the window is NaN and no `error
        /// &lt;= IBW` test passes. The score is then 0 unless the exact-fraction exit applies
        /// first.
        /// </summary>
        public class EstimateToneOpts
        {
            public RationalFraction Divider;
            public RationalFraction Freq_Into_Divider;
            public double IBW = double.NaN;
            public double IBW_Multiplier = 1.0;
            public double IBW_Extra_Base;
            public bool Frac_Exact_Is_Tone;
            public SiMock1FreqPlan.MultipleToneScoringScheme Multiple_Tone_Scheme;
            /// <summary>
            /// M mode scores with M_Score and scales it down by how far the error exceeds the extra
            /// window. N mode uses N_Score unscaled.
            /// </summary>
            public bool M_Mode;    // Else N-mode
        }
        /// <summary>
        /// UseBiggestTone keeps the largest matched score. RSSAllTones returns the square root of
        /// the sum of squared scores.
        /// </summary>
        public enum MultipleToneScoringScheme { UseBiggestTone, RSSAllTones }
        #endregion

        #region Tone Estimation Private Data
        /// <summary>
        /// One table entry. Value is precomputed as a double for the distance test.
        /// </summary>
        private class ToneFraction
        {
            public readonly double M_Score;
            public readonly double N_Score;
            public readonly int Numerator;
            public readonly int Denominator;
            public readonly double Value;

            public ToneFraction(int numerator, int denominator, double m_score, double n_score)
            {
                this.M_Score = m_score;
                this.N_Score = n_score;
                this.Numerator = numerator;
                this.Denominator = denominator;
                Value = (double)numerator / (double)denominator;
            }
        }
        #endregion

        #region Public Static Estimate Tone Methods

        /// <summary>
        /// Base window is 1e6 × 20 = 2e7. With the default zero dco_peak_pct the extra window is 0,
        /// and a divider exactly equal to a table fraction scores 0.
        /// </summary>
        public static double Estimate_Tone_M(RationalFraction fvco, RationalFraction m, RationalFraction fpfdi,
            double dco_peak_pct = 0,
            bool is_free_run = false)
        {
            var extra_dco_peak_pct = 0.0;
            var frac_exact_is_tone = false;

            var IBW = 1e6;
            var M_score = Estimate_Tone_Generic(new EstimateToneOpts()
            {
                Divider = m,
                Freq_Into_Divider = fpfdi,
                IBW = IBW,
                IBW_Multiplier = 20,
                IBW_Extra_Base = (dco_peak_pct + extra_dco_peak_pct) * (double)RationalFraction.GA(fvco),
                Frac_Exact_Is_Tone = frac_exact_is_tone,
                M_Mode = true,
                Multiple_Tone_Scheme = MultipleToneScoringScheme.UseBiggestTone,
            });
            return M_score;
        }

        /// <summary>
        /// Takes its bandwidth from the output frequency. A positive dco_peak_pct widens the window
        /// by that share of Fvco, counts exact fractions as tones, and switches to RSS scoring.
        /// </summary>
        public static double Estimate_Tone_Nx_Outside_PLL(RationalFraction fvco, RationalFraction n, RationalFraction fdco, 
            double dco_peak_pct,
            RationalFraction output_freq)
        {
            var opts = new EstimateToneOpts()
            {
                Divider = n,
                Freq_Into_Divider = fdco,   // This could be derived but this information is already known (and it saves calcs)
                IBW = (double)RationalFraction.GA(TimingUtils.Integration_BW(output_freq)),
                IBW_Extra_Base = dco_peak_pct * (double)RationalFraction.GA(fvco),   // This is input to calc change in DCO due to VCXO Freq Pulling
                Frac_Exact_Is_Tone = dco_peak_pct > 0.0,
                M_Mode = false, // This is N-mode
                Multiple_Tone_Scheme = dco_peak_pct > 0.0 ? MultipleToneScoringScheme.RSSAllTones : MultipleToneScoringScheme.UseBiggestTone,
            };
            return Estimate_Tone_Generic(opts);
        }

        /// <summary>
        /// For each table fraction p/q, error = q × input frequency × |divider − p/q|, and a
        /// fraction counts when error &lt;= window. Example, M mode with IBW 1e6, multiplier 20 and
        /// no extra: input 1e7, divider 0.6, row 1/2. That gives error = 2 × 1e7 × 0.1 = 2e6, which
        /// is within 2e7. The score is 2.1 × sqrt(1 / (1 + 2²)) ≈ 0.94.
        /// </summary>
        public static double Estimate_Tone_Generic(EstimateToneOpts opts)
        {
            // Force integer division into available divider
            var divider = opts.Divider.YF();
            var divider_value = (double)RationalFraction.GA(divider);
            var ito_divider = (double)RationalFraction.GA(opts.Freq_Into_Divider);

            // Both start at zero, so a divider near no table fraction scores 0.0.
            double score_sum = 0;
            double score_biggest = 0;

            if (Detailed_Tone_Logging)
                A.EPK.BZ("Start: {0} / {1}; {2}; M?{3}; FE?{4}; MTS?{5}; IBW={6}; IBWM{7}; IBWE{8}",
                    opts.Freq_Into_Divider.ToFreqString(), opts.Divider,
                    divider_value, opts.M_Mode, opts.Frac_Exact_Is_Tone, opts.Multiple_Tone_Scheme, Units.CZ(opts.IBW), opts.IBW_Multiplier, Units.CZ(opts.IBW_Extra_Base));

            // Handle frac_exact
            if (!opts.Frac_Exact_Is_Tone)
                if (Tone_Fractions.Any(row => row.Numerator == divider.N && row.Denominator == divider.D))
                {
                    if (Detailed_Tone_Logging)
                        A.EPK.BZ("End(Exact) {0}", divider);
                    // Match is on the stored numerator and denominator of `divider`, not on Value.
                    return 0.0;
                }

            // Find all multiples of divisor to check
            foreach (var row in Tone_Fractions)
            {
                // Extra window grows with the denominator, so q = 8 gets eight times
                // IBW_Extra_Base.
                var IBW_Extra = opts.IBW_Extra_Base * row.Denominator;
                var IBW = opts.IBW * opts.IBW_Multiplier + IBW_Extra;
                var error = row.Denominator * ito_divider * Math.Abs(divider_value - row.Value);

                if (Detailed_Tone_Logging)
                    A.EPK.BZ("Exact {0}/{1}; IBWE {2} Er {3} IBW{4}",
                        row.Numerator, row.Denominator, Units.CZ(IBW_Extra), Units.CZ(error), Units.CZ(IBW));

                // Find if close to a multiple
                if (error <= IBW)
                {
                    // Find scores
                    double score;
                    if (opts.M_Mode)
                    {
                        score = row.M_Score;
                        // Only error beyond the extra window attenuates the score. The factor uses
                        // the unmultiplied opts.IBW, so IBW_Error equal to opts.IBW gives about
                        // 0.707.
                        var IBW_Error = (IBW_Extra > error) ? 0 : (error - IBW_Extra);
                        score *= Math.Sqrt(1.0 / (1.0 + Math.Pow(IBW_Error / opts.IBW, 2)));

                        if (Detailed_Tone_Logging)
                            A.EPK.BZ("\tIBWE {0} Sc{1}", Units.CZ(IBW_Error), score);
                    }
                    else
                    {
                        // N mode applies no distance attenuation; any fraction inside the window
                        // gets its full table score.
                        score = row.N_Score;

                        if (Detailed_Tone_Logging)
                            A.EPK.BZ("\tSc{0}", score);
                    }

                    // Perform multiple-tone scoring
                    if (opts.Multiple_Tone_Scheme == MultipleToneScoringScheme.UseBiggestTone)
                    {
                        // Find worst tone
                        if (score > score_biggest)
                            score_biggest = score;
                    }
                    else
                    {
                        // RSS tones
                        score_sum += Math.Pow(score, 2);
                    }
                }
            }

            // Calc final score
            var score_overall = (opts.Multiple_Tone_Scheme == MultipleToneScoringScheme.UseBiggestTone) ? score_biggest : Math.Sqrt(score_sum);

            if (Detailed_Tone_Logging)
                A.EPK.BZ("End {0}", score_overall);

            // Return final score
            return score_overall;
        }
        #endregion

        #region Protected - Wire-check tone estimation, and Freq Plan DRC core
        /// <summary>
        /// Writes in a fixed sequence through edut. First comes each input divider, or a false flag
        /// for inputs left out of the plan, then M, then the N index for each assigned output, then
        /// the values of used N dividers, and last the R numerator of each assigned output.
        /// </summary>
        public override void Write(SiMock1EasyDUT edut)
        {
            // Input dividers
            foreach (var iclock in Design.Config.Inputs)
            {
                if (iclock.Include_In_Freq_Plan)
                    edut.DA(iclock.Index, P[iclock.Index]);
                else
                    edut.QA(iclock.Index, false);
            }
            edut.SF(M);

            // Channel Allocations
            foreach (var mono in Design.Meta.Assigned_Outputs())
            {
                var ndiv = this.N.Find(mono);
                edut.IA(mono.Index, ndiv.Index);
            }

            // Multisynth Divider values (used and not)
            foreach (var row in this.N)
                if (row.Is_Used)
                    edut.JA(row.Index, row.Value);

            // Output Dividers (doesn't take into account issues of murky "unused" ones)
            foreach (var mono in Design.Meta.Assigned_Outputs())
            {
                // Converts the R numerator to uint for the device call.
                edut.TA(mono.Index, (uint)R[mono.Index].N);
            }
        }

        /// <summary>
        /// Sets Design before building Meta, which receives this plan. N is checked for null before
        /// its restore step; R and P are not.
        /// </summary>
        public override void Post_Deserialize(SiMock1Design design)
        {
            this.Design = design;
            this.Meta = new SiMock1FreqPlanMeta(this);
            R.Post_Deserialize();
            P.Post_Deserialize();
            if (N != null)
                N.Post_Deserialize(design);
            Extra_Post_Deserialize(design);
        }
        /// <summary>
        /// Empty extension point, called last by Post_Deserialize.
        /// </summary>
        protected virtual void Extra_Post_Deserialize(SiMock1Design design)
        {
        }
        #endregion

        #region Private Methods
        private string Wrap_Text(string text)
        {
            // Delegates to the SiMock2 parser's Indent with 76.
            return Com.ValmeRix.Timing.Device.SiMock2.Parser.StringParser.Indent(text, 76);
        }

        private static string Output_Mode_Suffix(SiMock1Design design)
        {
            // Part M3F gets no suffix; any other part gets the Aux_Output_Mode text.
            return design.Part_ID == PartID.M3F ? "" : "; Aux_Output_Mode=Normal";
        }

        private static string M_Divider_Suffix(SiMock1Design design)
        {
            // Picks the divider-mode text by part: M3F versus every other part ID.
            return design.Part_ID == PartID.M3F ? "Div_4=Disabled" : "Div_4to5=Normal";
        }
        protected static void Log_Plan(string msg_fmt, params object[] msg_fmt_args)
        {
            // Tags the message with the FreqPlan log source and passes null for the second
            // argument.
            Logging.TimingLogger.OnMiscMessage(Logging.LogSource.FreqPlan, null, msg_fmt, msg_fmt_args);
        }

        /// <summary>
        /// Adds one group per N divider, including dividers that serve no outputs; their group is
        /// empty.
        /// </summary>
        protected void Estimate_Tone_Nx(OutputToneResults result)
        {
            // Estimate tones for each N divider (not each output)
            foreach (var ndiv in this.N)
                Estimate_Tone_Nx_Outside_PLL(result, ndiv);
        }

        /// <summary>
        /// Peak percent is fixed at 0, so every output is scored in N mode with exact fractions
        /// ignored and the biggest tone kept.
        /// </summary>
        protected void Estimate_Tone_Nx_Outside_PLL(OutputToneResults result, NDivider n)
        {
            // Peak distortion from VCXO Freq Pulling
            double vcxo_dco_peak_pct = 0;

            var N_Div_Result = new ToneResultForNDivider(n.Index);

            // Estimate tone score for output
            foreach (var mono in n.Outputs)
            {
                // Divider and input frequency are shared across the loop. Only the output
                // frequency, and so the integration bandwidth, differs per output.
                var N_Tone_Score = Estimate_Tone_Nx_Outside_PLL(Fvco, n.Value, n.Fid, vcxo_dco_peak_pct, mono.Frequency);

                N_Div_Result.Add(mono, N_Tone_Score);
            }

            // Record
            result.N_Dividers.Add(N_Div_Result);
        }

        /// <summary>
        /// Adds the tone section only when the include_protected test passes and the plan has no
        /// error. Any exception from tone scoring is caught, and a fixed message is printed in its
        /// place.
        /// </summary>
        protected void Add_Tone_Score(StringBuilder sb, A.WXK include_protected)
        {
            // Calc tone score
            if (A.ZRL.CZ(include_protected))
            {
                if (!Has_Error)
                {
                    sb.AppendLine();
                    sb.AppendLine("// Estimated Tone Score.");
                    sb.AppendLine("// See the capabilities service for SiMock1.");

                    // Calc output tones
                    try
                    {
                        var tone_result = Estimate_Output_Tones();

                        sb.AppendLine(tone_result.ToString());
                    }
                    catch
                    {
                        sb.AppendLine("EPX: HM - We encountered an error during tone scoring. This might be a bug, please collect a bug report (http://support.example) and please report this to Timing Application Support. Thanks!");
                    }
                }
            }
        }

        protected override SiMock1EasyDUT Create_Offline_DUT()
        {
            // Builds the offline device from the design's part ID alone.
            return new SiMock1EasyDUT(this.Design.Part_ID);
        }

        #endregion
    }
}
