/*
 * Builds an Si5348 frequency plan in two solver passes that share one VCO frequency. First, a
 * working copy of the design with PLL B's outputs disabled goes to a 5347-style planner. That pass
 * fixes the VCO, inner M, P[0..2], the R dividers and the PLLs other than B. While it runs, 1 Hz
 * outputs are given a temporary frequency, and afterwards their R dividers are rebuilt, with a PPS
 * step search in BC mode. A fresh Si5348_B design, pinned to that VCO and inner M, then goes to a
 * 5345 planner to obtain PLL B, P[3] and PLL B's output dividers.
 */
using System;
using System.Linq;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using ValidationErrors = A.MultiLineText;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    /// <summary>
    /// Planner_47 is assigned during solving and reused by Do_Validate, so validation expects a
    /// solve to have run first.
    /// </summary>
    [Serializable]
    public class Si5348FreqPlanSolver : Si538xMultiPLLFreqPlanSolver
    {
        //
        private Si5347FreqPlanSolverBase Planner_47;
        //
        public Si5348FreqPlanSolver(Si538xDesign design) : base(design)
        {
            // Rejects any other architecture before the 5348-specific limits below are applied.
            if (design.Arch_ID != Si538xArchID.Si5348) throw new Exception(Class_Name + ".ctor: Cannot create a 5348 frequency planner for a design with architecture: " + design.Arch_ID.Name());
            // Fpfd_Max and Max_Num_MXAXB_Variations are later handed to the first-pass planner;
            // Override_Properties runs after these defaults are set.
            Fpfd_Max = new RationalFraction(2.048e6);
            Max_Num_MXAXB_Variations = 25;
            Override_Properties();
        }
        //
        protected override void Do_Solve_For_Variant(bool is_compostition_solver)
        {
            // A new Si5348FreqPlan is created for every solve; the cast further down depends on
            // this concrete type.
            Solution = new Si5348FreqPlan(Design);
            Solution.Tone_Score_Version = Tone_Score_Version;
            //
            Validate_Ready_To_Solve(is_compostition_solver);
            //
            var clk_in = Design.Config.Ref;
            // The exact reference frequency string is reused later to enable input 3 on the second
            // design, and as the fallback output frequency when there are no outputs.
            string clk_in_freq = clk_in.Frequency.ToExactString();
            Si538xFreqPlanSolver Planner_Sub;
            //
            bool has_one_hz_input = Design.Meta.Assigned_Inputs().Any(x => x.Frequency_Double == 1);
            // These outputs are left out of the first pass and are re-created and solved on the
            // second design.
            var outputs = Design.Meta.Assigned_Outputs(1);
            // A design that is already an FOTF working design is edited in place; otherwise a
            // clone is used so the changes below don't touch the caller's design.
            Si538xDesign Franken_Design = Design.Is_FOTF_Franken_Design ? Design : Design.Clone() as Si538xDesign;
            Franken_Design.Master_Design = Design;
            FreqUtils.Remove_Frequency_Expressions(Franken_Design.Config.Outputs);
            // PLL B is solved only in the second pass, so its outputs must not influence the first
            // one.
            foreach (var o in Franken_Design.Config.Outputs.Items.Where(x => x.PLL == Si538xPLLID.B))
            {
                o.Mode = ClockConfigMode.Disabled;
            }
            //
            var one_hz_fanout_output = Franken_Design.Meta.One_Hertz_Fanout_Output;
            var one_hz_output_configs = Franken_Design.Meta.One_Hertz_Enabled_Outputs.ToList();
            // Stays Standard when no 1 Hz output is enabled.
            Si538xFreqPlan.LowFreqOutputMode one_hz_output_mode = Si538xFreqPlan.LowFreqOutputMode.Standard;
            //
            if (one_hz_output_configs.Any())
            {
                //
                if (Design.Config.Si5388?.Mode == Si5388ModeID.BC)
                {
                    // In BC mode the 1 Hz outputs are planned at 100 Hz, and the fanout output is
                    // enabled on the PLL of the first 1 Hz output.
                    one_hz_output_mode = Si538xFreqPlan.LowFreqOutputMode.OneHertzNoCascadeOut;
                    one_hz_output_configs.ForEach(x => { x.Frequency_Double = 100; });
                    Franken_Design.Meta.Enable_Output(one_hz_fanout_output.Index, "NP", one_hz_output_configs.First().PLL_Config.Index);
                }
                else if (one_hz_fanout_output.Mode != ClockConfigMode.Disabled)
                {
                    // An already enabled fanout output drives the 1 Hz outputs in cascade, so they
                    // take its frequency.
                    one_hz_output_mode = Si538xFreqPlan.LowFreqOutputMode.OneHertzHasCascadeOut;
                    one_hz_output_configs.ForEach(x => { x.Frequency_Double = one_hz_fanout_output.Frequency_Double; });
                }
                else
                {
                    one_hz_output_mode = Si538xFreqPlan.LowFreqOutputMode.OneHertzNoCascadeOut;
                    one_hz_output_configs.ForEach(x => { x.Frequency_Double = 100; }); // To make sure we don't have trouble selecting divider Ns x Ms for PFD
                    Franken_Design.Meta.Enable_Output(one_hz_fanout_output.Index, "NP", one_hz_output_configs.First().PLL_Config.Index);
                }
            }
            Solution.One_Hertz_Output_Mode = one_hz_output_mode;
            Import_Overrides(Design, Franken_Design);
            //
            {
                Planner_Sub = Planner_47 = Si538xFreqPlanSolver.Create_47_Solver(Franken_Design);
                // With no VCO set given, candidate inner M fractions are generated and N divider
                // adjustment is forced.
                if (Planner_47.Fvco_Set == null)
                {
                    Planner_47.Fnms = Gen_Mi_Fracs(true);
                    Planner_47.Force_Adjust_Divider_N = true;
                }
                //
                Planner_47.Max_Num_MXAXB_Variations = Max_Num_MXAXB_Variations;
                Planner_47.Fpfd_Min = Fpfd_Min;
                Planner_47.Fpfd_Max = Fpfd_Max;
                Planner_47.Fdco_Min_1pps = Fdco_Min_1pps;
                Planner_47.Fdco_Max_1pps = Fdco_Max_1pps;
                Planner_47.Fdco_Min_With_HS = Fdco_Min_With_HS;
                Planner_47.Fdco_Min_With_IO_Delay = Fdco_Min_With_IO_Delay;
                Planner_47.Fdco_Min = Fdco_Min;
                // If Fvco is set too low, it's a problem
                if (outputs.Any())
                {
                    // The VCO must reach at least 20 times the highest output; e.g. a 156.25 MHz
                    // output gives 3.125 GHz. This only raises Fvco_Min and never lowers it.
                    var min_fvco = outputs.Max(x => x.Frequency) * 10 * 2;
                    if (min_fvco > Planner_47.Fvco_Min) Planner_47.Fvco_Min = min_fvco;
                }

                if (Design.Die_Revision_For_Write >= Si538xDieRevision.C0)
                {
                    // On revision C and later, PLL groups fed by input 3, input 4 or a 1 Hz input
                    // run their phase detector at exactly that input frequency. Each group takes
                    // the frequency of the first of these inputs that feeds it.
                    var inputs = Inputs.Where(x => x.Index == 3 || x.Index == 4 || x.Frequency == 1).ToArray();
                    // PLLs of a group that uses one of these inputs get min and max F_pfd set to the input frequency
                    if (inputs.Any())
                    {
                        foreach (var pll_group in new Si5347FreqPlanSolver2.PLLGroupList(Design))
                        {
                            // If a group uses none of these inputs, the fallback from
                            // inputs.First() is computed but not applied, because uses_input is
                            // false. Example: a group fed by a 10 MHz input 3 gets min and max
                            // F_pfd of exactly 10 MHz.
                            var input_freq = (inputs.FirstOrDefault(y => pll_group.Inputs.Any(x => ReferenceEquals(y, x))) ?? inputs.First()).Frequency;
                            foreach (var pll in pll_group.PLLs)
                            {
                                var uses_input = pll_group.Inputs.Any(x => inputs.Any(y => ReferenceEquals(y, x)));
                                Planner_47.Fpfd_Min_By_PLL[pll.Index] = (uses_input) ? input_freq : Fpfd_Min;
                                Planner_47.Fpfd_Max_By_PLL[pll.Index] = (uses_input) ? input_freq : Fpfd_Max;
                            }
                        }
                    }
                }
                else if (has_one_hz_input)
                {
                    // Specific PLL handling
                    foreach (var pll in Design.Config.PLLs)
                    {
                        // Before C0, only PLL index 3 has its minimum F_pfd lowered to 1 Hz;
                        // maximums are left unchanged.
                        Planner_47.Fpfd_Min_By_PLL[pll.Index] = pll.Index == 3 ? new RationalFraction(1) : Fpfd_Min;
                    }
                }

                Planner_47.Solve(true);

                //
                Solution.Fvco = Planner_47.Solution.Fvco;
                Solution.M_Inner = Planner_47.Solution.M_Inner;
                Solution.Pxo = Planner_47.Solution.Pxo;
                for (int i = 0; i <= 2; i++) Solution.P[i] = Planner_47.Solution.P[i];
                for (int i = 0; i < Solution.R.Count; i++) Solution.R[i] = Planner_47.Solution.R[i];
                //
                if (one_hz_output_mode != Si538xFreqPlan.LowFreqOutputMode.Standard)
                {
                    // Each 1 Hz output is cascaded from the fanout output, so its R equals the
                    // fanout frequency in Hz; e.g. a 100 Hz fanout gives R = 100, which yields 1
                    // Hz.
                    foreach (var x in Design.Meta.One_Hertz_Enabled_Outputs)
                        Solution.R[x] = new RationalFraction(one_hz_fanout_output.Frequency_Double);
                    //
                    if (Design.Config.Si5388?.Mode == Si5388ModeID.BC)
                    {
                        // Every 1 Hz output must share one divider, or the search below would have
                        // no single target.
                        var r = Solution.R[Design.Meta.One_Hertz_Enabled_Outputs.First().Index];
                        //
                        foreach (var x in Design.Meta.One_Hertz_Enabled_Outputs)
                            if (Solution.R[x] != r) throw new Exception("1 Hz divider not consistent!");
                        //
                        var Fclk_out = Design.Meta.Assigned_Outputs().FirstOrDefault(x => x.PTP_Function_ID == Si5388PTPFunctionID.Sysclock);
                        if (Fclk_out == null) throw new Exception("Couldn't find assigned non 1 Hz output");
                        //
                        double Fclk_out_Hz = Fclk_out.Frequency_Double;
                        var r_clk_out = Solution.R[Fclk_out.Index];
                        // The search for n starts at ceil(Fclk_out_Hz / ceil(R_Limits.Max /
                        // 1.25)).
                        var nms_min = (int)Math.Ceiling((double)R_Limits.Max / 1.25);
                        int nms_minhz = (int)Math.Ceiling((double)Fclk_out_Hz / nms_min);
                        //
                        var r_1Hz_Target = Solution.R[one_hz_fanout_output] * r;
                        //
                        var n = nms_minhz; PTP_SF ptp_sampling_freq_final = null;
                        // The loop accepts the first n that is itself even and makes both r_actual
                        // and r_1Hz even. Example: with r_clk_out = 4 and a target of 800, n = 2
                        // gives r_actual = 8 and r_1Hz = 100, so it is accepted. The loop ends
                        // only by that break or by the throw once r_actual exceeds R_Limits.Max.
                        for (; ; ++n)
                        {
                            var r_actual = r_clk_out * n;
                            var r_1Hz = r_1Hz_Target / r_actual;
                            //
                            if (r_actual > R_Limits.Max)
                                throw new Exception("Frequency of output " + Fclk_out.Frequency.ToFreqString() + " is too high");
                            //
                            if (r_1Hz % 2 == 0)
                            {
                                if (r_actual % 2 == 0)
                                {
                                    // D4 is n sysclock periods in nanoseconds, scaled by 2^16;
                                    // e.g. n = 2 at 125 MHz gives 2 × 65536 × 8 = 1,048,576.
                                    var ptp_sampling_freq = new PTP_SF { N = (ushort)n, D4 = (uint)((n * Math.Pow(2, 16) * 1000000000) / Fclk_out_Hz), R_1Hz = r_1Hz, R_Actual = r_actual };
                                    if (r_actual / r_clk_out % 2 == 0)
                                    {
                                        ptp_sampling_freq_final = ptp_sampling_freq; break;
                                    }
                                }
                            }
                        }
                        var sh = (Si5348FreqPlan)Solution;
                        sh.Si5388_PPS_Step = ptp_sampling_freq_final.N;
                        sh.Si5388_PPS_Step_Scaled = ptp_sampling_freq_final.D4;
                        //
                        foreach (var x in Design.Meta.One_Hertz_Enabled_Outputs)
                        {
                            // The fanout output gets R_Actual and each 1 Hz output gets R_1Hz, so
                            // their product equals the target division.
                            Solution.R[x] = ptp_sampling_freq_final.R_1Hz;
                        }
                        Solution.R[one_hz_fanout_output] = ptp_sampling_freq_final.R_Actual;
                    }
                }

                Solution.Fpfdi = Planner_47.Solution.Fpfdi;

                // For an FOTF working design, PLL index 1 is skipped and the method returns here,
                // before the second pass and before Plan_Calc_Successful.
                if (Design.Is_FOTF_Franken_Design)
                {
                    for (int i = 0; i < Planner_47.Solution.Fpfd.Count; i++) if (i != 1) Copy_Solution_PLL(Planner_47, i, i); // Copy all PLLs except PLL B
                    return;
                }
                //
                Copy_Solution_PLLs(Planner_47, 0, 2, 3);
            }
            //
            Franken_Design = new Si538xDesign(PartID.Si5348_B) { Master_Design = Design };
            Franken_Design.Die_Revision = Design.Die_Revision_For_Write;
            //
            Franken_Design.Config.Misc.Avoid_RevB_Px_Mx_Bug = Design.Config.Misc.Avoid_RevB_Px_Mx_Bug;
            Import_Overrides(Design, Franken_Design);
            // PLL B's own F_pfd limits become the generic F_pfd limits of the second design.
            Franken_Design.Planner_Config.Import_With_Mapping(Design.Planner_Config, Si538xFreqPlannerPropertyID.Fpfd_Min_PLLB, Si538xFreqPlannerPropertyID.Fpfd_Min);
            Franken_Design.Planner_Config.Import_With_Mapping(Design.Planner_Config, Si538xFreqPlannerPropertyID.Fpfd_Max_PLLB, Si538xFreqPlannerPropertyID.Fpfd_Max);
            //
            Franken_Design.Planner_Config.Set_Frac(Si538xFreqPlannerPropertyID.Fvco_Min, Solution.Fvco);
            Franken_Design.Planner_Config.Set_Frac(Si538xFreqPlannerPropertyID.Fvco_Max, Solution.Fvco);
            //
            Franken_Design.Config.PLLs[Si538xPLLID.A].Bandwidth = Design.Config.PLLs[1].Bandwidth;
            Franken_Design.Config.PLLs[Si538xPLLID.A].Fastlock_Bandwidth = Design.Config.PLLs[1].Fastlock_Bandwidth;
            Franken_Design.Meta.Enable_Input(3, Si538xInputBufferMode.Differential, clk_in_freq);
            //
            var pllb = Design.Config.PLLs.FirstOrDefault(x => x.Loop != 1 && x.Inputs[clk_in.Name].Assigned);
            if (pllb != null)
            {
                var fpfd = Planner_47.Solution.Fpfd[pllb.Index];
                Franken_Design.Planner_Config.Set_Frac(Si538xFreqPlannerPropertyID.Fpfd_Min, fpfd);
                Franken_Design.Planner_Config.Set_Frac(Si538xFreqPlannerPropertyID.Fpfd_Max, fpfd);
            }
            //
            if (outputs.Any())
            {
                // Outputs are matched by name and carry over their frequency and N divider.
                foreach (var o in outputs)
                {
                    var config = Franken_Design.Config.Outputs[o.Name];
                    config.Mode = ClockConfigMode.Enabled;
                    config.Frequency = o.Frequency;
                    config.N_Divider = o.N_Divider;
                }
            }
            else
            {
                // With no outputs, output 0 is enabled at the reference frequency so the second
                // solve has a target; N[1] is then set to 0 below.
                Franken_Design.Meta.Enable_Output(0, clk_in_freq);
            }
            var bc = new Si5345FreqPlanSolver(Franken_Design);
            // Fixing inner M keeps the second pass consistent with the shared VCO plan.
            bc.Fixed_Mi = Solution.M_Inner;
            bc.Solve(true);
            Solution.P[3] = bc.Solution.P[3];
            // The second solver's PLL 0 becomes PLL 1 of this solution.
            Copy_Solution_PLL(bc, 0, 1);
            //
            Design.Config.PLLs[1].Bandwidth_Actual = Franken_Design.Config.PLLs[Si538xPLLID.A].Bandwidth_Actual;
            Design.Config.PLLs[1].Fastlock_Bandwidth_Actual = Franken_Design.Config.PLLs[Si538xPLLID.A].Fastlock_Bandwidth_Actual;
            //
            if (outputs.Any())
            {
                Copy_45_DSPLLB_Solution_N_Dividers(bc.Solution);
                foreach (var o in outputs)
                {
                    // R dividers of PLL B's outputs come from the second pass, replacing
                    // first-pass values.
                    Solution.R[o] = bc.Solution.R[o];
                }
            }
            else
            {
                Solution.N[1].Value = 0;
            }
            //
            Solution.Plan_Calc_Successful();
        }
        //
        protected override void Do_Validate(ValidationErrors errors)
        {
            // Validation is delegated to the first-pass planner, so Planner_47 must already be set
            // by a solve.
            Validate_Exact_MAXAB(errors);
            Planner_47.Validate(errors);
        }
        //
        private class PTP_SF
        {
            /// <summary>
            /// N is the accepted step count n, and D4 is its scaled period in nanoseconds.
            /// </summary>
            public ushort N;
            public uint D4;
            /// <summary>
            /// These are the accepted 1 Hz divider and fanout divider pair.
            /// </summary>
            public RationalFraction R_1Hz;
            public RationalFraction R_Actual;
        }
    }
}
