/*
 * Builds an Si5332FreqPlan for an Si5332Design. Do_Solve first clones the design and gives each
 * FSel-enabled output an extra "F" twin output. On the clone it ranks the divider combinations
 * from Si5332FreqPlannerForOutputDividers, reconciles each divider with its F twin in Assign_Plan,
 * and stores the N, O and R values. Solve_Fpfd_Px_M then searches Fpfd_Quotients for an Fpfd and
 * M, which also sets P. Back on the original solver, the F dividers are folded into Backup_Value
 * and the twin outputs are dropped. Do_Validate checks a finished plan against the limits held
 * here and fills in the output frequencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using DividerSolution = Com.ValmeRix.Timing.Device.FrequencyPlan.FreqPlannerForOutputDividers<Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design, Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan.Si5332FreqPlanSolver, Com.ValmeRix.Timing.Device.Si5332.Data.Si5332ClockOutputConfig>.DividerSolution;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    #region ========== Si5332FreqPlanSolver


    [Serializable]
    public class Si5332FreqPlanSolver : FreqPlanSolver<Si5332Design, Si5332EstimatedPowerSet, Si5332FreqPlan, Si5332EasyDUT>, 
                                        IFreqPlanSolverWithDebug
    {

        #region ===== Solver Parameters


        /// <summary>
        /// Returned by Get_Version to the base solver.
        /// </summary>
        public static int Version = 12;

        // The names the dividers are kept under: N and O as planned, NF and OF for the ones the
        // user assigned (the solver files each by these names).
        public const string N_Divider_Name = "N";
        public const string Read_N_Divider_Name = "NF";
        public const string O_Divider_Name = "O";
        public const string Read_O_Divider_Name = "OF";

        /// <summary>
        /// Set only on the inner solver that Do_Solve creates. Do_Solve uses it to stop the clone
        /// from cloning again, so the clone runs the real solve.
        /// </summary>
        public bool                                     Cloned_Solver;
        /// <summary>
        /// Left unset unless Do_Solve finds at least one input. Solve_Fpfd_Px_M enumerates it, so
        /// that method depends on the input check having run first.
        /// </summary>
        private ClockCommonQuotients                    Fpfd_Quotients;

        /// <summary>
        /// Both lists are fresh copies made with ToList, so the F twin outputs added during a clone
        /// solve do not touch Config's own collections.
        /// </summary>
        public List<Si5332ClockInputConfig>             Inputs  { get; protected set; }
        public List<Si5332ClockOutputConfig>            Outputs { get; protected set; }
        public RationalFraction Fvco_Min { get; internal set; }
        public RationalFraction                         Fvco_Max { get; internal set; }
        public RationalFraction                         Fpfd_Min { get; internal set; }
        public RationalFraction                         Fpfd_Max { get; internal set; }


        #endregion
        #region ===== Solver Limits


        /// <summary>
        /// These limit objects are public fields. Solve, Assign_Plan, Can_Store_Divider,
        /// Do_Validate and Calc_Output_Freq_Ranges all read them, so changing a bound here changes
        /// both the search and the checks.
        /// </summary>
        public IntegerDividerLimits P_Limits = new IntegerDividerLimits(1, 31);
        public Si5332FractionalDividerLimits N_Limits = new Si5332FractionalDividerLimits(RationalFraction.OA(10), RationalFraction.OA(255));
        public IntegerDividerLimits O_Limits = new IntegerDividerLimits(8, 255);
        public IntegerRDividerLimits    R_Limits                = new IntegerRDividerLimits(1, 63, 1);
        public Si5332FractionalDividerLimits M_Limits = new Si5332FractionalDividerLimits(RationalFraction.OA(10), RationalFraction.OA(255));
        public Si5332FreqPlannerConfig  Planner_Config          { get { return Design.Planner_Config; } }


        #endregion
        #region ===== Design


        /// <summary>
        /// Fixes the Fpfd window at 10 to 50 MHz. The Fvco window is 2.375 to 2.625 GHz, with the
        /// top raised to 2.675 GHz for device revision D and later. Override_Properties runs last,
        /// so anything it sets is not overwritten by these defaults.
        /// </summary>
        public Si5332FreqPlanSolver(Si5332Design design) : base(design)
        {
            Inputs                  = Config.Inputs.Find_Included_In_Freq_Plan().ToList();
            Outputs                 = Config.Outputs.Find_Included_In_Freq_Plan().ToList();
            Fpfd_Min                = new RationalFraction(10e6);
            Fpfd_Max                = new RationalFraction(50e6);
            Fvco_Min                = new RationalFraction(2.375e9);
            Fvco_Max                = design.Device_Revision >= Si5332DeviceRevision.D ? new RationalFraction(2.675e9) : new RationalFraction(2.625e9);
            Override_Properties();
        }
        public Si5332Config Config
        {
            get
            {
                return Design.Config;
            }
        }
        /// <summary>
        /// Factory that only forwards to the constructor.
        /// </summary>
        public static Si5332FreqPlanSolver Create_Solver(Si5332Design design)
        {
            var rv                      = new Si5332FreqPlanSolver(design);
            return rv;
        }


        #endregion
        #region ===== Ranges


        /// <summary>
        /// Returns the merged list of output frequency ranges. For each of 8, 9 and 10 there is one
        /// range: Fvco_Min is combined through HZ with that value and then with R_Limits.Max, and
        /// Fvco_Max with that value and then with R_Limits.Min. One more range uses N_Limits.Max
        /// and N_Limits.Min in place of the fixed integers.
        /// TimingUtils.Round_And_Merge_Frequency_Ranges then rounds the ranges and merges those
        /// that overlap.
        /// </summary>
        public FrequencyRangeList Calc_Output_Freq_Ranges(Si5332Design design)
        {
            var rv                  = new FrequencyRangeList();

            foreach (var r_int in new[] { 8, 9, 10 })
            {
                var r_min               = RationalFraction.HZ(RationalFraction.HZ(Fvco_Min, RationalFraction.OA(r_int)), RationalFraction.OA(R_Limits.Max));
                var r_max               = RationalFraction.HZ(RationalFraction.HZ(Fvco_Max, RationalFraction.OA(r_int)), RationalFraction.OA(R_Limits.Min));

                rv.Add(new HertzRangeDouble(RationalFraction.GA(r_min), RationalFraction.GA(r_max)));
            }

            var r_min2              = RationalFraction.HZ(RationalFraction.HZ(Fvco_Min, N_Limits.Max), RationalFraction.OA(R_Limits.Max));
            var r_max2              = RationalFraction.HZ(RationalFraction.HZ(Fvco_Max, N_Limits.Min), RationalFraction.OA(R_Limits.Min));
            rv.Add(new HertzRangeDouble(RationalFraction.GA(r_min2), RationalFraction.GA(r_max2)));

            return TimingUtils.Round_And_Merge_Frequency_Ranges(rv);
        }


        #endregion


        #region ========== Debug
        #endregion
        #region ========== Solve


        protected override int Get_Version()
        {
            return Version;
        }
        protected override void Do_Solve()
        {
            // A plan is created before anything can fail. The finally block and the early returns
            // below can then rely on Solution being non-null.
            Solution                = new Si5332FreqPlan(Design);

            try
            {
                // The outer call only manages the clone. It adds F twin outputs to the clone,
                // solves there, strips the twins out, and adopts the clone's Solution, Outputs and
                // Inputs. Design itself is never solved with the twins in place.
                if (!Cloned_Solver)
                {
                    var clone       = new Si5332FreqPlanSolver(Design.Clone()) { Cloned_Solver = true };

                    Update_Output_And_Input_Buffer_Types_Before_Clone(clone);
                    clone.Do_Solve();
                    Remove_Output_And_Input_Buffer_Types_After_Clone(clone);

                    Solution        = clone.Solution;
                    Outputs         = clone.Outputs;
                    Inputs          = clone.Inputs;

                    return;
                }

                #region ===== Check Reasonableness


                // If no output is fed from the PLL, the solve stops here and Solution stays the
                // empty plan created above.
                if (!Design.Is_Ready_To_Calculate_Plan())                        { throw new DesignNotReadyToCalculateFrequencyPlanException(); }
                if (Outputs.All(o => o.Input_Source != Si5332InputSource.PLL))   { return; }
                if (Inputs.Count > 0)
                {
                    // The candidate Fpfd values come only from Design.Meta.PLL_Input_Source and
                    // the Fpfd window. When their WZ is zero no input ratio fits, and the solve
                    // fails listing the input names.
                    Fpfd_Quotients      = FreqUtils.Common_Quotients(new IClockConfig[] { Design.Meta.PLL_Input_Source }, Fpfd_Min, Fpfd_Max);

                    Debug_Quotients(Fpfd_Quotients, 0, false, "Input clock to fPFD ratios for input {0:0.###-} MHz - {1:0.###} MHz", Units.CZ(RationalFraction.GA(Fpfd_Min), 3), Units.CZ(RationalFraction.GA(Fpfd_Max), 3));
                    if (Fpfd_Quotients.WZ == 0)                                  { throw new FrequencyPlanUnrealizableException("PLL input clock does not match available divider settings: Available[{0}]", QGL.LZ(Inputs.Select(rcc => rcc.Name), ", ")); }
                }


                #endregion


                var worker          = new Si5332FreqPlannerForOutputDividers(Design, this, Outputs);
                var combos_res      = worker.Find_Divider_Combinations();
                var combos          = combos_res.Combinations;


                worker.Debug_Combinations(combos);


                // best_quality_partial_fs starts at 0 and the comparison below is strict. A
                // combination is kept only if it scores above 0 and above every earlier one, so on
                // a tie the earlier combination wins.
                DividerSolution            best_solution       = null;
                var best_quality_partial_fs = 0;


                foreach (var combination in combos)
                {
                    var solution    = worker.Calculate_Fvco_And_Dividers(combination);
                    if (solution.Exception == null)
                    {
                        int quality = 0;
                        // Scoring of the used dividers: one passing YZ adds 5 per output minus 1,
                        // and one passing IZ adds 4 per output minus 2. For example, a YZ divider
                        // with 3 outputs adds 14, and an IZ divider with 2 outputs adds 6.
                        solution.Dividers.Where(d => d.Is_Used && d.Value.YZ()).ToList().ForEach(r => quality += (r.Outputs.Count * 5) - 1);
                        solution.Dividers.Where(d => d.Is_Used && d.Value.IZ()).ToList().ForEach(r => quality += (r.Outputs.Count * 4) - 2);

                        if (quality > best_quality_partial_fs)
                        {
                            best_solution = solution;
                            best_quality_partial_fs = quality;
                        }
                    }
                }


                if (best_solution == null)                                                             { throw new FrequencyPlanUnrealizableException("Solver did not find any valid dividers"); }
                else
                {
                    // Assign_Plan rewrites divider and R values on best_solution in place, so it
                    // has to run before those values are copied into Solution.
                    Assign_Plan(best_solution);

                    Solution.Fvco = best_solution.Fvco;

                    Solution.R = best_solution.R;
                    foreach (var divider in best_solution.Dividers)
                    {
                        // The twin dividers go into the same lists as their base dividers, after
                        // them. An NF divider goes two slots past its index in N, and an OF
                        // divider five slots past its index in O. Any other name throws.
                        switch (divider.Base_Name)
                        {
                            case "N":
                                Solution.N[divider.Index] = (NDivider) divider;
                                break;
                            case "NF":
                                Solution.N[divider.Index + 2] = (NDivider) divider;
                                break;
                            case "O":
                                Solution.O[divider.Index] = (ODivider) divider;
                                break;
                            case "OF":
                                Solution.O[divider.Index + 5] = (ODivider) divider;
                                break;
                            default:
                                throw new Exception("Undefined divider name");
                        }
                    }

                    // Every used N value is replaced by N_Limits.Fit_Bits of itself. A value that
                    // changes under the LA test is logged with both forms.
                    for (var i = 0; i < Solution.N.Count; i++)
                    {
                        if (Solution.N[i].Is_Used)
                        {
                            var nr = Solution.N[i].Value;
                            Solution.N[i].Value = N_Limits.Fit_Bits(Solution.N[i].Value);
                            if (RationalFraction.LA(nr, Solution.N[i].Value))
                            {
                                EPK.BZ("Optimization current n-divider {0} {1} to {2} {3}", new object[] { nr, nr.IF(10, false), Solution.N[i].Value, Solution.N[i].Value.IF(10, false) });
                            }
                        }
                    }

                    if (best_solution.Exception != null)
                    {
                        throw best_solution.Exception;
                    }
                }


                // Runs only after Solution.Fvco is set, because each M candidate is derived from
                // it.
                Solve_Fpfd_Px_M();
            }
            finally
            {
                // Finish runs on N and O even when the solve throws, so a partial plan is still
                // closed off.
                if (Solution != null)
                {
                    if (Solution.N != null) { Solution.N.Finish(); }
                    if (Solution.O != null) { Solution.O.Finish(); }
                }
            }
        }


        /// <summary>
        /// For each FSel-enabled output that has a divider, adds a twin output. The twin gets the
        /// name plus "F", an index offset by the number of outputs in this solver's Design.Config,
        /// a bank offset by 6, the FSel clock's frequency, and a divider named with the prefix plus
        /// "F" at the same index. Fsel_Plan marks the twin so that later steps can tell it apart.
        /// </summary>
        private void Update_Output_And_Input_Buffer_Types_Before_Clone(Si5332FreqPlanSolver solver)
        {
            solver.Outputs.Where(o => o.Is_FSel_Enabled && o.Divider.HasValue).ToList().ForEach(o =>
                                                                      {
                                                                          var lol_free = new Si5332ClockOutputConfig(o.Design,
                                                                              o.Index + Design.Config.Outputs.Count,
                                                                              o.Name + "F") { Mode = o.Mode };

                                                                          lol_free.Frequency = o.FSel_Clock.Frequency;
                                                                          lol_free.Divider =
                                                                              new DividerName(o.Divider.Value.Prefix + "F",
                                                                                  o.Divider.Value.Index);
                                                                          lol_free.Bank = o.Bank + 6;
                                                                          lol_free.Fsel_Plan = true;


                                                                          solver.Outputs.Add(lol_free);
                                                                      });
        }
        private void Remove_Output_And_Input_Buffer_Types_After_Clone(Si5332FreqPlanSolver solver)
        {
            // Each F divider is removed from N and O. When it was used, its value first becomes
            // the Backup_Value of the base divider with the same index; otherwise that
            // Backup_Value is left as it was. The ToList copy lets the loop remove from the list
            // it is reading.
            solver.Solution.N.Where(d => d.Base_Name.EndsWith("F"))
                .ToList().ForEach(d =>
                                  {
                                      var original_divider = solver.Solution.N.FirstOrDefault(o => o.Base_Name == "N" && o.Index == d.Index);
                                      original_divider.Backup_Value = d.Is_Used ? d.Value : original_divider.Backup_Value;
                                      solver.Solution.N.Remove(d);
                                  });
            solver.Solution.O.Where(d => d.Base_Name.EndsWith("F"))
                .ToList().ForEach(d =>
                                  {
                                      var original_divider = solver.Solution.O.FirstOrDefault(o => o.Base_Name == "O" && o.Index == d.Index);
                                      original_divider.Backup_Value = d.Is_Used ? d.Value : original_divider.Backup_Value;
                                      solver.Solution.O.Remove(d);
                                  });

            // Drops the twin outputs so that the adopted Outputs list matches the design's own
            // outputs again.
            solver.Outputs = solver.Outputs.Where(o => o.Fsel_Plan != true).ToList();
        }
        /// <summary>
        /// Makes each FSel-enabled divider agree with its F twin. A divider is skipped when it is
        /// unused, when it carries twin outputs itself, or when its first output is not
        /// FSel-enabled. Every other divider is paired with the F divider at the same index, and
        /// each output is matched to the twin output named with an added "F". A missing twin output
        /// throws.
        /// </summary>
        private void Assign_Plan(DividerSolution solution)
        {
            foreach (var divider in solution.Dividers)
            {
                if (!divider.Is_Used)                                           { continue; }
                if (divider.Outputs.Any(o => o.Fsel_Plan == true))              { continue; }
                if (!divider.Outputs.First().Is_FSel_Enabled)                   { continue; }

                var pairs               = new List<FselDividerPair>();
                foreach (var output in divider.Outputs)
                {
                    if (output.Fsel_Plan == true)                               { continue; }

                    var r               = solution.R[output];
                    var backup_divider  = solution.Dividers.FirstOrDefault(d => d.Base_Name == divider.Base_Name + "F" && d.Index == divider.Index);
                    var backup_output   = backup_divider.Outputs.FirstOrDefault(o => o.Name == output.Name + "F");
                    if (backup_output == null)                                  { throw new FrequencyPlanUnrealizableException("Divider {0} has no matching backup output", divider.Name); }

                    var r_backup        = solution.R[backup_output];
                    pairs.Add(new FselDividerPair
                              {
                                  ID            = (Si5332FreqPlanDivider) divider,
                                  ID_Backup     = (Si5332FreqPlanDivider) backup_divider,
                                  R             = r,
                                  R_Backup      = r_backup,
                                  R_LCM         = KOL.LCM(r, r_backup),
                                  Output        = output,
                                  Output_Backup = backup_output
                              });
                }

                // With one pair the pair's own R_LCM is used. Otherwise KOL.LCM is taken over all
                // pairs' R_LCM values. If the result fails the FA test against R_Limits.Max, the
                // divider is rejected.
                RationalFraction r_lcm  = pairs.Count == 1 ? pairs.First().R_LCM : (dynamic) KOL.LCM(pairs.Select(p => p.R_LCM).ToList());
                if (RationalFraction.FA(r_lcm, (double) R_Limits.Max))         { throw new FrequencyPlanUnrealizableException("Divider {0} common output divider multiple is outside of range", divider.Name); }

                // value and backup_value start null. The KA test on them seeds both from the first
                // pair, and every later pair must pass the LA checks against those seeds or the
                // plan is unrealizable.
                RationalFraction value          = null;
                RationalFraction backup_value   = null;
                foreach (var pair in pairs)
                {
                    var lcm             = pair.R_LCM;
                    var pair_value      = RationalFraction.HZ(RationalFraction.MZ(lcm, pair.ID.Value), pair.R);
                    var pair_backup     = RationalFraction.HZ(RationalFraction.MZ(lcm, pair.ID_Backup.Value), pair.R_Backup);

                    if (RationalFraction.KA(value, null) && RationalFraction.KA(backup_value, null))
                    {
                        value           = pair_value;
                        backup_value    = pair_backup;
                    }
                    else if (RationalFraction.LA(pair_value, value) || RationalFraction.LA(pair_backup, backup_value))
                    {
                        throw new FrequencyPlanUnrealizableException("Output {0} on divider {1} cannot be matched with its backup divider", pair.Output.Name, pair.ID.Name);
                    }

                    // All pairs share the same divider and the same backup divider. Because
                    // pair.ID.Value is written below, later pairs compute pair_value and their new
                    // R from the value already rewritten.
                    pair.R              = RationalFraction.HZ(RationalFraction.MZ(pair.R, value), pair.ID.Value);
                    pair.R_Backup       = RationalFraction.HZ(RationalFraction.MZ(pair.R_Backup, backup_value), pair.ID_Backup.Value);
                    if (RationalFraction.LA(pair.R, pair.R_Backup))             { throw new FrequencyPlanUnrealizableException("Output {0} on divider {1} cannot be matched with its backup divider", pair.Output.Name, pair.ID.Name); }

                    // The new R values and divider values are stored before the range check, so a
                    // failure leaves best_solution partly rewritten.
                    solution.R[pair.Output]         = pair.R;
                    solution.R[pair.Output_Backup]  = pair.R_Backup;
                    pair.ID.Value                   = value;
                    pair.ID_Backup.Value            = backup_value;

                    if (!Can_Store_Divider(pair.ID, value) || !Can_Store_Divider(pair.ID_Backup, backup_value))
                    {
                        throw new FrequencyPlanUnrealizableException("Divider {0} value is outside of range", pair.ID.Name);
                    }
                }
            }
        }
        /// <summary>
        /// Picks N_Limits for N and NF dividers and O_Limits for O and OF dividers. Any other name
        /// throws ArgumentException.
        /// </summary>
        private bool Can_Store_Divider(Si5332FreqPlanDivider divider, RationalFraction value)
        {
            if (divider.Base_Name == "N" || divider.Base_Name == "NF")          { return N_Limits.Can_Store(value); }
            if (divider.Base_Name == "O" || divider.Base_Name == "OF")          { return O_Limits.Can_Store(value); }
            throw new ArgumentException("Undefined divider name", "divider");
        }
        /// <summary>
        /// Tries up to 1000 Fpfd candidates in three passes, each stopping at the first hit. Pass
        /// one needs an M that passes YZ and Can_Store. Pass two needs only Can_Store. Pass three
        /// needs only a range check and stores Fit_Bits of M, keeping the exact M as M_Desired. If
        /// all three passes find nothing, the solve fails.
        /// </summary>
        protected void Solve_Fpfd_Px_M()
        {
            foreach (var fpfd in Fpfd_Quotients.Enumerate(0).Take(1000))
            {
                var m               = RationalFraction.HZ(Solution.Fvco, fpfd);
                if (m.YZ() && M_Limits.Can_Store(m))
                {
                    Assign_Fpfd_And_M(fpfd, m, m);
                    break;
                }
            }

            if (RationalFraction.KA(Solution.M, null))
            {
                foreach (var fpfd in Fpfd_Quotients.Enumerate(0).Take(1000))
                {
                    var m           = RationalFraction.HZ(Solution.Fvco, fpfd);
                    if (M_Limits.Can_Store(m))
                    {
                        Assign_Fpfd_And_M(fpfd, m, m);
                        break;
                    }
                }
            }

            if (RationalFraction.KA(Solution.M, null))
            {
                foreach (var fpfd in Fpfd_Quotients.Enumerate(0).Take(1000))
                {
                    var m           = RationalFraction.HZ(Solution.Fvco, fpfd);
                    if (M_Limits.Can_Store(m, DividerLimitCheckMode.RangeOnly))
                    {
                        Assign_Fpfd_And_M(fpfd, M_Limits.Fit_Bits(m), m);
                        break;
                    }
                }
            }

            if (RationalFraction.KA(Solution.M, null))                         { throw new FrequencyPlanUnrealizableException("Solver did not find a valid M divider"); }
        }
        /// <summary>
        /// M_Desired keeps the value before fitting, and Do_Validate compares against it. P is
        /// recomputed for every Fpfd assigned.
        /// </summary>
        private void Assign_Fpfd_And_M(RationalFraction fpfd, RationalFraction m, RationalFraction m_desired)
        {
            Solution.Fpfd           = fpfd;
            Solution.M              = m;
            Solution.M_Desired      = m_desired;
            OnDebugMessage("Fpfd {0} M {1}", fpfd.ToFreqString(), m.ToDividerString());
            Calc_And_Assign_P(fpfd);
        }
        protected void Calc_And_Assign_P(RationalFraction fpfd)
        {
            // P[0] comes from the PLL input's frequency and the chosen Fpfd. With no PLL input
            // source, P[0] is set to OA(0).
            var input               = Design.Meta.PLL_Input_Source;
            if (input != null)
            {
                var p               = RationalFraction.HZ(input.Frequency, fpfd);
                Solution.P[0]       = p;
                OnDebugMessage("P{0} divider {1}", input.Suffix, p);
                return;
            }

            Solution.P[0]           = RationalFraction.OA(0);
        }


        #region ===== ValidateData


        /// <summary>
        /// Numbers the given solutions from 1 in order and logs each one.
        /// </summary>
        private void Output_Debug_Frequency_Plan(IEnumerable<PossibleSolution> valid_solutions, string prefix)
        {
            OnDebugMessage("ValidateData {0} frequency plans", prefix);
            var c                   = 0;
            foreach (var sol in valid_solutions)
            {
                sol.Number          = ++c;
                Output_Debug_Frequency_Plan(sol);
            }
        }
        /// <summary>
        /// Logs one PossibleSolution. The P line logs a count of P entries passing IZ, not a P
        /// value, and the last line sums the Fid of the used N dividers.
        /// </summary>
        private void Output_Debug_Frequency_Plan(PossibleSolution ID)
        {
            var integer             =  ID.Plan.N.Where(d => d.Is_Used);
            OnDebugMessage("ValidateData solution number {0}",                      ID.Number);
            OnDebugMessage("    Fvco                                          {0} ", ID.Plan.Fvco.ToFreqString());
            OnDebugMessage("    Fpfd                                          {0} ", ID.Plan.Fpfd.ToFreqString());
            OnDebugMessage("    M                                             {0} ", ID.Plan.M.ToDividerString());
            OnDebugMessage("    P                                             {0} ", ID.Plan.P.Count(rf => RationalFraction.LA(rf, null) && rf.IZ()));
            OnDebugMessage("    Combined Stages {0:0.##}",                                     Units.CZ(integer.Sum(d => RationalFraction.GA(d.Fid))));
        }


        #endregion


        #region ===== ValidateData


        /// <summary>
        /// Appends messages to errors rather than throwing. Returns early when no output in Mode
        /// other than 0 is fed from the PLL. Solution.Output_Frequencies is filled as a side
        /// effect, one entry per output that has both a divider and an R, on every call.
        /// </summary>
        protected override void Do_Validate(MultiLineText errors)
        {
            var outs = Config.Outputs.Where((Si5332ClockOutputConfig rcc) => rcc.Mode != 0);
            if (outs.All(rcc => rcc.Input_Source != Si5332InputSource.PLL)) { return; }

            // This ratio is compared with M_Desired, the unfitted M, while the message shows the
            // stored M.
            var fvco_ratio          = RationalFraction.HZ(Solution.Fvco, Solution.Fpfd);

            if (RationalFraction.LA(fvco_ratio, Solution.M_Desired))
                errors.WA("Output Error - Fvco Ratio[{0}] is larger than M[{1}]",          fvco_ratio.ToDividerString(), Solution.M.ToDividerString());
            if (RationalFraction.WA(Solution.Fvco,  Fvco_Min) || RationalFraction.FA(Solution.Fvco, Fvco_Max))
                errors.WA("Output Error - Fvco {0} is outside of desired range",                       Solution.Fvco.ToFreqString());

            foreach (var n in Solution.N)
            {
                if (n.Is_Used)
                {
                    var n_error = N_Limits.Error(n.Value);
                    if (n_error != "")
                        errors.WA("Output Error - N-divider {0} value {1} is outside of range - {2}",   n.Index,  n.Value,  n_error);

                    if (!N_Limits.Fid_Within_Limits(n.Fid)) errors.WA("Output Error - N-divider {0} combined divider stages fractional space is outside of range", n.Index);

                    // A Backup_Value is checked only when it is set and differs under LA from the
                    // main value. For N, the backup's Fid is rebuilt from Fvco because the
                    // divider's own Fid describes the main value.
                    if (RationalFraction.LA(n.Backup_Value, null))
                    {
                        if (RationalFraction.LA(n.Backup_Value, n.Value))
                        {
                            n_error = N_Limits.Error(n.Backup_Value);
                            if (n_error != "")
                                errors.WA("Output Error - N-divider {0} value {1} is outside of range - {2}", n.Index, n.Value, n_error);

                            var backup_fid = RationalFraction.HZ(Solution.Fvco, n.Backup_Value);
                            if(!N_Limits. Fid_Within_Limits(backup_fid)) errors.WA("Output Error - N-divider {0} combined divider stages fractional space is outside of range", n.Index);
                        }
                    }
                }
            }

            foreach (var o in Solution.O)
            {
                if (o.Is_Used)
                {
                    var o_error = O_Limits.Error(o.Value);
                    if (o_error != "")
                        errors.WA("Output Error - N-divider {0} value {1} is outside of range - {2}", o.Index, o.Value, o_error);

                    if (RationalFraction.LA(o.Backup_Value, null))
                    {
                        if (RationalFraction.LA(o.Backup_Value, o.Value))
                        {
                            o_error = O_Limits.Error(o.Backup_Value);
                            if (o_error != "")
                                errors.WA("Output Error - N-divider {0} value {1} is outside of range - {2}", o.Index, o.Value, o_error);
                        }
                    }
                }
            }

            foreach (var i in Inputs)
            {
                // Only P[0] exists here, so every input is checked against the same value, and
                // errors are reported only for enabled inputs.
                var p = Solution.P[0];
                if (RationalFraction.LA(p, null))
                {
                    // need to make sure that p is correct for register calculation, but if it is disabled we don't need to error out for the solver
                    if(i.Is_Enabled)
                    {
                        var error = P_Limits.Error(p);
                        if (error != "")                errors.WA("Output Error - Input {0} divider value {1} is outside output divider range - {2}", i.Suffix,   p,   error);
                    }
                }
            }


            foreach (var output in Outputs)
            {
                var r                   = Solution.R[output];
                if (RationalFraction.LA(r, null)  &&         output.Is_Enabled)
                {
                    // need to make sure that r is correct for register calculation, but if it is disabled we don't need to error out for the solver
                    var error           = R_Limits.Error(r);
                    if (error != "")                errors.WA("Output Error - Output {0} divider value {1} is outside output divider range - {2}",      output.Suffix,  r,  error);
                }
            }

            if (RationalFraction.LA(Solution.M, null))
            {
                var error               = M_Limits.Error(Solution.M);
                if (error  != "")                   errors.WA("Output Error - M divider value {0} is outside of output divider range - {1}",           Solution.M,     error);
            }


            foreach (var output in Outputs)
            {
                // The output frequency is rebuilt from Fvco, the divider that owns the output in
                // N_O, and its R. It is checked against the output's Error with a threshold of
                // 0.02, and an output without a divider or without an R is reported instead.
                var div             = Solution.N_O.FirstOrDefault(o => o.Outputs.Contains(output));
                if (div == null)                errors.WA("Output Error - Output {0} does not have an output divider",                                              output.User_Name);
                else
                {
                    var r           = Solution.R[output];
                    if (RationalFraction.KA(r,  null)) errors.WA("Output Error - Output {0} does not have an r value",  output.User_Name);
                    else
                    {
                        var out_f       = RationalFraction.HZ(RationalFraction.HZ(Solution.Fvco, div.Value), r);
                        var o           = new FreqPlanOutputFrequency(output, out_f);
                        Solution.Output_Frequencies.Add(o);

                        if (o.Error > 0.02)                errors.WA("Output Error - Output {0} frequency {1} does not match desired frequency {2} within {3:0.#} PPM",          output.User_Name, output.Frequency.ToFreqString(), out_f.ToFreqString(), 2d);
                    }
                }
            }
        }
        /// <summary>
        /// Tells whether the input frequency, taken through HZ with fpfd, passes
        /// P_Limits.Can_Store.
        /// </summary>
        protected bool    Is_Px_Valid(IClockConfig input, RationalFraction fpfd)                                 { var px = RationalFraction.HZ(input.Frequency, fpfd);     if (!P_Limits.Can_Store(px)) return false;    return true; }


        #endregion
        #region ===== Expose For Testing
        

        /// <summary>
        /// Lets test code in the same assembly call the protected Do_Validate directly.
        /// </summary>
        internal void Do_Validate_Test_Hook(MultiLineText errors)
        {
            Do_Validate(errors);
        }


        #endregion


        #endregion

        #region ========== ValidateData - Nested Classes


        protected class OutputDividers
        {
            public RationalFraction         NO;
            public RationalFraction         R;
        }

        /// <summary>
        /// Holds one candidate plan for debug output, together with the counts that Finish gathers.
        /// </summary>
        protected class PossibleSolution
        {
            public int Number               { get; set; }
            public Si5332FreqPlan           Plan { get; set; }

            public int                      Num_Integer_P               { get; private set; }
            public int                      Num_Integer_Dividers        { get; private set; }
            public int                      Num_Integer_Outputs         { get; private set; }

            /// <summary>
            /// Num_Integer_Dividers and Num_Integer_Outputs are added to on each call, while
            /// Num_Integer_P is reassigned. Each N_O divider that has a value passing YZ adds one
            /// divider and its number of outputs.
            /// </summary>
            public void Finish()
            {
                foreach (var d in Plan.N_O)
                {
                    if (RationalFraction.LA(d.Value, null) && d.Value.YZ())
                    {
                        Num_Integer_Dividers                        += 1;
                        Num_Integer_Outputs                         += d.Outputs.Count();
                    }
                }

                Num_Integer_P           = Plan.P.Count(rf => RationalFraction.LA(rf, null) && rf.YZ());
            }
        }


        #endregion
        #region ========== Private Nested Classes


        /// <summary>
        /// Links one output and its F twin output on a divider and its F divider. R and R_Backup
        /// start as the solved values, and Assign_Plan rewrites them.
        /// </summary>
        private class FselDividerPair
        {
            public Si5332FreqPlanDivider    ID { get; set; }
            public Si5332FreqPlanDivider    ID_Backup { get; set; }
            public RationalFraction         R { get; set; }
            public RationalFraction         R_Backup { get; set; }
            public RationalFraction         R_LCM { get; set; }
            public Si5332ClockOutputConfig  Output { get; set; }
            public Si5332ClockOutputConfig  Output_Backup { get; set; }
        }


        #endregion
    }


    #endregion
}
