/*
 * Searches for a frequency plan for a SiMock1 design and keeps the best candidate. Do_Solve calls
 * Do_It, which first checks the design is ready and builds Fpfd quotients from the inputs. It then
 * tightens Fvco_Min and asks SiMock1FreqPlannerForOutputDividers for groupings of the outputs. For
 * each group of each grouping it derives candidate N values from N_Offsets and fits every other
 * group to the resulting Fvco, using Calc_N_And_R and Possible_R_Dividers for single-frequency
 * groups. It then picks Fpfd, M and P through Solve_Fpfd_Px_M. Solution is shared state: every
 * candidate plan is put there before those methods run, and survivors are finished, sorted and the
 * first kept, while Do_Validate rechecks a plan against the four limit fields.
 */
using System;
using System.Linq;
using _A = A;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.SiMock1.Data;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
    /// <summary>
    /// The frequency plan solver evaluates possible row divider combinations.
    /// </summary>
    [Serializable]
    public class SiMock1FreqPlanSolver : FreqPlanSolver<SiMock1Design, EstimatedPowerSet, SiMock1FreqPlan, SiMock1EasyDUT>
    {
        /// <summary>
        /// Returned by Get_Version; as a public static field, a change here applies to every solver
        /// instance.
        /// </summary>
        public static int Version = 1;

        /// <summary>
        /// Set in Do_It from the inputs and the Fpfd bounds and read by Solve_Fpfd_Px_M for every
        /// candidate; it is not recomputed when there are no inputs.
        /// </summary>
        private ClockCommonQuotients Fpfd_Quotients;

        /// <summary>
        /// P values are tested against these limits by Is_Px_Valid and, for enabled inputs, by
        /// Do_Validate.
        /// </summary>
        public FractionalDividerLimits P_Limits = new FractionalDividerLimits(
            num_numerator_bits: 48,
            num_denominator_bits: 32,
            min: 1,
            max: _A.VXK.DZ(16)
        );

        /// <summary>
        /// N_Limits bounds every N candidate in Do_It and Calc_N_And_R and also feeds
        /// Possible_R_Dividers, so changing Min or Max here changes which R values are tried.
        /// N_Limits.Min also enters the Fvco_Min tightening.
        /// </summary>
        public FractionalDividerLimits N_Limits = new FractionalDividerLimits(
            num_numerator_bits: 44,
            num_denominator_bits: 32,
            min: 10,
            max: 4095
        );

        /// <summary>
        /// R values from Possible_R_Dividers are skipped in Calc_N_And_R when R_Limits cannot store
        /// them; R_Limits.Min also enters the Fvco_Min tightening in Do_It.
        /// </summary>
        public IntegerRDividerLimits R_Limits = new IntegerRDividerLimits(
            min: 2,
            max: _A.VXK.DZ(25),
            modulo: 1
        );

        /// <summary>
        /// Checked in both passes of Solve_Fpfd_Px_M and again in Do_Validate.
        /// </summary>
        public FractionalDividerLimits M_Limits = new FractionalDividerLimits(
            num_numerator_bits: 44,
            num_denominator_bits: 32,
            min: 10,
            max: _A.VXK.DZ(12)
        );

        /* Fractional offsets tried on top of the smallest integer N
         * divider that reaches the minimum VCO frequency.
         */
        private static readonly List<RationalFraction> N_Offsets;

        /// <summary>
        /// Builds N_Offsets once. It starts with 0/1, then adds each listed fraction followed by XZ
        /// of it, giving 19 entries that Do_It tries in this order for each group.
        /// </summary>
        static SiMock1FreqPlanSolver()
        {
            N_Offsets = new List<RationalFraction>();
            N_Offsets.Add(new RationalFraction(0, 1));
            foreach (string val in new string[] {
                "6324561917/5760000000",
                "322375/294912",
                "1617/1600",
                "125/128",
                "196830303099/187500000000",
                "1080/1029",
                "625/648",
                "23805/25088",
                "3472071192171/3600000000000",
            })
            {
                N_Offsets.Add(new RationalFraction(val));
                N_Offsets.Add(RationalFraction.XZ(new RationalFraction(val)));
            }
        }

        public SiMock1FreqPlanSolver(SiMock1Design design)
            : base(design)
        {
            // Only inputs and outputs reported by Find_Included_In_Freq_Plan take part in the
            // search and in validation.
            Inputs = Config.Inputs.Find_Included_In_Freq_Plan().ToList();
            Outputs = Config.Outputs.Find_Included_In_Freq_Plan().ToList();
            // Fpfd may range from 10e6 to 125e6 and Fvco from 13.5e9 to 14.4e9; Do_It later raises
            // Fvco_Min for the current outputs.
            Fpfd_Min = new RationalFraction(10e6);
            Fpfd_Max = new RationalFraction(125e6);
            Fvco_Min = new RationalFraction(13.5e9);
            Fvco_Max = new RationalFraction(14.4e9);
        }

        /// <summary>
        /// These typed lists hide the base lists and are filled once in the constructor.
        /// </summary>
        new public List<SiMock1ClockInputConfig> Inputs { get; protected set; }
        new public List<SiMock1ClockOutputConfig> Outputs { get; protected set; }

        /// <summary>
        /// The internal setters let code in the same assembly change these bounds before a solve.
        /// </summary>
        public RationalFraction Fvco_Min { get; internal set; }
        public RationalFraction Fvco_Max { get; internal set; }
        public RationalFraction Fpfd_Min { get; internal set; }
        public RationalFraction Fpfd_Max { get; internal set; }

        public new SiMock1FreqPlannerConfig Planner_Config
        {
            get { return Design.Planner_Config; }
        }

        new public SiMock1Config Config { get { return Design.Config; } }

        public static SiMock1FreqPlanSolver Create_Solver(SiMock1Design design)
        {
            return new SiMock1FreqPlanSolver(design);
        }

        protected override int Get_Version() { return Version; }

        /// <summary>
        /// Calculate a frequency plan for the design, if it is possible.
        /// The design must be in a Ready_To_Calculate_Plan state.
        /// </summary>
        protected override void Do_Solve()
        {
            // Solution starts as an empty plan, so the finally block has a plan even if Do_It
            // throws before building any candidate.
            Solution = new SiMock1FreqPlan(Design);
            // The finally block calls N.Finish on whichever plan Solution holds when Do_It returns
            // or throws. On success that is the chosen plan; after a failure it is the last
            // candidate built.
            try { Do_It(); }
            finally { if (Solution != null && Solution.N != null) Solution.N.Finish(); }
        }

        /// <summary>
        /// Requires Is_Ready_To_Calculate_Plan. On success it leaves the best plan in Solution;
        /// otherwise it throws FrequencyPlanUnrealizableException.
        /// </summary>
        private void Do_It()
        {
            if (!Design.Is_Ready_To_Calculate_Plan())
                throw new DesignNotReadyToCalculateFrequencyPlanException();

            // Quotients are computed only when there are inputs; they are the Fpfd candidates
            // Solve_Fpfd_Px_M walks through later.
            if (Inputs.Count > 0)
            {
                Fpfd_Quotients = FreqUtils.Common_Quotients(
                    Inputs,
                    Fpfd_Min,
                    Fpfd_Max
                );
                Debug_Quotients(
                    Fpfd_Quotients, 0, false, _A.YKK.ZZ(6144),
                    Units.CZ((double)RationalFraction.GA(Fpfd_Min), 3),
                    Units.CZ((double)RationalFraction.GA(Fpfd_Max), 3)
                );
                // A WZ of zero ends the solve with an exception carrying the included input names,
                // joined by _A.QGL.LZ.
                if (Fpfd_Quotients.WZ == 0)
                    throw new FrequencyPlanUnrealizableException(_A.YKK.ZZ(
                        6241
                    ), new object[1] { _A.QGL.LZ(Inputs.Select(input => input.Name), _A.YKK.ZZ(6421)) });
            }

            /* The VCO has to be fast enough to reach the highest output
             * frequency through the smallest N and R dividers, but never
             * faster than its own maximum.
             */
            var max_output_freq_RF = Outputs.Max(output => output.Frequency);
            // This overwrites the Fvco_Min property itself. The candidate checks below and the
            // range check in Do_Validate therefore use the tightened bound, not the constructor
            // value.
            Fvco_Min = RationalFraction.HA(Fvco_Min, RationalFraction.CA(
                RationalFraction.MZ(
                    RationalFraction.MZ(N_Limits.Min, RationalFraction.OA(R_Limits.Min)),
                    max_output_freq_RF
                ),
                Fvco_Max
            ));

            // The planner returns the output groupings to try. search also carries
            // Manually_Assigned_Dividers, which are copied into every candidate plan below.
            SiMock1FreqPlannerForOutputDividers planner = new SiMock1FreqPlannerForOutputDividers(Design, this, Outputs);
            var search = planner.Find_Divider_Combinations();
            var combos = search.Combinations;
            planner.Debug_Combinations(combos);

            List<PossibleSolution> solutions = new List<PossibleSolution>();
            /* Try all combinations of requirements for the R divider */
            /* For each combination, try all combinations of power of
             * 2 divider requirements for multiple like-frequency outputs
             */
            foreach (var linear_combination in combos)
            {
                // Each group jj takes a turn as the lead: its Fid sets the candidate N values and
                // so the Fvco, and every other group must fit that Fvco.
                for (int jj = 0; jj < linear_combination.Count; jj++)
                {
                    var efd_combination = linear_combination[jj];

                    // a0 is HZ of Fvco_Min and the lead group's Fid. f0 rounds its double value up
                    // to a whole number, the base each N_Offsets entry is applied to through UZ.
                    var a0 = RationalFraction.HZ(Fvco_Min, efd_combination.Fid);
                    double f0 = Math.Ceiling((double)RationalFraction.GA(a0));
                    var a1 = new List<RationalFraction>();
                    foreach (var offset in N_Offsets) {
                        var rf0 = RationalFraction.UZ(RationalFraction.OA(f0), offset);
                        // When WA holds for the candidate against N_Limits.Min, the candidate is
                        // rebuilt from N_Limits.Min and 1 with the same offset. A low base
                        // therefore still yields one candidate per offset.
                        if (RationalFraction.WA(rf0, N_Limits.Min)) rf0 = RationalFraction.PZ(RationalFraction.UZ(N_Limits.Min, RationalFraction.OA(1)), offset);
                        a1.Add(rf0);
                    }
                    // When IZ holds for a0, a0 itself is added, and HZ of Fvco_Max and Fid is
                    // added too when FA holds. With 19 offsets, a1 then holds 19, 20 or 21
                    // candidates.
                    if (a0.IZ()) {
                        a1.Add(a0);
                        if (RationalFraction.FA(Fvco_Max, Fvco_Min)) {
                            a0 = RationalFraction.HZ(Fvco_Max, efd_combination.Fid);
                            a1.Add(a0);
                        }
                    }

                    foreach (var potential_integer_n_value in a1)
                    {
                        var g0 = RationalFraction.MZ(potential_integer_n_value, efd_combination.Fid);
                        // A candidate survives only if g0, its MZ with Fid, passes AA against
                        // Fvco_Min and ZA against Fvco_Max, and the candidate itself fits
                        // N_Limits.
                        if (!RationalFraction.AA(g0, Fvco_Min)) continue;
                        if (!RationalFraction.ZA(g0, Fvco_Max)) continue;
                        if (!N_Limits.Can_Store(potential_integer_n_value)) continue;

                        PossibleSolution new_solution = new PossibleSolution();
                        // Each surviving candidate gets a fresh plan, stored in Solution as well
                        // as in new_solution.Plan. Solve_Fpfd_Px_M and Calc_And_Assign_P work on
                        // Solution, not on a parameter.
                        new_solution.Plan = Solution = new SiMock1FreqPlan(Design);
                        /* Assign manually assigned R dividers */
                        foreach (var manual_divider in search.Manually_Assigned_Dividers)
                            Solution.N[manual_divider.Index].Index = manual_divider.Index;
                        // Fvco must be set before Solve_Fpfd_Px_M runs, since it reads
                        // Solution.Fvco.
                        Solution.Fvco = g0;

                        /* A group whose outputs all share one frequency gets its
                         * own N and R dividers; any other group uses the candidate
                         * N divider directly.
                         */
                        if (efd_combination.Clocks.Num_Unique_Frequencies() == 1)
                        {
                            // The lead group passes n_index 0; its divider's Fid becomes HZ of g0
                            // and the returned N. The bare catch drops the candidate on any
                            // exception from Calc_N_And_R.
                            try
                            {
                                var n_and_r = Calc_N_And_R(
                                    g0, efd_combination.Clocks.First(), 0
                                );
                                new_solution.Add_N(new PossibleNDivider(
                                    false,
                                    n_and_r.N,
                                    RationalFraction.HZ(g0, n_and_r.N),
                                    efd_combination.Index,
                                    efd_combination.Clocks
                                ));
                            }
                            catch { continue; }
                        }
                        else
                            new_solution.Add_N(new PossibleNDivider(
                                true,
                                potential_integer_n_value,
                                efd_combination.Fid,
                                efd_combination.Index,
                                efd_combination.Clocks
                            ));

                        /* Every other group of the combination needs an N divider
                         * at this VCO frequency as well.
                         */
                        bool any_n_value_out_fo_range = false;
                        // Every other group is fitted to the same g0. The first group that cannot
                        // get an N sets the flag and breaks, so later groups are not tried.
                        for (int ii = 0; ii < linear_combination.Count; ii++) {
                            if (ii == jj) continue;

                            var efd_combination_two = linear_combination[ii];
                            if (efd_combination_two.Clocks.Num_Unique_Frequencies().Equals(1)) {
                                try {
                                    var n_and_r = Calc_N_And_R(
                                        g0, efd_combination_two.Clocks.First(), ii
                                    );
                                    new_solution.Add_N(new PossibleNDivider(
                                        false,
                                        n_and_r.N,
                                        RationalFraction.HZ(g0, n_and_r.N),
                                        efd_combination_two.Index,
                                        efd_combination_two.Clocks
                                    ));
                                    // This continue skips the path below, which applies only to
                                    // groups whose Num_Unique_Frequencies is not 1.
                                    continue;
                                }
                                catch { any_n_value_out_fo_range = true; break; }
                            }
                            // x1 is HZ of g0 and the group's own Fid, which the divider keeps. The
                            // candidate fails if x1 does not fit N_Limits.
                            var x1 = RationalFraction.HZ(g0, efd_combination_two.Fid);
                            if (N_Limits.Can_Store(x1)) {
                                new_solution.Add_N(new PossibleNDivider(
                                    false, x1, efd_combination_two.Fid,
                                    efd_combination_two.Index, efd_combination_two.Clocks
                                ));
                            } else
                                { any_n_value_out_fo_range = true; break; }
                        }
                        /* If it's not possible to create an N divider of the
                         * correct value in the current power of two category,
                         * then there is no way to realize frequency plan at 
                         * this particular VCO frequency, and this one is
                         * thrown out.
                         */
                        if (any_n_value_out_fo_range) continue;

                        /* Fpfd and M.  Check them for validity 
                         */
                        try {
                            // Finish must follow Solve_Fpfd_Px_M, because its tone estimate and
                            // integer counts read the final P and N values. An exception from
                            // either only logs its message and drops this candidate.
                            Solve_Fpfd_Px_M();
                            new_solution.Finish();
                            solutions.Add(new_solution);
                        }
                        catch (Exception ee) 
                        {
                            OnDebugMessage(_A.YKK.ZZ(
                                6424
                            ), ee.Message);
                        }
                    }
                }
            }

            // With no candidate left the solve fails here, so sorted_solutions below always has at
            // least one entry.
            if (solutions.Count == 0)
                throw new FrequencyPlanUnrealizableException(_A.YKK.ZZ(
                    6503
                ));

            /* Sort the possibilities so that the first solution has the least 
             * amount of time outside the PLL.
             */
            List<PossibleSolution> sorted_solutions = solutions.OrderByDescending(
                possible => possible.Num_Integer_N_Outputs
            ).ThenBy(
                possible => possible.Tones.Max_Output_Tone_Score
            ).ThenByDescending(
                possible => possible.Num_Integer_P
            ).ThenBy(
                possible => possible.Plan.Fvco
            ).ThenBy(
                possible => possible.N_Tiebreak
            ).ToList();

            // Debug_Solutions numbers the sorted list from 1, so each logged Number is a rank and
            // the chosen plan is number 1.
            Debug_Solutions(sorted_solutions, _A.YKK.ZZ(
                6562
            ));

            // The sort keys, in order, are: most outputs on integer N dividers, lowest
            // Max_Output_Tone_Score, most integer P values, lowest Fvco, then N_Tiebreak with 0
            // before 1. For example, two plans equal on the first three keys are ordered by Fvco,
            // lower first.
            var best_solution = sorted_solutions[0];

            OnDebugMessage(_A.YKK.ZZ(
                6667
            ));
            Debug_Solution(best_solution);
            // The last candidate left in Solution is replaced by the chosen plan, which Do_Solve's
            // finally then finishes.
            Solution = best_solution.Plan;
        }

        /// <summary>
        /// Picks Fpfd and M for the current Solution in two passes over at most the first 1000
        /// entries of Fpfd_Quotients.Enumerate(0), stopping at the first match in each pass. The
        /// first pass needs M0 to pass YZ, fit M_Limits and pass AA of fpfd0 against 3e7. An
        /// exception here means the candidate is rejected.
        /// </summary>
        protected void Solve_Fpfd_Px_M()
        {
            /* Prefer an integer M with an Fpfd of at least 30 MHz.
             */
            foreach (var fpfd0 in Fpfd_Quotients.Enumerate(0).Take(1000)) {
                var M0 = RationalFraction.HZ(Solution.Fvco, fpfd0);
                if (!M0.YZ()) continue;

                if (M_Limits.Can_Store(M0) && RationalFraction.AA(fpfd0, 3e7))
                    { Assign_Fpfd_And_M(fpfd0, M0); break; }
            }

            /* No luck choosing an integer M. Try fractions */
            if (RationalFraction.KA(Solution.M, (RationalFraction)null)) {
                // Runs only when KA still holds for Solution.M after the first pass, so a
                // first-pass match is never replaced. Quotient order decides here too: the
                // earliest fpfd0 whose M0 fits M_Limits wins.
                foreach (var fpfd0 in Fpfd_Quotients.Enumerate(0).Take(1000)) {
                    var M0 = RationalFraction.HZ(Solution.Fvco, fpfd0);
                    if (!M_Limits.Can_Store(M0)) continue;

                    { Assign_Fpfd_And_M(fpfd0, M0); break; }
                }
            }

            /* The second try failed, too.  */
            if (RationalFraction.KA(Solution.M, (RationalFraction)null))
                throw new FrequencyPlanUnrealizableException(_A.YKK.ZZ(
                    6736
                ));
        }

        /* Assign M value and calc P */
        private void Assign_Fpfd_And_M(RationalFraction fpfd, RationalFraction m)
        {
            // Fpfd and M are stored first, and every input's P is then derived from this same
            // fpfd.
            Solution.Fpfd = fpfd;
            Solution.M = m;
            OnDebugMessage(_A.YKK.ZZ(6970), 
               fpfd.ToFreqString(), m.ToDividerString()
            );
            Calc_And_Assign_P(fpfd);
        }

        /* Calculate P values for input */
        protected void Calc_And_Assign_P(RationalFraction fpfd)
        {
            // Sets P for every entry of Inputs, keyed by the input config object, with no limit
            // check here; P_Limits is applied later by Do_Validate.
            foreach (SiMock1ClockInputConfig dd in Inputs)
            {
                var aa = RationalFraction.HZ(dd.Frequency, fpfd);
                Solution.P[dd] = aa;
                OnDebugMessage(_A.YKK.ZZ(
                    7011
                ), dd.Suffix, aa);
            }
        }

        /// <summary>
        /// Sums Estimate_Tone_Nx_Outside_PLL over every clock on the divider, each with the
        /// divider's Value and Fid and a tiebreak distance of 0. A divider with no clocks scores 0,
        /// and Calc_N_And_R treats lower scores as better.
        /// </summary>
        private double Calc_Output_Tone_Score(
            int? n_index, RationalFraction fvco, PossibleNDivider N_Divider
        ) {
            double tiebreak_distance = 0;
            double output_tone_score = 0;
            foreach (var clock in N_Divider.Clocks) {
                output_tone_score += SiMock1FreqPlan.Estimate_Tone_Nx_Outside_PLL(
                    fvco, N_Divider.Value, N_Divider.Fid, tiebreak_distance, clock.Frequency
                );
            }

            return output_tone_score;
        }

        private void Debug_Solutions(IEnumerable<PossibleSolution> solutions, string title)
        {
            OnDebugMessage(_A.YKK.ZZ(
                7036
            ), title);
            int num = 0;
            foreach (PossibleSolution se in solutions)
            {
                // Number is overwritten on every call, counting from 1 in the order given.
                se.Number = ++num;
                Debug_Solution(se);
            }
        }

        /// <summary>
        /// Logs one plan: its Fvco, Fpfd, M, a count over P, the summed Fid of used N dividers, the
        /// tone scores and integer counts, then one line per used N divider.
        /// </summary>
        private void Debug_Solution(PossibleSolution solution)
        {
            var n_dividers = solution.Plan.N.Where(n_divider => n_divider.Is_Used);

            OnDebugMessage(_A.YKK.ZZ(7053
            ), solution.Number);
            OnDebugMessage(_A.YKK.ZZ(7078
            ), solution.Plan.Fvco.ToFreqString());
            OnDebugMessage(_A.YKK.ZZ(
                7099
            ), solution.Plan.Fpfd.ToFreqString());
            OnDebugMessage(_A.YKK.ZZ(
                7120
            ), solution.Plan.M.ToDividerString());
            OnDebugMessage(_A.YKK.ZZ(
                7135
            ), solution.Plan.P.Count(p => RationalFraction.LA(p, (RationalFraction)null) && p.IZ()));
            OnDebugMessage(_A.YKK.ZZ(
                7160
            ), Units.CZ(n_dividers.Sum(n_divider => (double)RationalFraction.GA(n_divider.Fid))));

            OnDebugMessage(_A.YKK.ZZ(7189
            ), solution.Tones.M_Score, solution.Tones.Max_Output_Tone_Score, solution.Num_Integer_N, solution.Num_Integer_N_Outputs);
            foreach (var nDivider in n_dividers)
            {
                // Tones is assigned only by PossibleSolution.Finish, so this needs a finished
                // solution; the scores are looked up by each divider's Index.
                double max_output_tone_score = solution.Tones.N_Dividers[nDivider.Index].Outputs.Max(
                    output => output.Tone_Score_N_Only
                );
                OnDebugMessage(_A.YKK.ZZ(
                    7361
                ), Design.Meta.CZ(nDivider.Index), nDivider.Value.ToDividerString(), 
                    max_output_tone_score, nDivider.Fid.ToFreqString(),
                    _A.QGL.LZ(nDivider.Outputs.Select(output => output.User_Name), _A.YKK.ZZ(6421)));
            }
        }

        /// <summary>
        /// Result of Calc_N_And_R. When an N passing YZ returns early, OID_Tone_Score keeps its
        /// default of 0.0.
        /// </summary>
        protected class NAndR
        {
            public RationalFraction N;
            public RationalFraction R;
            public double OID_Tone_Score;
        }

        /// <summary>
        /// Calculate N and R values for a given output frequency
        /// </summary>
        protected SiMock1FreqPlanSolver.NAndR Calc_N_And_R(
            RationalFraction fvco, IClockConfig clock, int? n_index
        ) {
            // Tries R values from Possible_R_Dividers in rising order. The first R whose storable
            // N passes YZ is returned at once; otherwise the lowest tone score wins.
            SiMock1FreqPlanSolver.NAndR output_value = null;
            int ii = 0;

            foreach (var NRSC in Possible_R_Dividers(fvco, clock.Frequency)) {
                // Caps the walk at 100000 R values, logging and then returning the best pair found
                // so far, if any.
                if (++ii > 100000) {
                    OnDebugMessage(_A.YKK.ZZ(
                        7482
                    ));
                    break;
                }
                // NDSC is HZ of fvco and MZ of NRSC and the clock frequency. It is computed before
                // the R_Limits check but used only when both limits pass.
                var NDSC = RationalFraction.HZ(fvco, RationalFraction.MZ(RationalFraction.OA(NRSC), clock.Frequency));

                if (!R_Limits.Can_Store(RationalFraction.OA(NRSC))) continue;

                if (N_Limits.Can_Store(NDSC)) {
                    if (NDSC.YZ())
                        return new SiMock1FreqPlanSolver.NAndR {
                            N = NDSC, R = new RationalFraction((long)NRSC)
                        };

                    // A one-clock PossibleNDivider with no N_Index is built only so this N can be
                    // scored.
                    var x2 = new PossibleNDivider(
                        false, NDSC, RationalFraction.HZ(fvco, NDSC), null,
                        new IClockConfig[1] { clock }
                    );
                    /* This N divider can be used. Calc OID and keep it 
                     * if better than what we already have 
                     */
                    var oid = Calc_Output_Tone_Score(n_index, fvco, x2);
                    // The strict comparison keeps the earlier R among equal scores, and a score of
                    // exactly 0 ends the search.
                    if (output_value == null || oid < output_value.OID_Tone_Score) {
                        output_value = new SiMock1FreqPlanSolver.NAndR {
                            N = NDSC, R = new RationalFraction((long)NRSC), OID_Tone_Score = oid
                        };
                        /* A score of zero cannot be improved on.
                         */
                        if (oid.Equals(0))
                            break;
                    }
                }
            }
            // If no R yields a storable N, this exception is raised; Do_It catches it and drops
            // the candidate.
            if (output_value == null)
                throw new FrequencyPlanUnrealizableException(_A.YKK.ZZ(
                    7620
                ), clock.ToStringWithLabel(), (clock as SiMock1ClockOutputConfig).User_Name);

            return output_value;
        }

        /// <summary>
        /// Collects every problem into errors through WA instead of throwing, so one call reports
        /// all failures. It reads Solution and the solver's Inputs, Outputs, Fvco bounds and limit
        /// fields.
        /// </summary>
        protected override void Do_Validate(_A.MultiLineText errors)
        {
            // M is checked by comparing HZ of Fvco and Fpfd with Solution.M through LA.
            RationalFraction quotient = RationalFraction.HZ(Solution.Fvco, Solution.Fpfd);
            if (RationalFraction.LA(quotient, Solution.M))
                errors.WA(_A.YKK.ZZ(
                    7798
                ),
                    quotient.ToDividerString(), Solution.M.ToDividerString()
                );

            // An input whose P passes the KA test against null is reported. Otherwise MZ of (HZ of
            // Fvco and M) and P is compared with the input frequency, and a mismatch is reported.
            foreach (SiMock1ClockInputConfig each_input in Inputs)
            {
                var px_value = Solution.P[each_input];
                if (RationalFraction.KA(px_value, (RationalFraction)null)) errors.WA(_A.YKK.ZZ(
                    7909
                ),
                    each_input.Name
                );
                else
                {
                    var avys = RationalFraction.MZ(RationalFraction.HZ(Solution.Fvco, Solution.M), px_value);
                    if (RationalFraction.LA(avys, each_input.Frequency))
                        errors.WA(_A.YKK.ZZ(
                    7988
                ), each_input.Name, each_input.Frequency.ToFreqString(), avys.ToFreqString());
                }
            }

            // This uses the Fvco_Min that Do_It raised, not the constructor value.
            if (RationalFraction.WA(Solution.Fvco, Fvco_Min) || RationalFraction.FA(Solution.Fvco, Fvco_Max))
                errors.WA(_A.YKK.ZZ(
                    8103
                ), Solution.Fvco.ToFreqString());

            /* N dividers used must be within the N divider limits.
             */
            foreach (var dd in Solution.N)
            {
                // Unused N dividers are skipped; a non-empty Error string is reported with the
                // divider index and value.
                if (!dd.Is_Used) continue;
                var error = N_Limits.Error(dd.Value);
                if (error != "")
                    errors.WA(_A.YKK.ZZ(
                        8196
                    ), dd.Index, dd.Value, error);
            }

            foreach (SiMock1ClockInputConfig each_input in Inputs)
            {
                var px = Solution.P[each_input];
                if (RationalFraction.LA(px, (RationalFraction)null))
                {
                    // Disabled inputs skip the P_Limits check; the output loop below treats
                    // R_Limits the same way.
                    if (!each_input.Is_Enabled) continue;
                    var error = P_Limits.Error(px);
                    if (error != "")
                        errors.WA(_A.YKK.ZZ(
                            8245
                        ), each_input.Suffix, px, error);
                }
            }

            foreach (SiMock1ClockOutputConfig each_output in Outputs)
            {
                var rr = Solution.R[each_output];
                if (RationalFraction.LA(rr, (RationalFraction)null))
                {
                    if (!each_output.Is_Enabled) continue;
                    var error = R_Limits.Error(rr);
                    if (error != "")
                        errors.WA(_A.YKK.ZZ(
                            8294
                        ), each_output.Suffix, rr, error);
                }
            }

            if (RationalFraction.LA(Solution.M, (RationalFraction)null))
            {
                var error = M_Limits.Error(Solution.M);
                if (error != "")
                    errors.WA(_A.YKK.ZZ(
                        8343
                    ), Solution.M, error);
            }

            // Each output needs an N divider from Solution.Find and an R value. If either is
            // missing it is reported, and the frequency check is skipped for that output.
            foreach (var clock in Outputs)
            {
                var assigned_n_divider = Solution.Find(clock);
                if (assigned_n_divider == null)
                {
                    errors.WA(_A.YKK.ZZ(
                        8400
                    ), clock.User_Name);
                    continue;
                }
                var rr = Solution.R[clock];
                if (RationalFraction.KA(rr, (RationalFraction)null))
                {
                    errors.WA(_A.YKK.ZZ(
                        8481
                    ), clock.User_Name);
                    continue;
                }

                // Rebuilds the output frequency from Fvco, the assigned N value and R by applying
                // HZ twice, and reports any mismatch with the requested frequency.
                var aa = RationalFraction.HZ(RationalFraction.HZ(Solution.Fvco, assigned_n_divider.Value), rr);
                if (RationalFraction.LA(aa, clock.Frequency))
                    errors.WA(_A.YKK.ZZ(
                        7988
                    ), clock.User_Name, clock.Frequency.ToFreqString(), aa.ToFreqString());
            }
        }

        /// <summary>
        /// Generator for R divider values: 1 if the N divider range allows it,
        /// then every even value up to the largest R divider the N divider
        /// range allows.
        /// </summary>
        private IEnumerable<uint> Possible_R_Dividers(RationalFraction fvco, RationalFraction fout)
        {
            // f0 and f1 combine fvco and fout with N_Limits.Max and N_Limits.Min. Through GA, QZ
            // of f0 and SZ of f1 give the lowest and highest R to try.
            RationalFraction f0 = RationalFraction.HZ(fvco, RationalFraction.MZ(N_Limits.Max, fout));
            RationalFraction f1 = RationalFraction.HZ(fvco, RationalFraction.MZ(N_Limits.Min, fout));
            uint floor_nrsc = RationalFraction.GA(f0.QZ());
            uint ceiling_nrsc = RationalFraction.GA(f1.SZ());
            // Worked examples: floor 0 and ceiling 5 yield 1, 2, 4; floor 3 and ceiling 8 yield 4,
            // 6, 8; floor 1 and ceiling 1 yield only 1; floor 6 and ceiling 3 yield nothing. 1 is
            // the only odd value ever yielded.
            uint nrsc = floor_nrsc == 0 ? 1 : floor_nrsc;
            if (nrsc == 1) {
                yield return 1;
                nrsc++;
            }
            else { if (nrsc % 2 == 1) { nrsc += 1; } }
            for (; nrsc <= ceiling_nrsc; nrsc += 2)
                yield return nrsc;
        }

        /// <summary>
        /// Returns false at the first input whose P would not fit P_Limits at this fpfd, and true
        /// for an empty sequence. Each element must be a SiMock1ClockInputConfig, or the cast
        /// throws InvalidCastException.
        /// </summary>
        protected bool Is_All_Px_Valid(IEnumerable<IClockConfig> inputs, RationalFraction fpfd)
        {
            foreach (var each_input in inputs)
            {
                SiMock1ClockInputConfig input = (SiMock1ClockInputConfig)each_input;
                if (!Is_Px_Valid(input, fpfd))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Check to see that a P divider will store in this implementation.
        /// </summary>
        protected bool Is_Px_Valid(IClockConfig input, RationalFraction fpfd)
        {
            /* check that Px will store in P divider
             */
            var px = RationalFraction.HZ(input.Frequency, fpfd);
            // The P candidate is HZ of the input frequency and fpfd, and Can_Store alone decides.
            if (!P_Limits.Can_Store(px))
                return false;
            return true;
        }

        /// <summary>
        /// Lets other code in the assembly run Do_Validate on the current Solution.
        /// </summary>
        internal void Validate_Solution(_A.MultiLineText errors)
        {
            Do_Validate(errors);
        }

        /// <summary>
        /// One or more potential-but-not-yet-confirmed solutions for the
        /// frequency plan.
        /// </summary>
        protected class PossibleSolution
        {
            /// <summary>
            /// Set only by Debug_Solutions, so it stays 0 until a list of solutions is logged.
            /// </summary>
            public int Number 
            { get { return number; } set { number = value; } }
            int number;

            public SiMock1FreqPlan Plan 
            { get  { return plan; } set { plan = value; } }
            SiMock1FreqPlan plan;

            public SiMock1FreqPlan.OutputToneResults Tones { get; private set; }

            public int Num_Integer_P { get; private set; }

            public int Num_Integer_N { get; private set; }

            public int Num_Integer_N_Outputs { get; private set; }

            /// <summary>
            /// Looks only at the first used, non-manual N divider in Plan.N order. It returns 0
            /// when that value passes YZ, else 1, and 1 when there is none, so the ascending sort
            /// puts 0 first.
            /// </summary>
            public int N_Tiebreak
            {
                get
                {
                    var actual_n_dividers = Plan.N.Where(
                        n_divider => n_divider != null && n_divider.Is_Used && !n_divider.Is_Manually_Assigned
                    );
                    if (actual_n_dividers.Any())
                    {
                        var fvco_mod_n = actual_n_dividers.First().Value;
                        return fvco_mod_n.YZ() ? 0 : 1;
                    }
                    else return 1;
                }
            }

            public PossibleSolution()
            {
                possible_n_dividers = new List<PossibleNDivider>();
            }

            /// <summary>
            /// Filled by Add_N and set to null by Finish, so calling Add_N after Finish throws
            /// NullReferenceException; Finish must be the last call.
            /// </summary>
            List<PossibleNDivider> possible_n_dividers;

            public void Add_N(PossibleNDivider possible_n)
            {
                possible_n_dividers.Add(possible_n);
            }

            /* Make a list of all the N dividers of the frequency plan 
             * and the outputs connected to them. Then inject all the
             * relevant row divider requirements, too.
             */
            public void Finish() {
                // Each plan divider is reset, then takes the possible divider whose N_Index equals
                // its Index, or else the first one with no N_Index. The match is removed, so each
                // possible divider fills at most one plan divider, and unindexed ones are placed
                // in Plan.N order.
                foreach (var n_divider_with_no_outputs in Plan.N)
                {
                    n_divider_with_no_outputs.Outputs.Clear();
                    var manually_assigned_divider = possible_n_dividers.Find(possible => possible.N_Index == n_divider_with_no_outputs.Index);
                    if (manually_assigned_divider == null)
                        manually_assigned_divider = possible_n_dividers.Find(possible => !possible.N_Index.HasValue);

                    if (manually_assigned_divider != null)
                    {
                        // True exactly when the match was found by index, since the fallback
                        // search only takes entries without an N_Index.
                        n_divider_with_no_outputs.Is_Manually_Assigned = manually_assigned_divider.N_Index.HasValue;
                        n_divider_with_no_outputs.Value = manually_assigned_divider.Value;
                        _A.UFL.WZ(manually_assigned_divider.Clocks, clock => n_divider_with_no_outputs.Outputs.Add((SiMock1ClockOutputConfig)clock));
                        n_divider_with_no_outputs.Fid = manually_assigned_divider.Fid;
                        // Each attached output's R is HZ of the divider's Fid and the output
                        // frequency, stored by output index.
                        foreach (var output in n_divider_with_no_outputs.Outputs)
                            Plan.R[output.Index] = RationalFraction.HZ(n_divider_with_no_outputs.Fid, output.Frequency);

                        possible_n_dividers.Remove(manually_assigned_divider);
                    }
                }

                /* Count the integer N dividers and the outputs they drive.
                 */
                foreach (var n_divider in Plan.N)
                {
                    // A divider counts as integer when LA holds for its Value against null and it
                    // passes YZ. Its output count feeds Num_Integer_N_Outputs, the first sort key
                    // in Do_It.
                    if (RationalFraction.LA(n_divider.Value, (RationalFraction)null))
                        if (n_divider.Value.YZ()) {
                            Num_Integer_N++;
                            Num_Integer_N_Outputs += n_divider.Outputs.Count;
                        }
                }
                // Once cleared, the list can no longer take dividers, which enforces the one-time
                // use described above.
                possible_n_dividers = null;

                // Tones is estimated only after every N, Fid and R value is in place.
                // Num_Integer_P then reads the P values set by Solve_Fpfd_Px_M.
                Tones = Plan.Estimate_Output_Tones();

                Num_Integer_P = Plan.P.Count(p => RationalFraction.LA(p, (RationalFraction)null) && p.YZ());
            }
        }

        /// <summary>
        /// A potential N divider with its value, the frequency at the output
        /// of the N divider and the clocks connected to it.
        /// </summary>
        public class PossibleNDivider
        {
            /// <summary>
            /// Filled by Do_It and Calc_N_And_R. An N_Index with a value ties the divider to the
            /// plan divider of that Index in Finish; a null one lets Finish place it on the first
            /// plan divider, in Plan.N order, that finds no index match.
            /// </summary>
            public bool Is_Prime_N;
            public RationalFraction Value, Fid;
            public IList<IClockConfig> Clocks;
            public int? N_Index;

            public PossibleNDivider(
                bool is_prime_n, RationalFraction value, RationalFraction fid, 
                int? n_index, IList<IClockConfig> clocks
            ) {
                Is_Prime_N = is_prime_n;
                Value = value;
                Fid = fid;
                N_Index = n_index;
                Clocks = clocks;
            }
        }
    }
}
