/*
 * Computes an Si512x frequency plan: dividers M and N that turn the input clock into a VCO
 * frequency, plus output dividers that bring that VCO down to the clocks asked for on pads 2, 3
 * and 9. Do_Solve loads the device limits, then find_solution sets the output muxes. It searches
 * candidate VCO values per Fpfd band (Low, Mid, High) and stores one mini plan per band in
 * Solution.Plans. It keeps the one nearest its target VCO as the Optimal plan and derives its
 * output dividers. Solution, Design and the limit properties are state shared by the methods, so
 * limits and muxes must be set before any search. With frequency select on, a second plan FS1 is
 * built from each pad's second output clock and shares some dividers with FS0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using AntiDebugging;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using ReportBuilder = System.Text.StringBuilder;
using ApplicationList = A.MultiLineText;


namespace Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan
{
    /// <summary>
    /// Solver for all Si512x parts except the 51218 part, which Create_Solver hands to a subclass;
    /// the virtual hooks let that subclass change the limits and the output divider math.
    /// </summary>
    public class Si512xFreqPlanSolver : FreqPlanSolver<Si512xDesign, Si512xEstimatedPowerSet, Si512xFreqPlan, Si512xEasyDUT>
    {
        /// <summary>
        /// Public static and writable; Get_Version returns whatever value it holds at call time.
        /// </summary>
        public static int Version = 3;

        /// <summary>
        /// Number of evenly spaced VCO candidates generated per requested output frequency in
        /// test_Fvcos_for_best_mod.
        /// </summary>
        private const int NUM_ITERATIONS = 30;

        // The lead text of the solver's error messages: the code does not hold it (README).
        private const string DEFAULT_ERROR_MESSAGE_FROM_SOLVER = "";

        /// <summary>
        /// The Fpfd limits are set in init_constant_values but are not read by the search in this
        /// class; the band ranges below are what bound Fpfd there.
        /// </summary>
        private RationalFraction _Fpfd_Min;
        public RationalFraction Fpfd_Min
        {
            get { return _Fpfd_Min; }
            protected set { _Fpfd_Min = value; }
        }
        
        private RationalFraction _Fpfd_Max;
        public RationalFraction Fpfd_Max
        {
            get { return _Fpfd_Max; }
            protected set { _Fpfd_Max = value; }
        }

        /// <summary>
        /// Fvco_Min and Fvco_Max filter every VCO candidate in test_Fvcos_for_best_mod and are
        /// checked again in Do_Validate; their values depend on the SSON and SS flags.
        /// </summary>
        private RationalFraction _Fvco_Min;
        public RationalFraction Fvco_Min
        {
            get { return _Fvco_Min; }
            protected set { _Fvco_Min = value; }
        }

        private RationalFraction _Fvco_Max;
        public RationalFraction Fvco_Max
        {
            get { return _Fvco_Max; }
            protected set { _Fvco_Max = value; }
        }

        /// <summary>
        /// VCO range used whenever SS or SSON is enabled; also the default for Fvco_Min/Fvco_Max
        /// unless SSON is on with SS off.
        /// </summary>
        private RationalFraction _Fvco_SS_Min;
        public RationalFraction Fvco_SS_Min
        {
            get { return _Fvco_SS_Min; }
            protected set { _Fvco_SS_Min = value; }
        }

        private RationalFraction _Fvco_SS_Max;
        public RationalFraction Fvco_SS_Max
        {
            get { return _Fvco_SS_Max; }
            protected set { _Fvco_SS_Max = value; }
        }

        private RationalFraction _Fid_Min;
        public RationalFraction Fid_Min
        {
            get { return _Fid_Min; }
            protected set { _Fid_Min = value; }
        }

        private RationalFraction _Fid_Max;
        public RationalFraction Fid_Max
        {
            get { return _Fid_Max; }
            protected set { _Fid_Max = value; }
        }

        /// <summary>
        /// Largest output error accepted by make_freq_plan_error_string; any used output pad above
        /// it makes the plan unrealizable.
        /// </summary>
        private double _Max_Error;
        public double Max_Error
        {
            get { return _Max_Error; }
            protected set { _Max_Error = value; }
        }

        /// <summary>
        /// Fpfd bands in hertz: Low is 1 to 3.2 MHz, Mid 3.2 to 10 MHz, High 10 to 380 MHz.
        /// calc_the_rest_of_the_solution_optimized classifies with a half-open test, so 3.2 MHz
        /// exactly counts as Mid.
        /// </summary>
        private RationalFraction _Range_Min = new RationalFraction(1000000);
        private RationalFraction _Range_Max = new RationalFraction(3200000);
        private RationalFraction _Range_Min_Mid = new RationalFraction(3200000);
        private RationalFraction _Range_Max_Mid = new RationalFraction(10000000);
        private RationalFraction _Range_Min_High = new RationalFraction(10000000);
        private RationalFraction _Range_Max_High = new RationalFraction(380000000);
        /// <summary>
        /// Narrower bands used in the M/N search unless SSON is on with SS off: Low starts at 2.82
        /// MHz instead of 1 MHz and Mid ends at 3.76 MHz instead of 10 MHz.
        /// </summary>
        private RationalFraction _Range_Min_SS = new RationalFraction(2820000);
        private RationalFraction _Range_Max_Mid_SS = new RationalFraction(3760000);

        /// <summary>
        /// Divider limits start at zero and are only meaningful after init_constant_values has run.
        /// </summary>
        private int _M_Divider_Min = 0;
        public int M_Divider_Min
        {
            get { return _M_Divider_Min; }
            private set { _M_Divider_Min = value; }
        }
        private int _M_Divider_Max = 0;
        public int M_Divider_Max
        {
            get { return _M_Divider_Max; }
            private set { _M_Divider_Max = value; }
        }
        private int _N_Divider_Min = 0;
        public int N_Divider_Min
        {
            get { return _N_Divider_Min; }
            private set { _N_Divider_Min = value; }
        }
        private int _N_Divider_Max = 0;
        public int N_Divider_Max
        {
            get { return _N_Divider_Max; }
            private set { _N_Divider_Max = value; }
        }
        /// <summary>
        /// The Ref_Out, Sel_Out and IO divider limits clamp the results of Find_Best_Divider_Value
        /// and are checked again by check_for_errors_in_plan.
        /// </summary>
        private int _Ref_Out_Min = 0;
        public int Ref_Out_Min
        {
            get { return _Ref_Out_Min; }
            private set { _Ref_Out_Min = value; }
        }
        private int _Ref_Out_Max = 0;

        public int Ref_Out_Max
        {
            get { return _Ref_Out_Max; }
            private set { _Ref_Out_Max = value; }
        }

        private int _Sel_Out_Min = 0;

        public int Sel_Out_Min
        {
            get { return _Sel_Out_Min; }
            private set { _Sel_Out_Min = value; }
        }
        private int _Sel_Out_Max = 0;

        public int Sel_Out_Max
        {
            get { return _Sel_Out_Max; }
            private set { _Sel_Out_Max = value; }
        }
        private int _IO_Div_Min = 0;

        public int IO_Div_Min
        {
            get { return _IO_Div_Min; }
            private set { _IO_Div_Min = value; }
        }
        private int _IO_Div_Max = 0;

        public int IO_Div_Max
        {
            get { return _IO_Div_Max; }
            private set { _IO_Div_Max = value; }
        }

        /// <summary>
        /// Score of a plan whose used output pads all have zero error;
        /// calc_the_rest_of_the_solution subtracts the summed errors from it.
        /// </summary>
        private double _Highest_Score = 10000.0;

        public Si512xFreqPlanSolver(Si512xDesign design)
            : base(design)
        {
        }

        /// <summary>
        /// Factory that returns the 51218 subclass for that part id and this class for every other
        /// part id.
        /// </summary>
        public static Si512xFreqPlanSolver Create_Solver(Si512xDesign design)
        {
            if (design.Part_ID == PartID.Si512x_51218_XXXXX)
            {
                return new Si51218FreqPlanSolver(design);
            }

            return new Si512xFreqPlanSolver(design);
        }

        /// <summary>
        /// Reports every part id as supported.
        /// </summary>
        public static bool Is_Device_Supported(PartID part_id)
        {
            return true;
        }

        /// <summary>
        /// True only when the final score equals the highest score, i.e. the summed error of every
        /// used output pad in FS0 (and FS1 when frequency select is on) is exactly zero.
        /// </summary>
        public bool Is_Best_Plan
        {
            get
            {
                return _Highest_Score == Solution.Score;
            }
        }

        /// <summary>
        /// Order matters: a fresh Solution must exist before init_constant_values, because
        /// Ref_Out_Max reads Solution.Design.Part_ID.
        /// </summary>
        protected override void Do_Solve()
        {
            Solution = new Si512xFreqPlan(Design);

            init_constant_values();

            try
            {
                find_solution();
            }
            finally
            {
                // Runs even when find_solution throws, so Design.Plan always receives the
                // partially filled Solution of this run.
                Design.Plan = Solution;
            }
        }

        /// <summary>
        /// Virtual so a subclass can change the limits; base values give M 1..511, Sel_Out 2..32,
        /// IO 2..8, and Ref_Out 2..32 or 2..524032 for the 51218 part.
        /// </summary>
        protected virtual void init_constant_values()
        {
            Fpfd_Min = new RationalFraction(3000000);
            Fpfd_Max = new RationalFraction(166000000);

            Fvco_SS_Min = new RationalFraction(270000000);
            Fvco_SS_Max = new RationalFraction(340000000);

            // The wide VCO range 80..340 MHz applies only when SSON is enabled and SS is disabled;
            // every other flag combination uses the SS range 270..340 MHz.
            Fvco_Min = (Design.Meta.Is_SSON_Enabled() && !Design.Meta.Is_SS_Enabled()) ? new RationalFraction(80000000) : Fvco_SS_Min;
            Fvco_Max = (Design.Meta.Is_SSON_Enabled() && !Design.Meta.Is_SS_Enabled()) ? new RationalFraction(340000000) : Fvco_SS_Max;
            Max_Error = .01;

            M_Divider_Min = 1;
            M_Divider_Max = 511;

            // Same condition picks N limits: 20..4055 with SSON on and SS off, otherwise 78..110.
            N_Divider_Min = (Design.Meta.Is_SSON_Enabled() && !Design.Meta.Is_SS_Enabled()) ? 20 : 78;
            N_Divider_Max = (Design.Meta.Is_SSON_Enabled() && !Design.Meta.Is_SS_Enabled()) ? 4055 : 110;

            Ref_Out_Min = 2;
            Ref_Out_Max = Solution.Design.Part_ID == PartID.Si512x_51218_XXXXX ? 524032 : 32;

            Sel_Out_Min = 2;
            Sel_Out_Max = 32;

            IO_Div_Min = 2;
            IO_Div_Max = 8;
        }

        /// <summary>
        /// Main solve path: validate the design, set muxes, build per-band plans, pick the Optimal
        /// plan, compute dividers, fill pass-through outputs, reject plans whose error is too high,
        /// then score.
        /// </summary>
        private void find_solution()
        {
            if (!Design.Is_Ready_To_Calculate_Plan())
            {
                throw new DesignNotReadyToCalculateFrequencyPlanException();
            }

            var inputs = Design.Meta.Assigned_Inputs();
            Solution.Score = 0;

            // Only the first assigned input clock is used for the whole plan; First throws if no
            // input is assigned.
            Si512xClockInputConfig config = Design.Meta.Assigned_Inputs().First();
            Si512xIOPinList pin_list = Design.Meta.Assigned_Pins();

            var freq_select_enabled = Design.Meta.Is_Freq_Select_Enabled;

            // Only pads in Out_Clk mode need the PLL; pads in Ref_Clk mode are served straight
            // from the input clock later in calc_input_clock_outputs.
            var pads_with_outputs_from_pll = pin_list.Where(p => p.Pin_Mode == Si512xIOPinMode.Out_Clk).ToList();

            // Muxes must be set before any divider math, since Calculate_Target_Frequencies and
            // Calculate_Output_Frequencies branch on Mux_Pad_2, Mux_Pad_3 and Mux_Pad_9.
            if (freq_select_enabled)
            {
                Assign_Output_Muxes_In_Case_Of_Freq_Select_Mode_Enabled();
            }
            else
            {
                Define_Output_Muxes();
            }

            if (pads_with_outputs_from_pll.Any())
            {
                Solution.Contains_Outputs_From_PLL = true;

                // Fills Solution.Plans with at most one mini plan per Fpfd band;
                // min_match_pfd_max_score then chooses among them and stores the choice under the
                // Optimal key.
                calc_numerators_and_vco(config, pads_with_outputs_from_pll, freq_select_enabled);

                min_match_pfd_max_score(freq_select_enabled);
                Solution.Selected_Plan_Id = Si512xFreqPlan.OperationalPfd.Optimal;
                
                // Dividers are computed only for the Optimal plan selected on the previous lines,
                // so this call must come after Selected_Plan_Id is set.
                calc_divider_values(freq_select_enabled);
            }
            else
            {
                Solution.Contains_Outputs_From_PLL = false;

                // With no PLL outputs a minimal plan is stored that carries only the input
                // frequency in both freq-select states, so later steps can still read
                // Selected_Plan.FS0 and FS1.
                Si512xMiniFreqPlan mini_freq_plan = new Si512xMiniFreqPlan(Solution) { FS0 = new Si512xFreqSelectPlan(Solution), FS1 = new Si512xFreqSelectPlan(Solution) };
                mini_freq_plan.FS0.Fin = config.Frequency;
                mini_freq_plan.FS1.Fin = config.Frequency;
                Solution.Plans[Si512xFreqPlan.OperationalPfd.Optimal] = mini_freq_plan;
                Solution.Selected_Plan_Id = Si512xFreqPlan.OperationalPfd.Optimal;
            }

            // Runs after the plan is chosen because it writes pass-through outputs for Ref_Clk
            // pads into the selected plan's FS0 and FS1.
            calc_input_clock_outputs(config);
            
            string s     = make_freq_plan_error_string(Solution.Selected_Plan.FS0, "FS_0");

            if (Design.Meta.Is_Freq_Select_Enabled)
            {
                s += make_freq_plan_error_string(Solution.Selected_Plan.FS1, "FS_1");
            }

            // The failure test is whether the collected text holds a line break; messages from
            // both FS0 and FS1 are joined into one exception text.
            if (s.Contains(Environment.NewLine))
            {
                throw new FrequencyPlanUnrealizableException(s + DEFAULT_ERROR_MESSAGE_FROM_SOLVER);
            }

            // Reached only when no error text stopped the solve; the score therefore reflects a
            // plan already judged acceptable.
            calc_the_rest_of_the_solution();
        }

        #region Score Calculations
        /// <summary>
        /// Score = 10000 minus summed errors of the used pads in FS0, minus the same for FS1 when
        /// frequency select is on. Example: pad errors 0.002 and 0.001 give 9999.997.
        /// </summary>
        private void calc_the_rest_of_the_solution()
        {
            Solution.Score = _Highest_Score - total_match_pfd_calc_error(Solution.Selected_Plan.FS0);

            if (Design.Meta.Is_Freq_Select_Enabled)
            {
                Solution.Score -= total_match_pfd_calc_error(Solution.Selected_Plan.FS1);
            }
        }

        /// <summary>
        /// Adds Error of each of pads 2, 3 and 9 that exists in the plan and is marked Used; null
        /// or unused pads contribute nothing, so an empty plan sums to 0.
        /// </summary>
        private double total_match_pfd_calc_error(Si512xFreqSelectPlan plan)
        {
            double sum = 0.0;

            if (plan.Output_Pad_2 != null)
            {
                if (plan.Output_Pad_2.Used)
                {
                    sum += plan.Output_Pad_2.Error;
                }
            }

            if (plan.Output_Pad_3 != null)
            {
                if (plan.Output_Pad_3.Used)
                {
                    sum += plan.Output_Pad_3.Error;
                }
            }

            if (plan.Output_Pad_9 != null)
            {
                if (plan.Output_Pad_9.Used)
                {
                    sum += plan.Output_Pad_9.Error;
                }
            }

            return sum;
        }

        #endregion

        #region Calc Numerators, VCO, and Denominators
        /// <summary>
        /// Chooses the Optimal plan among the stored band plans, offered in the order High, Mid,
        /// Low. The jitter setting limits the bands allowed: Low jitter mode allows only High, Mid
        /// mode allows High and Mid, unless Use_Recommended_Jitter is set.
        /// </summary>
        private void min_match_pfd_max_score(bool freq_select_enabled)
        {
            List<Si512xMiniFreqPlan> mini_plans = new List<Si512xMiniFreqPlan>();
            Si512xMiniFreqPlan high_mini_freq_plan;
            Solution.Plans.TryGetValue(Si512xFreqPlan.OperationalPfd.High, out high_mini_freq_plan);
            if (high_mini_freq_plan != null)
            {
                mini_plans.Add(high_mini_freq_plan);
            }

            Si512xMiniFreqPlan mid_mini_freq_plan;
            bool gotIt = Solution.Plans.TryGetValue(Si512xFreqPlan.OperationalPfd.Mid, out mid_mini_freq_plan);
            // Mid is skipped only when Jitter_Mode is Low and recommended jitter is not requested.
            if (mid_mini_freq_plan != null)
            {
                if (Design.Config.Jitter_Mode != Si512xJitterMode.Low || Design.Config.Use_Recommended_Jitter)
                {
                    mini_plans.Add(mid_mini_freq_plan);
                }
            }

            Si512xMiniFreqPlan low_mini_freq_plan;
            Solution.Plans.TryGetValue(Si512xFreqPlan.OperationalPfd.Low, out low_mini_freq_plan);
            // Low is kept only when Jitter_Mode is neither Low nor Mid, or recommended jitter is
            // requested.
            if (low_mini_freq_plan != null)
            {
                if ((Design.Config.Jitter_Mode != Si512xJitterMode.Low && Design.Config.Jitter_Mode != Si512xJitterMode.Mid) || Design.Config.Use_Recommended_Jitter)
                {
                    mini_plans.Add(low_mini_freq_plan);
                }
            }

            Si512xMiniFreqPlan selected_mini_plan = null;
            // No allowed band plan means no plan can be produced, so this throws with the solver's
            // default message.
            if (!mini_plans.Any())
            {
                throw new FrequencyPlanUnrealizableException(DEFAULT_ERROR_MESSAGE_FROM_SOLVER);
            }

            foreach (Si512xMiniFreqPlan mini_freq_plan in mini_plans)
            {
                if (mini_freq_plan == null)
                {
                    continue;
                }

                // A plan lacking FS0, or FS1 while frequency select is on, ends the method at
                // once, so no Optimal plan is stored by this call.
                if (mini_freq_plan.FS0 == null || (freq_select_enabled && mini_freq_plan.FS1 == null))
                {
                    return;
                }

                if (selected_mini_plan == null)
                {
                    selected_mini_plan = mini_freq_plan;
                    continue;
                }

                // The first allowed plan seeds the choice; each later one replaces it only when
                // strictly closer to its target VCO, so on a tie the earlier band in High, Mid,
                // Low order wins.
                selected_mini_plan = select_mini_plan_with_best_mod_by_vif(selected_mini_plan, mini_freq_plan);
            }

            Solution.Plans[Si512xFreqPlan.OperationalPfd.Optimal] = selected_mini_plan;
        }
        /// <summary>
        /// Compares plans by |Target_Vco - Fvco| of FS0, adding FS1's distance only when
        /// for_freq_select_mode is true; the caller here never passes it, so only FS0 counts. Ties
        /// return the first plan.
        /// </summary>
        private Si512xMiniFreqPlan select_mini_plan_with_best_mod_by_vif(Si512xMiniFreqPlan mini_freq_plan1, Si512xMiniFreqPlan mini_freq_plan2, bool for_freq_select_mode = false)
        {
            RationalFraction score1 = RationalFraction.Abs(mini_freq_plan1.FS0.Target_Vco - mini_freq_plan1.FS0.Fvco);
            RationalFraction score2 = RationalFraction.Abs(mini_freq_plan2.FS0.Target_Vco - mini_freq_plan2.FS0.Fvco);

            if (for_freq_select_mode)
            {
                score1 += RationalFraction.Abs(mini_freq_plan1.FS1.Target_Vco - mini_freq_plan1.FS1.Fvco);
                score2 += RationalFraction.Abs(mini_freq_plan2.FS1.Target_Vco - mini_freq_plan2.FS1.Fvco);
            }

            if (score1 <= score2)
            {
                return mini_freq_plan1;
            }

            return mini_freq_plan2;
        }
        /// <summary>
        /// Builds the per-band mini plans: find VCO candidates from the requested outputs, derive
        /// an M/N pair per band, then turn each valid pair into a plan in Solution.Plans.
        /// </summary>
        private void calc_numerators_and_vco(IClockIndexedConfig input_clock, List<Si512xIOPin> pads_with_outputs_from_pll, bool freq_select_enabled)
        {
            RationalFraction input_freq = input_clock.Frequency;

            PinSourceLists indexes = extract_pad_indexes(input_freq, pads_with_outputs_from_pll);

            VcoSearchState clocks = calc_vco_constraints(input_freq, indexes.from_pll, freq_select_enabled);
            // Vco holds the last candidate that passed the Fvco range filter in
            // test_Fvcos_for_best_mod, so null here means no candidate was usable at all.
            if (clocks.Vco == null || clocks.Vco == 0)
            {
                throw new FrequencyPlanUnrealizableException(DEFAULT_ERROR_MESSAGE_FROM_SOLVER);
            }

            // Reads the best VCO chosen for each band from Vco_Dictionary and derives one M/N pair
            // per band.
            List<DividerPair> con = calc_m_and_n_constraints(input_freq, clocks);

            calc_the_rest_of_the_solution_optimized(input_freq, clocks, con, pads_with_outputs_from_pll, freq_select_enabled);
        }
        /// <summary>
        /// Sorts pads 9, 2 and 3 into those fed from the input and those fed from the PLL; other
        /// pad numbers are ignored. Pads 9 and 2 go to from_input only in Ref_Clk mode, pad 3
        /// always goes to from_pll.
        /// </summary>
        private PinSourceLists extract_pad_indexes(RationalFraction input_freq, List<Si512xIOPin> pads_with_outputs_from_pll)
        {
            PinSourceLists indexes = new PinSourceLists();
            Si512xIOPin input_pad = pads_with_outputs_from_pll.FirstOrDefault(p => p.Pad_Number == 9);

            Si512xIOPin pad_2 = pads_with_outputs_from_pll.FirstOrDefault(p => p.Pad_Number == 2);
            Si512xIOPin pad_3 = pads_with_outputs_from_pll.FirstOrDefault(p => p.Pad_Number == 3);

            if (input_pad != null)
            {
                if (is_pad_from_pll(input_freq, input_pad))
                {
                    indexes.from_input.Add(input_pad);
                }
                else
                {
                    indexes.from_pll.Add(input_pad);
                }
            }

            if (pad_2 != null)
            {
                if (is_pad_2_from_pll(input_freq, pad_2))
                {
                    indexes.from_input.Add(pad_2);
                }
                else
                {
                    indexes.from_pll.Add(pad_2);
                }
            }

            if (pad_3 != null)
            {
                indexes.from_pll.Add(pad_3);
            }

            return indexes;
        }
        /// <summary>
        /// Returns true only for Ref_Clk mode; the input frequency argument is not read.
        /// </summary>
        private bool is_pad_from_pll(RationalFraction input_freq, Si512xIOPin index)
        {
            if (index.Pin_Mode == Si512xIOPinMode.Ref_Clk)
            {
                return true;
            }

            return false;
        }
        private bool is_pad_2_from_pll(RationalFraction input_freq, Si512xIOPin index)
        {
            if (index.Pin_Mode == Si512xIOPinMode.Ref_Clk)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Picks each pad's first or second output clock, keeping only pads in Out_Clk mode (others
        /// become null). FS0 gets the full divider search, while the second-clock path reuses FS0's
        /// IO divider through calc_output_dividers.
        /// </summary>
        private void calc_divider_values(Si512xFreqSelectPlan plan, bool use_output_clock2, Si512xFreqSelectPlan fs0_plan = null)
        {
            Si512xIOPin IO_PIN_2 = Design.Config.IO_Pins.Find_By_Pad_Number(2);
            Si512xIOPin IO_PIN_3 = Design.Config.IO_Pins.Find_By_Pad_Number(3);
            Si512xIOPin IO_PIN_9 = Design.Config.IO_Pins.Find_By_Pad_Number(9);

            Si512xIOPinClock clock_pad_2;
            Si512xIOPinClock clock_pad_3;
            Si512xIOPinClock clock_pad_9;

            if (!use_output_clock2)
            {
                clock_pad_2 = (IO_PIN_2 == null || IO_PIN_2.Pin_Mode != Si512xIOPinMode.Out_Clk) ? null : IO_PIN_2.Output_Clock1;
                clock_pad_3 = (IO_PIN_3 == null || IO_PIN_3.Pin_Mode != Si512xIOPinMode.Out_Clk) ? null : IO_PIN_3.Output_Clock1;
                clock_pad_9 = (IO_PIN_9 == null || IO_PIN_9.Pin_Mode != Si512xIOPinMode.Out_Clk) ? null : IO_PIN_9.Output_Clock1;

                Calculate_Output_Dividers(plan, clock_pad_2, clock_pad_3, clock_pad_9);
                return;
            }

            clock_pad_2 = (IO_PIN_2 == null || IO_PIN_2.Pin_Mode != Si512xIOPinMode.Out_Clk) ? null : IO_PIN_2.Output_Clock2;
            clock_pad_3 = (IO_PIN_3 == null || IO_PIN_3.Pin_Mode != Si512xIOPinMode.Out_Clk) ? null : IO_PIN_3.Output_Clock2;
            clock_pad_9 = (IO_PIN_9 == null || IO_PIN_9.Pin_Mode != Si512xIOPinMode.Out_Clk) ? null : IO_PIN_9.Output_Clock2;

            // The FS1 path needs the FS0 plan because it copies and exchanges dividers with it;
            // fs0_plan must not be null here.
            calc_output_dividers(plan, fs0_plan, clock_pad_2, clock_pad_3, clock_pad_9);
        }
        /// <summary>
        /// FS0 must be finished first, since the FS1 step reads FS0's IO and Sel_Out dividers.
        /// </summary>
        private void calc_divider_values(bool freq_select_enabled)
        {
            calc_divider_values(Solution.Selected_Plan.FS0, false, null);

            if (freq_select_enabled)
            {
                calc_divider_values(Solution.Selected_Plan.FS1, true, Solution.Selected_Plan.FS0);
            }
        }
        /// <summary>
        /// Fills a freq-select plan for one band: VCO candidates are limited by the
        /// output-frequency bin from calc_constraint_range_from_f_out, then M and N are searched
        /// inside the band's Fpfd range.
        /// </summary>
        private void assign_selected_plan_outputs(Si512xFreqSelectPlan plan, Si512xFreqPlan.OperationalPfd pfd_selection, RationalFraction input_freq, RationalFraction output_freq, List<Si512xIOPin> early_assert_pads)
        {
            VcoSearchState vco_range_constraint = calc_vco_constraints(output_freq, input_freq, early_assert_pads);

            VcoRange constraint_range = new VcoRange();

            if (pfd_selection == Si512xFreqPlan.OperationalPfd.Low)
            {
                constraint_range.Min = _Range_Min;
                constraint_range.Max = _Range_Max;
            }
            else if (pfd_selection == Si512xFreqPlan.OperationalPfd.Mid)
            {
                constraint_range.Min = _Range_Min_Mid;
                constraint_range.Max = _Range_Max_Mid;
            }
            else
            {
                constraint_range.Min = _Range_Min_High;
                constraint_range.Max = _Range_Max_High;
            }

            // The band ranges here are the plain Low, Mid and High values, without the SS variants
            // used elsewhere.
            DividerPair constraints = calc_m_and_n_constraints(input_freq, vco_range_constraint, constraint_range.Min, constraint_range.Max);

            plan.Pfd_Operational_Bandwidth = pfd_selection;
            plan.M = constraints.MDivider;
            plan.N = constraints.NDivider;
            plan.Fin = input_freq;
            plan.Target_Vco = vco_range_constraint.Vco;

            // A zero M or N means no valid pair was found; the plan keeps M, N, Fin and
            // Target_Vco, but Fpfd and Fvco are left unset.
            if (constraints.MDivider < 1 || constraints.NDivider < 1)
            {
                return;
            }
            // Exact rational arithmetic: Fpfd = Fin / M and Fvco = Fpfd * N. Example: Fin 25 MHz,
            // M 8, N 96 gives Fpfd 3.125 MHz and Fvco 300 MHz.
            RationalFraction fpfd = input_freq / constraints.MDivider;
            plan.Fpfd = fpfd;
            plan.Fvco = fpfd * constraints.NDivider;
        }
        /// <summary>
        /// Returns the M/N pairs in order Low, Mid, then High when neither SSON nor SS is enabled.
        /// Each lookup relies on test_Fvcos_for_best_mod having created that key, which it does for
        /// exactly the same bands.
        /// </summary>
        private List<DividerPair> calc_m_and_n_constraints(RationalFraction input_freq, VcoSearchState clocks)
        {
            List<DividerPair> con = new List<DividerPair>();

            clocks.Vco = clocks.Vco_Dictionary[Si512xFreqPlan.OperationalPfd.Low];
            DividerPair constraint = calc_m_and_n_constraints(input_freq, clocks, Si512xFreqPlan.OperationalPfd.Low);
            con.Add(constraint);

            clocks.Vco = clocks.Vco_Dictionary[Si512xFreqPlan.OperationalPfd.Mid];
            constraint = calc_m_and_n_constraints(input_freq, clocks, Si512xFreqPlan.OperationalPfd.Mid);
            con.Add(constraint);

            // High is searched with the plain High range directly; a null VCO for a band yields a
            // zero pair that the caller skips.
            if (!Design.Meta.Is_SSON_Enabled() && !Design.Meta.Is_SS_Enabled())
            {
                clocks.Vco = clocks.Vco_Dictionary[Si512xFreqPlan.OperationalPfd.High];
                constraint = calc_m_and_n_constraints(input_freq, clocks, _Range_Min_High, _Range_Max_High);
                con.Add(constraint);
            }

            return con;
        }
        /// <summary>
        /// Maps a band to its Fpfd range, using the narrower SS range edges unless SSON is on with
        /// SS off.
        /// </summary>
        private DividerPair calc_m_and_n_constraints(RationalFraction input_freq, VcoSearchState clocks, Si512xFreqPlan.OperationalPfd pfd_selection)
        {
            RationalFraction range_min = null;
            RationalFraction range_max = null;

            switch (pfd_selection)
            {
                case Si512xFreqPlan.OperationalPfd.Low:
                    range_min = (Design.Meta.Is_SSON_Enabled() && !Design.Meta.Is_SS_Enabled()) ? _Range_Min : _Range_Min_SS;
                    range_max = _Range_Max;
                    break;
                case Si512xFreqPlan.OperationalPfd.Mid:
                    range_min = _Range_Min_Mid;
                    range_max = (Design.Meta.Is_SSON_Enabled() && !Design.Meta.Is_SS_Enabled()) ? _Range_Max_Mid : _Range_Max_Mid_SS;
                    break;
                case Si512xFreqPlan.OperationalPfd.High:
                    range_min = _Range_Min_High;
                    range_max = _Range_Max_High;
                    break;
            }

            return calc_m_and_n_constraints(input_freq, clocks, range_min, range_max);
        }
        /// <summary>
        /// Tries every integer M that keeps Fin/M inside [range_min, range_max] and keeps
        /// candidates whose ratio Vco*M/Fin fits both the band's N range and N_Divider_Min..Max.
        /// The chosen N is the floor of the ratio nearest an integer.
        /// </summary>
        private DividerPair calc_m_and_n_constraints(RationalFraction input_freq, VcoSearchState clocks, RationalFraction range_min, RationalFraction range_max)
        {
            DividerPair con = new DividerPair();
            if (clocks.Vco == null)
            {
                return con;
            }

            // Example with Fin 25 MHz, Vco 300 MHz, Low SS range 2.82..3.2 MHz: M runs from
            // ceil(7.8125)=8 to trunc(8.865)=8, and N must lie in 94..106.
            BigInteger test_value_min = (input_freq / range_max).CEIL().ToBigInteger();
            BigInteger test_value_max = (input_freq / range_min).TRUNC().ToBigInteger();
            BigInteger n_value_min = (clocks.Vco / range_max).CEIL().ToBigInteger();
            BigInteger n_value_max = (clocks.Vco / range_min).TRUNC().ToBigInteger();

            BigInteger wanted_M_Divider = BigInteger.Zero;
            RationalFraction fpfdExact = null;
            // Continuing the example: M=8 gives 300*8/25 = 96, inside 94..106 and 78..110, so the
            // pair is M=8, N=96.
            for (BigInteger i = test_value_min; i <= test_value_max; i++)
            {
                RationalFraction fpdf = (clocks.Vco * i) / input_freq;
                if (fpdf >= n_value_min && fpdf <= n_value_max && fpdf >= N_Divider_Min && fpdf <= N_Divider_Max)
                {
                    // Zero marks that no candidate was accepted yet, which works because M
                    // candidates start at 1 or more whenever range_max does not exceed Fin.
                    if (wanted_M_Divider == BigInteger.Zero)
                    {
                        wanted_M_Divider = i;
                        fpfdExact = fpdf;
                    }
                    else
                    {
                        // Keeps whichever ratio is closer to a whole number. M follows the kept
                        // ratio only if the new one won; when both are exact integers the newer,
                        // larger M replaces the old.
                        fpfdExact = find_greatest_common_denom(fpfdExact, fpdf);
                        wanted_M_Divider = fpfdExact == fpdf ? i : wanted_M_Divider;
                    }
                }
            }

            con.MDivider = wanted_M_Divider;
            // No accepted candidate leaves both dividers at zero; otherwise N is the floor of the
            // kept ratio, so a non-integer ratio such as 95.9 yields N 95 and an Fvco below the
            // candidate.
            con.NDivider = fpfdExact == null ? BigInteger.Zero : fpfdExact.FLR().ToBigInteger();
            return con;
        }
        /// <summary>
        /// Picks the VCO range for the search: the SS range when SS or SSON is enabled, otherwise
        /// Fvco_Min..Fvco_Max.
        /// </summary>
        private VcoSearchState calc_vco_constraints(RationalFraction input_freq, List<Si512xIOPin> pads_with_outputs_from_pll, bool freq_select_enabled)
        {
            VcoRange fvco_min_max_constraints = new VcoRange();
            if (Design.Meta.Is_SS_Enabled() || Design.Meta.Is_SSON_Enabled())
            {
                fvco_min_max_constraints.Min = Fvco_SS_Min;
                fvco_min_max_constraints.Max = Fvco_SS_Max;
            }
            else
            {
                fvco_min_max_constraints.Min = Fvco_Min;
                fvco_min_max_constraints.Max = Fvco_Max;
            }

            return calc_vco_constraints(input_freq, pads_with_outputs_from_pll, freq_select_enabled, fvco_min_max_constraints);
        }
        /// <summary>
        /// Collects the requested output frequencies (both clocks per pad under frequency select),
        /// stores their LCM as a VCO seed, and runs the candidate search. Every per-band result
        /// lands in the returned object's Vco_Dictionary.
        /// </summary>
        private VcoSearchState calc_vco_constraints(RationalFraction input_freq, List<Si512xIOPin> pads_with_outputs_from_pll, bool freq_select_enabled, VcoRange fvco_min_max_constraints)
        {
            List<RationalFraction> list;

            if (freq_select_enabled)
            {
                list = new List<RationalFraction>(pads_with_outputs_from_pll.Select(p => p.Output_Clock1).Select(c => c.Frequency));
                list.AddRange(pads_with_outputs_from_pll.Select(p => p.Output_Clock2).Select(c => c.Frequency));
            }
            else
            {
                list = new List<RationalFraction>(pads_with_outputs_from_pll.Select(p => p.Output_Clock1).Select(c => c.Frequency));
            }

            // A single output is its own LCM; with none, First throws. Example: 25 MHz and 50 MHz
            // give 50 MHz.
            RationalFraction limit = list.Count < 2 ? list.First() : RationalFraction.Lcm(list);

            // The LCM is copied before the later doubling, so the search seeds multiples of the
            // undoubled LCM.
            VcoSearchState vco_constraints = new VcoSearchState { LCM = limit.Copy() };

            if (list.Any(num => num >= limit))
            {
                limit *= 2;
            }

            if (freq_select_enabled)
            {
                if (!(limit >= fvco_min_max_constraints.Min && limit < fvco_min_max_constraints.Max))
                {
                    limit = fvco_min_max_constraints.Max * 2;
                }
            }

            // The search is always run with freq_select_enabled false here, so candidates are
            // scored with each pad's first output clock.
            vco_constraints.Vco = test_Fvcos_for_best_mod(input_freq, list, fvco_min_max_constraints, false, vco_constraints).Vco;

            return vco_constraints;
        }
        /// <summary>
        /// Starts from a frequency and doubles it while both divide ratios stay below
        /// N_Divider_Min; a result above Fvco_Max falls back to the starting frequency.
        /// </summary>
        private VcoSearchState calc_vco_constraints(RationalFraction frequency)
        {
            RationalFraction output_freq = frequency;

            RationalFraction vco = output_freq;

            RationalFraction low_pd_denom = vco / _Range_Max_High.CEIL();
            RationalFraction low_pd_num = vco / _Range_Min.TRUNC();

            while (low_pd_denom < N_Divider_Min && low_pd_num < N_Divider_Min)
            {
                vco *= 2;
                low_pd_denom = vco / _Range_Max_High.CEIL();
                low_pd_num = vco / _Range_Min_High.TRUNC();
            }

            return new VcoSearchState { Vco = vco > Fvco_Max ? frequency : vco };
        }
        /// <summary>
        /// Band search for one output frequency: the allowed VCO window comes from the
        /// output-frequency bin, with frequency select treated as on.
        /// </summary>
        private VcoSearchState calc_vco_constraints(RationalFraction see_f_out, RationalFraction input_freq, List<Si512xIOPin> pads_with_outputs_from_pll)
        {
            VcoRange constraint_range = calc_constraint_range_from_f_out(see_f_out);

            return calc_vco_constraints(input_freq, pads_with_outputs_from_pll, true, constraint_range);
        }
        #endregion

        #region Constraint Calculations
        /// <summary>
        /// Maps an output frequency to a fixed bin of allowed VCO values. Each bin's Max sits 0.1
        /// Hz below the next bin's Min. Anything outside 80..380 MHz falls back to 80..110 MHz; 380
        /// MHz itself maps to the top bin.
        /// </summary>
        private VcoRange calc_constraint_range_from_f_out(RationalFraction f_out)
        {
            if (f_out >= 80000000 && f_out < 110000000)
            {
                return new VcoRange { Min = new RationalFraction(80000000), Max = new RationalFraction(109999999.9) };
            }
            if (f_out >= 110000000 && f_out < 170000000)
            {
                return new VcoRange { Min = new RationalFraction(110000000), Max = new RationalFraction(169999999.9) };
            }
            if (f_out >= 170000000 && f_out < 210000000)
            {
                return new VcoRange { Min = new RationalFraction(170000000), Max = new RationalFraction(209999999.9) };
            }
            if (f_out >= 210000000 && f_out < 230000000)
            {
                return new VcoRange { Min = new RationalFraction(210000000), Max = new RationalFraction(229999999.9) };
            }
            if (f_out >= 230000000 && f_out < 280000000)
            {
                return new VcoRange { Min = new RationalFraction(230000000), Max = new RationalFraction(279999999.9) };
            }
            if (f_out >= 280000000 && f_out < 315000000)
            {
                return new VcoRange { Min = new RationalFraction(280000000), Max = new RationalFraction(314999999.9) };
            }
            if (f_out >= 315000000 && f_out < 345000000)
            {
                return new VcoRange { Min = new RationalFraction(315000000), Max = new RationalFraction(344999999.9) };
            }
            if (f_out >= 345000000 && f_out <= 380000000)
            {
                return new VcoRange { Min = new RationalFraction(345000000), Max = new RationalFraction(379999999.9) };
            }
            return new VcoRange { Min = new RationalFraction(80000000), Max = new RationalFraction(110000000) };
        }

        /// <summary>
        /// Builds a list of VCO candidates, then for each allowed band keeps the candidate whose
        /// M/N pair gives the smallest summed output error. The winner goes into
        /// outputs_lcm.Vco_Dictionary under that band, null if none qualified.
        /// </summary>
        private VcoSearchState test_Fvcos_for_best_mod(RationalFraction input_freq, List<RationalFraction> outputs, VcoRange big_m_n_constraint, bool freq_select_enabled, VcoSearchState outputs_lcm = null)
        {
            List<RationalFraction> possible_vco_vals = new List<RationalFraction>();
            List<Si512xFreqPlan.OperationalPfd> pfd_operational_options;
            foreach (RationalFraction wanted_output_freq in outputs)
            {
                RationalFraction increment_on_available_m_n_vals;
                RationalFraction start_vco;
                // With SS or SSON enabled, 30 evenly spaced candidates span the range. Example:
                // 270..340 MHz steps by 70/30 = 2.33 MHz, giving 270 MHz up to 337.67 MHz.
                if (freq_select_enabled || Design.Meta.Is_SS_Enabled() || Design.Meta.Is_SSON_Enabled())
                {
                    increment_on_available_m_n_vals = (big_m_n_constraint.Max - big_m_n_constraint.Min) / NUM_ITERATIONS;
                    start_vco = big_m_n_constraint.Min;
                }
                else
                {
                    // Otherwise the start is the output frequency modulo the range minimum.
                    // Example: 100 MHz output, 270 MHz minimum gives start 100 MHz, step
                    // (340-100)/30 = 8 MHz, values 100..332 MHz; those under Fvco_Min are dropped
                    // later.
                    increment_on_available_m_n_vals = (big_m_n_constraint.Max - (wanted_output_freq % big_m_n_constraint.Min)) / NUM_ITERATIONS;
                    start_vco = wanted_output_freq % big_m_n_constraint.Min;
                }

                if (increment_on_available_m_n_vals > 0)
                {
                    for (int x = 0; x < NUM_ITERATIONS; x++)
                    {
                        RationalFraction vco_base = (start_vco + (increment_on_available_m_n_vals * x));
                        possible_vco_vals.Add(vco_base);
                    }
                }
            }

            // Adds whole multiples of the outputs' LCM that fall inside Fvco_Min..Fvco_Max, up to
            // 99 multiples. Example: LCM 50 MHz in 270..340 MHz adds only 300 MHz.
            if (outputs_lcm != null && outputs_lcm.LCM != null)
            {
                for (int i = 1; i < 100; i++)
                {
                    RationalFraction possible_vco = outputs_lcm.LCM * i;
                    if (possible_vco < Fvco_Min) continue;
                    if (possible_vco > Fvco_Max) break;

                    possible_vco_vals.Add(possible_vco);
                }
            }

            // High is tried only when neither SSON nor SS is enabled; this list must match the
            // keys read in calc_m_and_n_constraints.
            if (!(Design.Meta.Is_SSON_Enabled() || Design.Meta.Is_SS_Enabled()))
            {
                pfd_operational_options = new List<Si512xFreqPlan.OperationalPfd> { Si512xFreqPlan.OperationalPfd.Low, Si512xFreqPlan.OperationalPfd.Mid, Si512xFreqPlan.OperationalPfd.High };
            }
            else
            {
                pfd_operational_options = new List<Si512xFreqPlan.OperationalPfd> { Si512xFreqPlan.OperationalPfd.Low, Si512xFreqPlan.OperationalPfd.Mid };
            }

            // outputs_lcm is dereferenced here without a null check, so callers must pass a search
            // state.
            foreach (Si512xFreqPlan.OperationalPfd pfd_selection in pfd_operational_options)
            {
                RationalFraction closestValue = null;

                // Sentinel far above any real score, so the first candidate that reaches scoring
                // always wins at least once.
                RationalFraction tempy = 1000000.0;

                outputs_lcm.Vco_Dictionary[pfd_selection] = null;

                int i = 0;
                foreach (var vco in possible_vco_vals)
                {
                    ++i;
                    // Filters on Fvco_Min/Fvco_Max regardless of the range the candidates were
                    // generated from; Vco is overwritten each time, so it ends on the last
                    // in-range candidate.
                    if (vco < Fvco_Min || vco > Fvco_Max) continue;
                    outputs_lcm.Vco = vco;

                    var the_tmp_result = calc_m_and_n_constraints(input_freq, outputs_lcm, pfd_selection);

                    // Candidates whose M or N fall outside the device limits are dropped,
                    // including zero pairs returned when no M fitted.
                    if (the_tmp_result.MDivider < M_Divider_Min) continue;
                    if (the_tmp_result.MDivider > M_Divider_Max) continue;

                    if (the_tmp_result.NDivider < N_Divider_Min) continue;
                    if (the_tmp_result.NDivider > N_Divider_Max) continue;

                    RationalFraction precise_fpfd = (input_freq / the_tmp_result.MDivider);


                    var pp = new Si512xMiniFreqPlan(Solution);
                    pp.FS0 = new Si512xFreqSelectPlan(Solution)
                    {
                        Fin = input_freq,
                        Fvco = precise_fpfd * the_tmp_result.NDivider
                    };
                    // A throwaway FS0 plan with the exact Fvco is run through the normal divider
                    // code so the candidate is judged by its real output errors.
                    calc_divider_values(pp.FS0, freq_select_enabled, null);

                    // Each score is 999 plus the pad errors, so only the error sum decides; a
                    // strictly smaller score is needed to replace the current best, so ties keep
                    // the earlier candidate.
                    RationalFraction wanted = 999;
                    wanted += pp.FS0.Output_Pad_2 == null ? 0.0 : pp.FS0.Output_Pad_2.Error;
                    wanted += pp.FS0.Output_Pad_3 == null ? 0.0 : pp.FS0.Output_Pad_3.Error;
                    wanted += pp.FS0.Output_Pad_9 == null ? 0.0 : pp.FS0.Output_Pad_9.Error;

                    if (wanted < tempy)
                    {
                        closestValue = vco;
                        outputs_lcm.Vco_Dictionary[pfd_selection] = closestValue;
                        tempy = wanted;
                    }
                }
            }

            return outputs_lcm;
        }

        /// <summary>
        /// Returns whichever of a and b lies closer to a whole number, measured as fractional part
        /// or distance to the next integer. Example: 96.2 versus 95.9 compares 0.2 with 0.1 and
        /// returns 95.9; on equal distance the smaller-fraction value is returned.
        /// </summary>
        private RationalFraction find_greatest_common_denom(RationalFraction a, RationalFraction b)
        {
            var vv = a.Frac() < b.Frac() ? a : b;
            var ii = (1 - a.Frac()) < (1 - b.Frac()) ? a : b;
            
            if (vv.Frac() >= 1 - ii.Frac())
            {
                return ii;
            }

            return vv;
        }
        #endregion

        /// <summary>
        /// Fills outputs served straight from the input: pad 9 in Ref_Clk mode copies the input
        /// frequency, pad 2 in Ref_Clk mode goes through the reference divider.
        /// </summary>
        private void calc_input_clock_outputs(IClockIndexedConfig inputClock)
        {
            var selected_plan = Solution.Selected_Plan;
            var pin_list = Design.Config.IO_Pins;
            var IO_PIN_9 = pin_list.Find_By_Pad_Number(9);
            
            if (IO_PIN_9 != null)
            {
                if (IO_PIN_9.Pin_Mode == Si512xIOPinMode.Ref_Clk)
                {
                    var s = new Si512xFreqPlanOutputFrequency()
                        {
                            Calculated_Frequency = inputClock.Frequency,
                            Wanted_Frequency = inputClock.Frequency
                        };

                    // Mux 0 on pad 9 selects the input pass-through that
                    // Calculate_Output_Frequencies also reads as Fin.
                    Solution.Mux_Pad_9 = 0;
                    selected_plan.FS0.Output_Pad_9 = s;
                    selected_plan.FS0.Output_Pad_9.Used = true;
                    IO_PIN_9.Output_Clock1.Frequency = inputClock.Frequency.Copy();

                    // FS0 and FS1 receive the same output object, so marking it Used or changing
                    // it affects both plans.
                    if (selected_plan.FS1 != null)
                    {
                        selected_plan.FS1.Output_Pad_9 = s;
                        selected_plan.FS1.Output_Pad_9.Used = true;
                        IO_PIN_9.Output_Clock2.Frequency = inputClock.Frequency.Copy();

                    }
                }
            }

            // A missing pad 2 ends the method after pad 9 has been handled.
            var IO_PIN_2 = pin_list.Find_By_Pad_Number(2);

            if (IO_PIN_2 == null)
            {
                return;
            }

            if (IO_PIN_2.Pin_Mode == Si512xIOPinMode.Ref_Clk)
            {
                Calculate_Output_Dividers_Ref_Pad_2(selected_plan, inputClock, IO_PIN_2);
            }
        }

        /// <summary>
        /// Turns each non-zero M/N pair into a mini plan stored under its band, skipping bands for
        /// which the search found no VCO.
        /// </summary>
        private void calc_the_rest_of_the_solution_optimized(RationalFraction input_freq, VcoSearchState clocks, List<DividerPair> constraints, List<Si512xIOPin> pads_from_pll, bool freq_select_enabled)
        {
            foreach (DividerPair constraint in constraints)
            {
                if (constraint.MDivider == 0 || constraint.NDivider == 0)
                {
                    continue;
                }
                // The plan's band is decided by the Fpfd actually reached for this M, and this can
                // differ from the band the pair was searched under. A band whose key is already in
                // Solution.Plans keeps the plan that was added first.
                RationalFraction tmpPfd = input_freq / constraint.MDivider;
                Si512xFreqPlan.OperationalPfd pfd_selection;
                if (tmpPfd >= _Range_Min && tmpPfd < _Range_Max)
                {
                    pfd_selection = Si512xFreqPlan.OperationalPfd.Low;
                }
                else if (tmpPfd >= _Range_Min_Mid && tmpPfd < _Range_Max_Mid)
                {
                    pfd_selection = Si512xFreqPlan.OperationalPfd.Mid;
                }
                else if (tmpPfd >= _Range_Min_High && tmpPfd < _Range_Max_High)
                {
                    pfd_selection = Si512xFreqPlan.OperationalPfd.High;
                }
                else
                {
                    throw new FrequencyPlanUnrealizableException(DEFAULT_ERROR_MESSAGE_FROM_SOLVER);
                }

                // ContainsKey guards the indexer; a band already in Solution.Plans is skipped
                // rather than replaced, since Add would throw on a duplicate key.
                if (!clocks.Vco_Dictionary.ContainsKey(pfd_selection) || Solution.Plans.ContainsKey(pfd_selection))
                {
                    continue;
                }

                if (clocks.Vco_Dictionary[pfd_selection] == null)
                {
                    continue;
                }

                Si512xMiniFreqPlan mini_freq_sel_plan = new Si512xMiniFreqPlan(Solution);
                // Fvco is computed from the reached Fpfd and N, while Target_Vco keeps the
                // searched candidate; their gap is what select_mini_plan_with_best_mod_by_vif
                // compares.
                RationalFraction fvco = tmpPfd * constraint.NDivider;
                Si512xFreqSelectPlan fs_temp1 = new Si512xFreqSelectPlan(Solution) { Pfd_Operational_Bandwidth = pfd_selection, M = constraint.MDivider, N = constraint.NDivider, Fpfd = tmpPfd, Target_Vco = clocks.Vco_Dictionary[pfd_selection], Fvco = fvco, Fin = input_freq };

                mini_freq_sel_plan.FS0 = fs_temp1;
                // Both branches give FS1 a clone of FS0, so the two freq-select states start with
                // the same M, N and VCO but are separate objects.
                if (Design.Meta.Is_SSON_Enabled())
                {
                    mini_freq_sel_plan.FS1 = fs_temp1.Clone();
                }
                else
                {
                    mini_freq_sel_plan.FS1 = fs_temp1.Clone();
                }

                Solution.Plans.Add(pfd_selection, mini_freq_sel_plan);
            }
        }

        /// <summary>
        /// Standard divider pipeline: work out which divider chain drives each output, pick
        /// dividers, then compute the resulting frequencies. Order matters, because the frequencies
        /// divide by the dividers just set.
        /// </summary>
        protected void Calculate_Output_Dividers(Si512xFreqSelectPlan select_plan, Si512xIOPinClock clock_pad_2, Si512xIOPinClock clock_pad_3, Si512xIOPinClock clock_pad_9)
        {
            var target_frequencies = Calculate_Target_Frequencies(select_plan, clock_pad_2, clock_pad_3, clock_pad_9);

            Set_Dividers(target_frequencies, select_plan);

            Calculate_Output_Frequencies(select_plan, target_frequencies, clock_pad_2, clock_pad_3, clock_pad_9);
        }

        /// <summary>
        /// Virtual so a subclass can change how pad 2 is served from the reference divider; the
        /// output equals Fin divided by the pad's Reference_Divider. Example: 25 MHz with divider 4
        /// gives 6.25 MHz.
        /// </summary>
        protected virtual void Calculate_Output_Dividers_Ref_Pad_2(Si512xMiniFreqPlan selected_Plan, IClockIndexedConfig input_clock, Si512xIOPin pad_2)
        {
            // Both pad clocks are set to this frequency, so the pad reads the same value in either
            // freq-select state.
            var freq = input_clock.Frequency/pad_2.Reference_Divider;
            var out_clock2 = new Si512xFreqPlanOutputFrequency {Calculated_Frequency = freq, Wanted_Frequency = freq};
            selected_Plan.FS0.Ref_Out_Divider = pad_2.Reference_Divider;
            selected_Plan.FS0.Output_Pad_2 = out_clock2;
            selected_Plan.FS0.Output_Pad_2.Used = true; 
            if (selected_Plan.FS1 != null)
            {
                selected_Plan.FS1.Ref_Out_Divider = pad_2.Reference_Divider;
                selected_Plan.FS1.Ref_Out_Divider = pad_2.Reference_Divider;
            }

            pad_2.Output_Clock1.Frequency = freq;

            if (selected_Plan != null)
            {
                pad_2.Output_Clock2.Frequency = freq;
            }
        }

        /// <summary>
        /// Divider step for FS1: dividers are chosen from FS1's targets, but the IO divider is
        /// taken from FS0 before frequencies are computed.
        /// </summary>
        private void calc_output_dividers(Si512xFreqSelectPlan plan_fs1, Si512xFreqSelectPlan plan_fs0, Si512xIOPinClock clock_pad_2, Si512xIOPinClock clock_pad_3, Si512xIOPinClock clock_pad_9)
        {
            var target_frequencies = Calculate_Target_Frequencies(plan_fs1, clock_pad_2, clock_pad_3, clock_pad_9);
            Set_Dividers(target_frequencies, plan_fs1);
            // Overwrites any IO divider Set_Dividers chose for FS1, so both states share one IO
            // divider.
            plan_fs1.IO_Divider = plan_fs0.IO_Divider;
            Calculate_Output_Frequencies(plan_fs1, target_frequencies, clock_pad_2, clock_pad_3, clock_pad_9);
            // These three assignments must stay in this order: FS1's own Sel_Out value is written
            // to both plans' Ref_Out divider before FS1's Sel_Out is replaced by FS0's.
            plan_fs1.Ref_Out_Divider = plan_fs1.Sel_Out_Divider;
            plan_fs0.Ref_Out_Divider = plan_fs1.Sel_Out_Divider;
            plan_fs1.Sel_Out_Divider = plan_fs0.Sel_Out_Divider;
        }

        /// <summary>
        /// Works out which frequency each divider chain should produce. SELOUT is always fed by
        /// Fvco. CLK2A and the REFOUT input come from pad 9 or pad 2 when their mux is 1. CLK1A
        /// comes from pad 2 (mux 0) or pad 3 (mux 1). CLK1B from pad 3 (mux 0) on 3-output parts.
        /// Chains left null get divider zero.
        /// </summary>
        protected virtual TargetFrequencies Calculate_Target_Frequencies(Si512xFreqSelectPlan select_plan, Si512xIOPinClock clock_pad_2, Si512xIOPinClock clock_pad_3, Si512xIOPinClock clock_pad_9)
        {
            TargetFrequencies target_frequencies = new TargetFrequencies();

            target_frequencies.SELOUT_input_freq = select_plan.Fvco;

            // Pad 9 takes priority for CLK2A; pad 2 is considered only when pad 9 is not an output
            // on mux 1.
            if (clock_pad_9 != null && clock_pad_9.Pin.Is_Output && Solution.Mux_Pad_9 == 1)
            {
                target_frequencies.Target_CLK2A_freq = clock_pad_9.Frequency;
                target_frequencies.REFOUT_input_freq = select_plan.Fvco;
            }
            else if (clock_pad_2 != null && clock_pad_2.Pin.Is_Output && Solution.Mux_Pad_2 == 1)
            {
                target_frequencies.Target_CLK2A_freq = clock_pad_2.Pin.Pin_Mode == Si512xIOPinMode.Out_Clk ? clock_pad_2.Frequency : select_plan.Fin;
                target_frequencies.REFOUT_input_freq = clock_pad_2.Pin.Pin_Mode == Si512xIOPinMode.Ref_Clk ? select_plan.Fin : select_plan.Fvco;
            }

            // Pad 2 on mux 0 wins CLK1A; pad 3 takes it only when pad 2 does not.
            if (clock_pad_2 != null && clock_pad_2.Pin.Pin_Mode == Si512xIOPinMode.Out_Clk && Solution.Mux_Pad_2 == 0)
            {
                target_frequencies.Target_CLK1A_freq = clock_pad_2.Frequency;
            }
            else if (clock_pad_3 != null && clock_pad_3.Pin.Pin_Mode == Si512xIOPinMode.Out_Clk && Solution.Mux_Pad_3 == 1)
            {
                target_frequencies.Target_CLK1A_freq = clock_pad_3.Frequency;
            }

            // CLK1B is set only when CLK1A also has a target, since its divider input is the
            // SELOUT output already divided for CLK1A.
            if (Design.Meta.Is_3_Output && Solution.Mux_Pad_3 == 0)
            {
                target_frequencies.Target_CLK1B_freq = clock_pad_3 != null && clock_pad_3.Pin.Pin_Mode == Si512xIOPinMode.Out_Clk && target_frequencies.Target_CLK1A_freq != null ? clock_pad_3.Frequency : null;
            }

            return target_frequencies;
        }

        /// <summary>
        /// Computes what each output pad actually gets and records it beside the wanted value;
        /// Error on these objects is what the scoring and the error checks read.
        /// </summary>
        protected virtual void Calculate_Output_Frequencies(Si512xFreqSelectPlan select_plan, TargetFrequencies target_frequencies, Si512xIOPinClock clock_pad_2, Si512xIOPinClock clock_pad_3, Si512xIOPinClock clock_pad_9)
        {
            if (clock_pad_9 != null && clock_pad_9.Pin.Is_Output)
            {
                // Pad 9 on mux 0 passes the input through; on mux 1 it gets REFOUT input / Ref_Out
                // divider, e.g. 300 MHz / 12 = 25 MHz.
                var frq = Solution.Mux_Pad_9 == 0 ? select_plan.Fin : target_frequencies.REFOUT_input_freq / select_plan.Ref_Out_Divider;
                var out_clock = new Si512xFreqPlanOutputFrequency
                        {Wanted_Frequency = target_frequencies.Target_CLK2A_freq, Calculated_Frequency = frq, Used = true};
                select_plan.Output_Pad_9 = out_clock;
            }

            if (clock_pad_2 != null && clock_pad_2.Pin.Is_Output)
            {
                RationalFraction freq;
                RationalFraction wantedFreq;
                if (Solution.Mux_Pad_2 == 0)
                {
                    // Mux 0 on pad 2 uses the SELOUT chain, mux 1 the REFOUT chain.
                    freq = select_plan.Fvco / select_plan.Sel_Out_Divider;
                    wantedFreq = target_frequencies.Target_CLK1A_freq;
                }
                else
                {
                    freq = target_frequencies.REFOUT_input_freq / select_plan.Ref_Out_Divider;
                    wantedFreq = target_frequencies.Target_CLK2A_freq;
                }

                var out_clock = new Si512xFreqPlanOutputFrequency {Wanted_Frequency = wantedFreq, Calculated_Frequency = freq, Used = true};
                select_plan.Output_Pad_2 = out_clock;
            }

            if (clock_pad_3 != null && clock_pad_3.Pin.Is_Output)
            {
                RationalFraction freq;
                RationalFraction wantedFreq;
                if (Solution.Mux_Pad_3 == 0)
                {
                    // Mux 0 on pad 3 divides twice, by Sel_Out then by IO. Example: 300 MHz / 12 /
                    // 2 = 12.5 MHz. Mux 1 shares the CLK1A chain with pad 2.
                    freq = (target_frequencies.SELOUT_input_freq / select_plan.Sel_Out_Divider) / select_plan.IO_Divider;
                    wantedFreq = target_frequencies.Target_CLK1B_freq;
                }
                else
                {
                    freq = select_plan.Fvco / select_plan.Sel_Out_Divider;
                    wantedFreq = target_frequencies.Target_CLK1A_freq;
                }

                var out_clock = new Si512xFreqPlanOutputFrequency
                                    {Wanted_Frequency = wantedFreq, Calculated_Frequency = freq, Used = true};
                select_plan.Output_Pad_3 = out_clock;
            }
        }

        /// <summary>
        /// Virtual so a subclass can change divider limits or selection. The IO divider is set only
        /// when a CLK1B target exists and is computed after Sel_Out, since it divides the Sel_Out
        /// result.
        /// </summary>
        protected virtual void Set_Dividers(TargetFrequencies target_frequencies, Si512xFreqSelectPlan select_plan)
        {
            select_plan.Sel_Out_Divider = Find_Best_Divider_Value(target_frequencies.SELOUT_input_freq, target_frequencies.Target_CLK1A_freq, Sel_Out_Min, Sel_Out_Max);
            select_plan.Ref_Out_Divider = Find_Best_Divider_Value(target_frequencies.REFOUT_input_freq, target_frequencies.Target_CLK2A_freq, Ref_Out_Min, Ref_Out_Max);
            if (target_frequencies.Target_CLK1B_freq != null)
            {
                select_plan.IO_Divider = Find_Best_Divider_Value(target_frequencies.SELOUT_input_freq / select_plan.Sel_Out_Divider, target_frequencies.Target_CLK1B_freq, IO_Div_Min, IO_Div_Max);
            }
        }

        /// <summary>
        /// Returns floor(input/target) clamped to min_value..max_value, or zero when either
        /// frequency is null. Example: 300 MHz / 25 MHz = 12; 300 MHz / 7 MHz floors to 42 and
        /// clamps to 32 with limits 2..32.
        /// </summary>
        protected BigInteger Find_Best_Divider_Value(RationalFraction input_freq, RationalFraction target_freq, int min_value, int max_value)
        {
            if (input_freq == null || target_freq == null)
            {
                return BigInteger.Zero;
            }

            BigInteger ret_value = (input_freq / target_freq).FLR().ToBigInteger();

            if (ret_value < min_value)
            {
                return min_value;
            }
            if (ret_value > max_value)
            {
                return max_value;
            }

            return ret_value;
        }

        /// <summary>
        /// Mux setup for frequency-select mode. Pad 2 always uses mux 0, and pad 3 is set only on
        /// 3-output parts. Pad 9's mux is not written here, so it keeps whatever value Solution
        /// already holds.
        /// </summary>
        private void Assign_Output_Muxes_In_Case_Of_Freq_Select_Mode_Enabled()
        {
            var config_pins = Design.Config.IO_Pins;

            var pad_3 = config_pins.Find_By_Pad_Number(3);
            var pad_2 = config_pins.Find_By_Pad_Number(2);

            Solution.Mux_Pad_2 = 0;

            if (!Design.Meta.Is_3_Output || (Design.Target == DeviceTarget.Default && Design.Part_ID == PartID.Si512x_51210_XXXXX && Design.Part_ID == PartID.Si512x_51214_XXXXX))
                return;

            // Pad 3 shares the CLK1A chain (mux 1) when pad 2 is unused, or when pad 2 is an
            // output clock at the same first-clock frequency as pad 3.
            if (pad_2.Pin_Mode == Si512xIOPinMode.Unused || (pad_2.Pin_Mode == Si512xIOPinMode.Out_Clk && pad_2.Output_Clock1.Frequency == pad_3.Output_Clock1.Frequency))
            {
                Solution.Mux_Pad_3 = 1;
                return;
            }

            Solution.Mux_Pad_3 = 0;
        }

        /// <summary>
        /// Virtual mux setup for normal mode, deciding from pin modes and requested frequencies
        /// which divider chain feeds pads 9, 2 and 3. Pads 9 and 2 must exist, since their modes
        /// are read without null checks.
        /// </summary>
        protected virtual void Define_Output_Muxes()
        {
            var config_pins = Design.Config.IO_Pins;

            var io_pad_9 = config_pins.Find_By_Pad_Number(9);
            var pad_3 = config_pins.Find_By_Pad_Number(3);
            var pad_2 = config_pins.Find_By_Pad_Number(2);

            bool is_pad_9_out_clock = io_pad_9.Pin_Mode == Si512xIOPinMode.Out_Clk;
            // Pad 9 uses mux 1 (REFOUT chain) when it is an output clock, else mux 0 (input
            // pass-through).
            Solution.Mux_Pad_9 = (io_pad_9.Pin_Mode == Si512xIOPinMode.Out_Clk) ? (ushort)1 : (ushort)0;

            // Pad 9 as output and pad 2 as ref clock would both need the REFOUT chain, so the plan
            // is rejected.
            if (is_pad_9_out_clock && (pad_2.Pin_Mode == Si512xIOPinMode.Ref_Clk))
            {
                throw new FrequencyPlanUnrealizableException(MessageFormatter.Format("Since pad {0} is an output clock and pad {1} is a ref clock, we cannot set up a way to get these frequencies.", new object[] { io_pad_9.Pin_Number, pad_2.Pin_Number }));
            }

            // Mux_Vco_Clkin is 0 when pad 2 is a ref clock and 1 otherwise.
            if (pad_2.Pin_Mode == Si512xIOPinMode.Ref_Clk)
            {
                Solution.Mux_Vco_Clkin = 0;
            }
            else
            {
                Solution.Mux_Vco_Clkin = 1;
            }

            bool outputs_are_fed_by_the_pll = false;
            // Pad 2 uses the REFOUT chain (mux 1) when pad 9 is not an output clock, when it wants
            // pad 9's frequency, or when pad 2 is not an output. Only when it needs its own PLL
            // frequency does it take the SELOUT chain.
            if (!is_pad_9_out_clock || pad_2.Output_Clock1.Frequency == io_pad_9.Output_Clock1.Frequency)
            {
                Solution.Mux_Pad_2 = 1;
            }
            else if (!pad_2.Is_Output)
            {
                Solution.Mux_Pad_2 = 1;
            }
            else
            {
                Solution.Mux_Pad_2 = 0;
                outputs_are_fed_by_the_pll = true;
            }

            if (!Design.Meta.Is_3_Output || (Design.Target == DeviceTarget.Default && Design.Part_ID == PartID.Si512x_51210_XXXXX && Design.Part_ID == PartID.Si512x_51214_XXXXX))
            {
                return;
            }

            // Pad 3 gets its own IO-divided chain (mux 0) only when pad 2 is on the SELOUT chain
            // at a different frequency; otherwise it shares the CLK1A chain.
            if (!outputs_are_fed_by_the_pll || pad_2.Output_Clock1.Frequency == pad_3.Output_Clock1.Frequency)
            {
                Solution.Mux_Pad_3 = 1;
            }
            else
            {
                Solution.Mux_Pad_3 = 0;
            }
        }

        /// <summary>
        /// Adds range messages for FS0, and for FS1 when frequency select is on; nothing is checked
        /// before a plan has been selected.
        /// </summary>
        protected override void Do_Validate(ApplicationList errors)
        {
            if (Solution.Selected_Plan == null)
            {
                return;
            }

            check_for_errors_in_plan(errors, Solution.Selected_Plan.FS0, "FS_0");

            if (Design.Meta.Is_Freq_Select_Enabled)
            {
                check_for_errors_in_plan(errors, Solution.Selected_Plan.FS1, "FS_1");
            }
        }

        /// <summary>
        /// Values below 0.001 are formatted in scientific notation with no decimals, others as a
        /// number with two decimals.
        /// </summary>
        private string calc_string_freq_error(double double_val)
        {
            if (double_val < 0.001)
            {
                return NumberFormatter.Format_Scientific(double_val, 0);
            }

            return NumberFormatter.Format_Number(double_val, 2);
        }

        /// <summary>
        /// Builds one message per used output pad whose error exceeds Max_Error. Pad 3 is checked
        /// only on 3-output parts, and pads not in Out_Clk mode are skipped. Pads 2, 3 and 9 must
        /// exist in the design.
        /// </summary>
        private string make_freq_plan_error_string(Si512xFreqSelectPlan plan, string freq_sel)
        {
            ReportBuilder string_builder = new ReportBuilder();
            Si512xDesign design = plan.Plan.Design;
            Si512xIOPin IO_PIN_2 = design.Config.IO_Pins.Find_By_Pad_Number(2);
            Si512xIOPin IO_PIN_3 = design.Config.IO_Pins.Find_By_Pad_Number(3);
            Si512xIOPin IO_PIN_9 = design.Config.IO_Pins.Find_By_Pad_Number(9);

            if (IO_PIN_2.Pin_Mode == Si512xIOPinMode.Out_Clk)
            {
                if (plan.Output_Pad_2 != null)
                {
                    if (plan.Output_Pad_2.Error > Max_Error)
                    {
                        string_builder.AppendFormat(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ": ({0}) Output Pad #{1} has an error of {2}.  The acceptable error rating is {3} or less.", new object[] { freq_sel, IO_PIN_2.Pin_Number, plan.Output_Pad_2.ToErrorString(), calc_string_freq_error(Max_Error) });
                    }
                }
            }

            if (IO_PIN_9.Pin_Mode == Si512xIOPinMode.Out_Clk)
            {
                if (plan.Output_Pad_9 != null)
                {
                    if (plan.Output_Pad_9.Error > Max_Error)
                    {
                        string_builder.AppendFormat(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ": ({0}) Output Pad #{1} has an error of {2}.  The acceptable error rating is {3} or less.", new object[] { freq_sel, IO_PIN_9.Pin_Number, plan.Output_Pad_9.ToErrorString(), calc_string_freq_error(Max_Error) });
                    }
                }
            }

            if (design.Meta.Is_3_Output && IO_PIN_3.Pin_Mode == Si512xIOPinMode.Out_Clk)
            {
                if (plan.Output_Pad_3 != null)
                {
                    if (plan.Output_Pad_3.Error > Max_Error)
                    {
                        string_builder.AppendFormat(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ": ({0}) Output Pad #{1} has an error of {2}.  The acceptable error rating is {3} or less.", new object[] { freq_sel, IO_PIN_3.Pin_Number, plan.Output_Pad_3.ToErrorString(), calc_string_freq_error(Max_Error) });
                    }
                }
            }

            return (string_builder.ToString());
        }

        /// <summary>
        /// Range checks on the selected plan; VCO, M, N, IO and Sel_Out are checked only when at
        /// least one pin is an output clock.
        /// </summary>
        private void check_for_errors_in_plan(ApplicationList errors, Si512xFreqSelectPlan selected_plan, string plan_number)
        {
            Si512xIOPinList pin_list = Design.Config.IO_Pins;
            // The VCO check compares against Fvco_Min/Fvco_Max, which depend on the SSON and SS
            // flags.
            if (pin_list.Any(p => p.Pin_Mode == Si512xIOPinMode.Out_Clk))
            {
                if (selected_plan.Fvco < Fvco_Min || selected_plan.Fvco > Fvco_Max)
                {
                    errors.Add_Auxiliary(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ":  The wanted frequency plan for {0} requires the VCO to be outside of the allowed range... VCO = {1}", new object[]
            {
                plan_number, 
                selected_plan.Fvco.ToFreqString(RationalFraction.FormatMode.Commas, RationalFraction.UnitDisplay.Hertz, 16)
            });
                }

                // A divider of -1 or 0 counts as not set and is never reported; the same rule
                // applies to the checks below.
                if (selected_plan.M != -1 && selected_plan.M != 0 && (selected_plan.M < M_Divider_Min || selected_plan.M > M_Divider_Max))
                {
                    errors.Add_Auxiliary(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ":  The wanted frequency plan for {0} requires the M divider to be outside of the allowed range...", new object[]
            {
                plan_number
            });                
                }

                if (selected_plan.N != -1 && selected_plan.N != 0 && (selected_plan.N < N_Divider_Min || selected_plan.N > N_Divider_Max))
                {
                    errors.Add_Auxiliary(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ":  The wanted frequency plan for {0} requires the N divider to be outside of the allowed range...", new object[]
            {
                plan_number
            });
                }

                if (selected_plan.IO_Divider != -1 && selected_plan.IO_Divider != 0 && (selected_plan.IO_Divider < IO_Div_Min || selected_plan.IO_Divider > IO_Div_Max))
                {
                    errors.Add_Auxiliary(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ":  The wanted frequency plan for {0} requires the IO divider to be outside of the allowed range...", new object[]
            {
                plan_number
            });
                }

                if (selected_plan.Sel_Out_Divider != -1 && selected_plan.Sel_Out_Divider != 0 && (selected_plan.Sel_Out_Divider < Sel_Out_Min || selected_plan.Sel_Out_Divider > Sel_Out_Max))
                {
                    errors.Add_Auxiliary(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ":  The wanted frequency plan for {0} requires the Sel_Out divider to be outside of the allowed range...", new object[]
            {
                plan_number
            });
                }
            }

            // Ref_Out is checked even when no pin is an output clock, since a Ref_Clk pad 2 sets
            // it from the reference divider.
            if (selected_plan.Ref_Out_Divider != -1 && selected_plan.Ref_Out_Divider != 0 && (selected_plan.Ref_Out_Divider < Ref_Out_Min || selected_plan.Ref_Out_Divider > Ref_Out_Max))
            {
                errors.Add_Auxiliary(DEFAULT_ERROR_MESSAGE_FROM_SOLVER + ":  The wanted frequency plan for {0} requires the Ref_Out divider to be outside of the allowed range...", new object[]
            {
                plan_number
            });
            }
        }

        protected override int Get_Version()
        {
            return Version;
        }

        /// <summary>
        /// Result of the M/N search; both values are zero until a valid pair is found, and callers
        /// treat zero as no solution.
        /// </summary>
        private class DividerPair
        {
            private BigInteger _MDivider;

            public BigInteger MDivider
            {
                get { return _MDivider; }
                set { _MDivider = value; }
            }

            private BigInteger _NDivider;

            public BigInteger NDivider
            {
                get { return _NDivider; }
                set { _NDivider = value; }
            }

            public DividerPair()
            {
                MDivider = BigInteger.Zero;
                NDivider = BigInteger.Zero;
            }
        }

        /// <summary>
        /// Pads split by their source, both lists starting empty.
        /// </summary>
        private class PinSourceLists
        {
            private List<Si512xIOPin> _from_pll;
            public List<Si512xIOPin> from_pll
            {
                get { return _from_pll; }
                private set { _from_pll = value; }
            }

            private List<Si512xIOPin> _from_input;
            public List<Si512xIOPin> from_input
            {
                get { return _from_input; }
                private set { _from_input = value; }
            }

            public PinSourceLists()
            {
                from_pll = new List<Si512xIOPin>();
                from_input = new List<Si512xIOPin>();
            }
        }

        /// <summary>
        /// Shared search state: Vco is the current candidate, LCM the seed of the requested
        /// outputs, and Vco_Dictionary the chosen VCO per Fpfd band (null when a band found none).
        /// </summary>
        private class VcoSearchState
        {
            private RationalFraction _Vco;

            public RationalFraction Vco
            {
                get { return _Vco; }
                set { _Vco = value; }
            }

            private RationalFraction _LCM;

            public RationalFraction LCM
            {
                get { return _LCM; }
                set { _LCM = value; }
            }

            private Dictionary<Si512xFreqPlan.OperationalPfd, RationalFraction> _Vco_Dictionary;

            public Dictionary<Si512xFreqPlan.OperationalPfd, RationalFraction> Vco_Dictionary
            {
                get { return _Vco_Dictionary; }
                set { _Vco_Dictionary = value; }
            }

            public VcoSearchState()
            {
                Vco_Dictionary = new Dictionary<Si512xFreqPlan.OperationalPfd, RationalFraction>();
            }
        }

        /// <summary>
        /// Wanted frequency and input frequency of each divider chain; a null target makes
        /// Find_Best_Divider_Value return zero for that chain.
        /// </summary>
        protected class TargetFrequencies
        {
            private RationalFraction _SELOUT_input_freq;

            public RationalFraction SELOUT_input_freq
            {
                get { return _SELOUT_input_freq; }
                set { _SELOUT_input_freq = value; }
            }

            private RationalFraction _REFOUT_input_freq;

            public RationalFraction REFOUT_input_freq
            {
                get { return _REFOUT_input_freq; }
                set { _REFOUT_input_freq = value; }
            }

            private RationalFraction _Target_CLK2A_freq;

            public RationalFraction Target_CLK2A_freq
            {
                get { return _Target_CLK2A_freq; }
                set { _Target_CLK2A_freq = value; }
            }

            private RationalFraction _Target_CLK1A_freq;

            public RationalFraction Target_CLK1A_freq
            {
                get { return _Target_CLK1A_freq; }
                set { _Target_CLK1A_freq = value; }
            }

            private RationalFraction _Target_CLK1B_freq;

            public RationalFraction Target_CLK1B_freq
            {
                get { return _Target_CLK1B_freq; }
                set { _Target_CLK1B_freq = value; }
            }

            public TargetFrequencies()
            {
            }
        }
        /// <summary>
        /// Inclusive lower and upper frequency bounds passed between the range helpers; both are
        /// null until assigned.
        /// </summary>
        private class VcoRange
        {
            private RationalFraction _Min;

            public RationalFraction Min
            {
                get { return _Min; }
                set { _Min = value; }
            }
            private RationalFraction _Max;

            public RationalFraction Max
            {
                get { return _Max; }
                set { _Max = value; }
            }

            public VcoRange()
            {
            }
        }
    }
}
