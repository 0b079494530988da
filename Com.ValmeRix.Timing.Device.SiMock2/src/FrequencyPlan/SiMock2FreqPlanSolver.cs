/*
 * Builds a frequency plan for a SiMock2Design and checks it afterwards. The constructor takes a
 * snapshot of the inputs and outputs that are in the plan and sets the default Fpfd and Fvco
 * bounds. Do_Solve creates a new SiMock2FreqPlan as Solution. Do_Design_Solve then builds the
 * common Fpfd quotients from the inputs and has SiMock2FreqPlannerForOutputDividers choose Fvco,
 * R, N and O. Solve_Fpfd_Px_M then picks Fpfd, M and each input's P from those quotients, so
 * Fpfd_Quotients must be set before it runs. Do_Validate checks the finished Solution against
 * every divider limit and records the actual output frequencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using A;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.USBXp.HW;
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    /// <summary>
    /// Overrides the base solver's Get_Version, Do_Solve and Do_Validate hooks, and reads the
    /// Design and Solution that the base type provides.
    /// </summary>
    [Serializable]
    public class SiMock2FreqPlanSolver : FreqPlanSolver<SiMock2Design, EstimatedPowerSet, SiMock2FreqPlan, SiMock2EasyDUT>
    {
        /// <summary>
        /// Static and writable, so any change applies to every solver through Get_Version.
        /// </summary>
        public static int Version = 6;
        /// <summary>
        /// Both lists are filled once in the constructor, so later changes to which clocks Config
        /// includes do not reach an existing solver.
        /// </summary>
        public List<SiMock2ClockInputConfig> Inputs { get; protected set; }
        public List<SiMock2ClockOutputConfig> Outputs { get; protected set; }

        /// <summary>
        /// Stays null when no input is in the plan, and Solve_Fpfd_Px_M throws in that case.
        /// </summary>
        private ClockCommonQuotients Fpfd_Quotients;

        public RationalFraction Fvco_Min { get; internal set; }
        public RationalFraction Fvco_Max { get; internal set; }
        public RationalFraction Fpfd_Min { get; internal set; }
        public RationalFraction Fpfd_Max { get; internal set; }
        /// <summary>
        /// These are public fields, so callers can replace a limit object. Solving and validation
        /// both read whatever object is here at the time.
        /// </summary>
        public IntegerDividerLimits P_Limits = new IntegerDividerLimits(1, 31);
        public SiMock2FractionalDividerLimits N_Limits = new SiMock2FractionalDividerLimits(RationalFraction.OA(10), RationalFraction.OA(255));
        public IntegerDividerLimits O_Limits = new IntegerDividerLimits(8, 255);
        public IntegerRDividerLimits R_Limits = new IntegerRDividerLimits(1, 63, 1);
        public SiMock2FractionalDividerLimits M_Limits = new SiMock2FractionalDividerLimits(RationalFraction.OA(10), RationalFraction.OA(255));

        public SiMock2FreqPlannerConfig Planner_Config
        {
            get
            {
                return Design.Planner_Config;
            }
        }
        public SiMock2Config Config
        {
            get
            {
                return Design.Config;
            }
        }
        #region Creation

        public static SiMock2FreqPlanSolver Create_Solver(SiMock2Design design)
        {
            return new SiMock2FreqPlanSolver(design);
        }
        /// <summary>
        /// Config and Inputs depend on the Design set by the base constructor. Override_Properties
        /// runs after the default bounds are assigned, so any value it sets replaces them.
        /// </summary>
        public SiMock2FreqPlanSolver(SiMock2Design design)
            : base(design)
        {
            Inputs = Config.Inputs.Find_Included_In_Freq_Plan().ToList();
            Outputs = Config.Outputs.Find_Included_In_Freq_Plan().ToList();

            // The Fpfd window is 10 MHz to 125 MHz and the Fvco window is 2.375 GHz to 2.625 GHz.
            Fpfd_Min = new RationalFraction(1e7);
            Fpfd_Max = new RationalFraction(1.25e8);
            Fvco_Min = new RationalFraction(2.375e9);
            Fvco_Max = new RationalFraction(2.625e9);

            Override_Properties();
        }
        #endregion
        /// <summary>
        /// Adds one range for each of the O values 8, 9 and 10, then one range that uses the N
        /// limits instead of a fixed O. Each range combines an Fvco bound, the divider and an R
        /// limit through RationalFraction.HZ. The four entries go through
        /// TimingUtils.Round_And_Merge_Frequency_Ranges before they are returned.
        /// </summary>
        public FrequencyRangeList Calc_Output_Freq_Ranges(SiMock2Design design)
        {
            var list = new FrequencyRangeList();

            foreach (int OD in new int[] { 8, 9, 10 })
            {
                var fmax = RationalFraction.HZ(
                    RationalFraction.HZ(Fvco_Min, RationalFraction.OA(OD)),
                    RationalFraction.OA(R_Limits.Max));
                var fmin = RationalFraction.HZ(
                    RationalFraction.HZ(Fvco_Max, RationalFraction.OA(OD)),
                    RationalFraction.OA(R_Limits.Min));
                // The value from Fvco_Min with the largest R is passed first, and the value from
                // Fvco_Max with the smallest R is passed second.
                list.Add(new HertzRangeDouble((double)RationalFraction.GA(fmax), (double)RationalFraction.GA(fmin)));
            }
            {
                var fmax = RationalFraction.HZ(
                    RationalFraction.HZ(Fvco_Min, N_Limits.Max),
                    RationalFraction.OA(R_Limits.Max));
                var fmin = RationalFraction.HZ(
                    RationalFraction.HZ(Fvco_Max, N_Limits.Min),
                    RationalFraction.OA(R_Limits.Min));
                list.Add(new HertzRangeDouble((double)RationalFraction.GA(fmax),
                                              (double)RationalFraction.GA(fmin)));
            }
            return TimingUtils.Round_And_Merge_Frequency_Ranges(list);
        }

        #region Solve

        protected override int Get_Version()
        {
            return Version;
        }

        /// <summary>
        /// Each solve replaces any earlier Solution. The finally block runs Finish on the N and O
        /// collections even when Do_Design_Solve throws part way, so dividers that were already
        /// assigned still get finished.
        /// </summary>
        protected override void Do_Solve()
        {
            Solution = new SiMock2FreqPlan(Design);
            try
            {
                Do_Design_Solve();
            }
            finally
            {
                if (Solution != null)
                { 
                    if (Solution.N != null)
                    {
                        Solution.N.Finish();
                    }
                    if (Solution.O != null)
                    {
                        Solution.O.Finish();
                    }
                }
            }
        }
        /// <summary>
        /// Order matters here. The readiness check comes first, then the Fpfd quotients, then the
        /// output dividers and the N bit fitting, and only after those the Fpfd, M and P selection,
        /// which needs Solution.Fvco.
        /// </summary>
        private void Do_Design_Solve()
        {
            if (!Design.Is_Ready_To_Calculate_Plan())
            {
                throw new DesignNotReadyToCalculateFrequencyPlanException();
            }
            // With no planned input this block is skipped and the output dividers are still
            // solved. Solve_Fpfd_Px_M then throws because Fpfd_Quotients is null.
            if (Inputs.Count > 0)
            {
                Fpfd_Quotients = FreqUtils.Common_Quotients(Inputs, Fpfd_Min, Fpfd_Max);
                Debug_Quotients(Fpfd_Quotients, FidSolveOrder.IGNORE, append_stats: false, prefix: "Q Fpfd: Range is {0} - {1}",
                    parameters: new object[] { Units.CZ((double)RationalFraction.GA(Fpfd_Min), 3),
                                               Units.CZ((double)RationalFraction.GA(Fpfd_Max), 3) });

                // A WZ of 0 aborts the solve, and the message names all planned inputs together
                // rather than a single one.
                if (Fpfd_Quotients.WZ == 0)
                {
                    throw new FrequencyPlanUnrealizableException("Input frequency '{0}' cannot be combined with the other input frequencies",
                        QGL.LZ(Inputs.Select(x => x.Name), ", "));
                }
            }

            // The divider planner gets this solver as well as the outputs, so it can read the
            // limits and bounds set above.
            var dcr = new SiMock2FreqPlannerForOutputDividers(Design, this, Outputs);
            var found = dcr.Find_Divider_Combinations();
            dcr.Debug_Combinations(found.Combinations);

            // Only the first combination is used. This relies on Find_Divider_Combinations
            // returning at least one.
            var prefexos = found.Combinations[0];

            // Fvco, R and the dividers are copied into Solution before ds.Exception is checked. A
            // failing calculation therefore still leaves its values in the plan for the finally
            // block in Do_Solve.
            var ds = dcr.Calculate_Fvco_And_Dividers(prefexos);
            Solution.Fvco = ds.Fvco;
            Solution.R = ds.R;
            foreach (var divider in ds.Dividers)
            {
                // Dividers are dispatched by Base_Name. Any name other than those of NDivider
                // and ODivider aborts the solve.
                if (divider.Base_Name == "N")
                {
                    // The cast goes through object because the divider's static type is not
                    // NDivider. A divider named "N" of another type throws InvalidCastException
                    // here.
                    Solution.N[divider.Index] = (NDivider)(object)divider;
                }
                else if (divider.Base_Name == new ODivider().Base_Name)
                {
                    Solution.O[divider.Index] = (ODivider)(object)divider;
                }
                else
                {
                    throw new Exception("Unexpected output divider type");
                }
            }

            // Only used N dividers are fitted. When Fit_Bits changes a value, the fitted value
            // stays in place and the difference is only logged through EPK.BZ.
            for (int n = 0; n < Solution.N.Count; n++)
            {
                if (Solution.N[n].Is_Used)
                {
                    var original_N = Solution.N[n].Value;
                    Solution.N[n].Value = N_Limits.Fit_Bits(Solution.N[n].Value);

                    if (original_N != Solution.N[n].Value)
                    {
                        EPK.BZ("Trouble fitting N value in bits: original is {0} ({1}), fitted to new value {2} ({3})", new object[] {
                            original_N, original_N.IF(10, false),
                            Solution.N[n].Value, Solution.N[n].Value.IF(10, false) });
                    }
                }
            }

            // This throws only after the dividers and the N fitting have been stored.
            if (ds.Exception != null)
            {
                throw ds.Exception;
            }

            Solve_Fpfd_Px_M();
        }
        /// <summary>
        /// Makes up to three passes, each over at most the first 1000 quotients in
        /// FidSolveOrder.IGNORE order, and stops at the first match. Pass one needs an Mscpll for
        /// which YZ holds and that M_Limits can store. Pass two takes any storable Mscpll. Pass
        /// three ignores resolution and stores Fit_Bits of Mscpll. A later pass runs only while
        /// Solution.M is still null.
        /// </summary>
        protected void Solve_Fpfd_Px_M()
        {
            IEnumerator<RationalFraction> enu;
            // With no input in the plan no Fpfd quotients were built, so there is no Fpfd to choose.
            if (Fpfd_Quotients == null)
            {
                throw new FrequencyPlanUnrealizableException("No input clock is included in the frequency plan");
            }
            //First try to find an Fpfd that gives an integer M divider
            foreach (var fpfd in Fpfd_Quotients.Enumerate(FidSolveOrder.IGNORE).Take(1000))
            {
                var Fscpll = fpfd;
                // Every pass derives Mscpll from the same Solution.Fvco, so only the choice of
                // Fpfd differs between candidates.
                var Mscpll = RationalFraction.HZ(Solution.Fvco, Fscpll);
                if (Mscpll.YZ() && M_Limits.Can_Store(Mscpll))
                {
                    Calc_And_Assign_Fpfd_M_Plan(Fscpll, Mscpll, Mscpll);
                    break;
                }
            }

            //Then accept any M divider the limits can store
            if (Solution.M == null)
            {
                using (enu = Fpfd_Quotients.Enumerate(FidSolveOrder.IGNORE).Take(1000).GetEnumerator())
                {
                    while (enu.MoveNext())
                    {
                        var fpfd = enu.Current;
                        var Mscpll = RationalFraction.HZ(Solution.Fvco, fpfd);
                        if (M_Limits.Can_Store(Mscpll))
                        {
                            Calc_And_Assign_Fpfd_M_Plan(fpfd, Mscpll, Mscpll);
                            break;
                        }
                    }
                }
            }

            //Not every rational fraction will fit within a divider that has limited resolution,
            //so ignore the resolution and fit the M divider into the available bits
            if (Solution.M == null)
            {
                using (enu = Fpfd_Quotients.Enumerate(FidSolveOrder.IGNORE).Take(1000).GetEnumerator())
                {
                    while (enu.MoveNext())
                    {
                        var fpfd = enu.Current;
                        var Mscpll = RationalFraction.HZ(Solution.Fvco, fpfd);
                        if (M_Limits.Can_Store(Mscpll, DividerLimitCheckMode.IGNORE_RESOLUTION))
                        {
                            // The fitted value becomes M, but the unfitted Mscpll is kept as
                            // M_Desired. Do_Validate later compares the M recomputed from Fvco and
                            // Fpfd against that desired value.
                            Calc_And_Assign_Fpfd_M_Plan(fpfd, M_Limits.Fit_Bits(Mscpll), Mscpll);
                            break;
                        }
                    }
                }
            }

            // Reaching here means none of the up to 3000 candidates checked could be stored, even
            // with resolution ignored.
            if (Solution.M == null)
            {
                throw new FrequencyPlanUnrealizableException("Frequency Plan Solver cannot interpret fractional Mxtal");
            }
        }
        /// <summary>
        /// Stores Fpfd, M and M_Desired together, then derives every input's P from the same Fpfd,
        /// so P always matches the chosen Fpfd.
        /// </summary>
        private void Calc_And_Assign_Fpfd_M_Plan(RationalFraction fpfd, RationalFraction m, RationalFraction m_desired)
        {
            Solution.Fpfd = fpfd;
            Solution.M = m;
            Solution.M_Desired = m_desired;
            OnDebugMessage("Using Fpfd = {0} and M = {1}", fpfd.ToFreqString(), m.ToDividerString());
            Calc_And_Assign_P(fpfd);
        }
        /// <summary>
        /// Each P comes from the input frequency and fpfd through RationalFraction.HZ. P_Limits are
        /// not checked here, and Do_Validate reports any out-of-range P.
        /// </summary>
        protected void Calc_And_Assign_P(RationalFraction fpfd)
        {
            foreach (var input in Inputs)
            {
                var Px = RationalFraction.HZ(input.Frequency, fpfd);
                Solution.P[input] = Px;
                OnDebugMessage("P{0} input divider is set to {1}", input.Suffix, Px);
            }
        }

        /// <summary>
        /// Numbers the solutions from 1 in enumeration order, writing each Number before printing
        /// it.
        /// </summary>
        private void Print_Possible_Solutions(IEnumerable<PossibleSolution> Solutions, string prefix)
        {
            OnDebugMessage("{0} Out Possible Solutions:", prefix);
            int number = 0;
            foreach (var solution in Solutions)
            {
                solution.Number = ++number;
                Print_Possible_Solution(solution);
            }
        }
        private void Print_Possible_Solution(PossibleSolution solution)
        {
            // The Attn line sums Fid over used N dividers only, and Num Int P counts the non-null
            // P values for which IZ holds.
            var used = solution.Plan.N.Where(x => x.Is_Used);
            OnDebugMessage("PSLN {0}", solution.Number);
            OnDebugMessage("  Fvco   = {0}", solution.Plan.Fvco.ToFreqString());
            OnDebugMessage("  Fpfd   = {0}", solution.Plan.Fpfd.ToFreqString());
            OnDebugMessage("  Mscpll = {0}", solution.Plan.M.ToDividerString());
            OnDebugMessage("  Num Int P  = {0}", solution.Plan.P.Count(x => x != null && x.IZ()));
            OnDebugMessage("  Attn       = {0}", Units.CZ(used.Sum(x => (double)RationalFraction.GA(x.Fid))));
        }


        /// <summary>
        /// Pairs a divider value NO with its R value.
        /// </summary>
        protected class OutputDividers
        {
            public RationalFraction NO;
            public RationalFraction R;
        }
        /// <summary>
        /// Holds a candidate plan with counts of its integer dividers, outputs and P values. The
        /// counts are filled by Finish.
        /// </summary>
        protected class PossibleSolution
        {
            private int _Number;
            private SiMock2FreqPlan _Plan;
            private int _Num_Integer_P;
            private int _Num_Integer_Dividers;
            private int _Num_Integer_Outputs;

            public int Number { get { return _Number; } set { _Number = value; } }
            public SiMock2FreqPlan Plan { get { return _Plan; } set { _Plan = value; } }
            public int Num_Integer_P { get { return _Num_Integer_P; } private set { this._Num_Integer_P = value; } }
            public int Num_Integer_Dividers { get { return _Num_Integer_Dividers; } private set { this._Num_Integer_Dividers = value; } }
            public int Num_Integer_Outputs { get { return _Num_Integer_Outputs; } private set { this._Num_Integer_Outputs = value; } }

            /// <summary>
            /// A divider is counted when its Value is non-null and YZ holds, and each such divider
            /// adds its number of outputs. A second call adds to the divider and output counts
            /// again, while Num_Integer_P is overwritten.
            /// </summary>
            public void Finish()
            {
                foreach (var divider in Plan.N_O)
                {
                    if (divider.Value != null)
                    {
                        if (divider.Value.YZ())
                        {
                            Num_Integer_Dividers++;
                            Num_Integer_Outputs += divider.Outputs.Count();
                        }
                    }
                }
                Num_Integer_P = Plan.P.Count(x => x != null && x.YZ());
            }
        }
        /// <summary>
        /// Returns true only when P_Limits can store the P that this input would get at the given
        /// fpfd, computed the same way as in Calc_And_Assign_P.
        /// </summary>
        protected bool Is_Px_Valid(IClockConfig input, RationalFraction fpfd)
        {
            var Px = RationalFraction.HZ(input.Frequency, fpfd);
            if (!P_Limits.Can_Store(Px))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Gives callers in this assembly access to Do_Validate.
        /// </summary>
        internal void Validate(MultiLineText errors)
        {
            Do_Validate(errors);
        }
        /// <summary>
        /// Appends one message to errors for each problem found and does not throw for limit
        /// failures. It needs a solved plan, because Fvco and Fpfd are read without null checks.
        /// Each call also adds an actual frequency to Solution.Output_Frequencies for every output
        /// that has a divider and an R.
        /// </summary>
        protected override void Do_Validate(MultiLineText errors)
        {
            var M_actual = RationalFraction.HZ(Solution.Fvco, Solution.Fpfd);
            if (M_actual != Solution.M_Desired)
            {
                errors.WA("Mscpll divider {0} is smaller than the frequency plan intended divider {1}", M_actual.ToDividerString(), Solution.M.ToDividerString());
            }
            foreach (var input in Inputs)
            {
                var Px = Solution.P[input];
                // An input with no P is reported once and skips the frequency check below.
                if (Px == null)
                {
                    errors.WA("P{0} input divider has not been initialized", input.Name);
                    continue;
                }
                var fvco = RationalFraction.MZ(RationalFraction.HZ(Solution.Fvco, Solution.M_Desired), Px);
                if (fvco != input.Frequency)
                {
                    errors.WA("P{0} input divider lowers the clock frequency below the desired value {1}<{2}",
                        input.Name, input.Frequency.ToFreqString(), fvco.ToFreqString());
                }

            }
            // The bounds are inclusive, so an Fvco exactly at Fvco_Min or Fvco_Max passes.
            if (Solution.Fvco < Fvco_Min
                ||
                Solution.Fvco > Fvco_Max)
            {
                errors.WA("VCO frequency {0} is out of bounds",
                       Solution.Fvco.ToFreqString());
            }
            foreach (var N in Solution.N)
            {
                if (N.Is_Used)
                {
                    var err = N_Limits.Error(N.Value);
                    // An empty string from Error means the value is within limits, and any other
                    // text is copied into the message.
                    if (err != "")
                    {
                        errors.WA("N{0} divider {1} has error {2}",
                            N.Index, N.Value, err);
                    }
                }
            }
            foreach (var O in Solution.O)
            {
                if (O.Is_Used)
                {
                    var err = O_Limits.Error(O.Value);
                    if (err != "")
                    {
                        errors.WA("O{0} divider {1} has error {2}",
                            O.Index, O.Value, err);
                    }
                }
            }
            foreach (var input in Inputs)
            {
                var P = Solution.P[input];
                // P and R limits are checked only for enabled clocks that have a value.
                if (P != null && input.Is_Enabled)
                {
                    var err = P_Limits.Error(P);
                    if (err != "")
                    {
                        errors.WA("P{0} divider {1} has error {2}",
                            input.Suffix, P, err);
                    }
                }
            }
            foreach (var output in Outputs)
            {
                var R = Solution.R[output];
                if (R != null && output.Is_Enabled)
                {
                    var err = R_Limits.Error(R);
                    if (err != "")
                    {
                        errors.WA("R{0} divider {1} has error {2}",
                            output.Suffix, R, err);
                    }
                }
            }
            if (Solution.M != null)
            {
                var err = M_Limits.Error(Solution.M);
                if (err != "")
                {
                    errors.WA("The input divider {0} has error {1}",
                        Solution.M, err);
                }
            }
            foreach (var output in Outputs)
            {
                // Picks the N or O divider from Solution.N_O whose Outputs include this output. A
                // missing divider or a missing R skips the frequency calculation for that output.
                var NO = QGL.ZZ(Solution.N_O, x => x.Outputs.Contains(output));
                if (NO == null)
                {
                    errors.WA("Output {0} has no divider, internal solution error", output.User_Name);
                    continue;
                }
                var R = Solution.R[output];
                if (R == null)
                {
                    errors.WA("Output {0} has no frequency, internal solution error", output.User_Name);
                    continue;
                }

                // The actual frequency is derived from Fvco, the divider value and R in that
                // order.
                var out_freq = RationalFraction.HZ(RationalFraction.HZ(Solution.Fvco, NO.Value), R);

                var actual_out_freq = new FreqPlanOutputFrequency(output, out_freq);
                Solution.Output_Frequencies.Add(actual_out_freq);

                // Reports only when the Error of the recorded output frequency exceeds 0.02.
                if (actual_out_freq.Error > 0.02)
                {
                    errors.WA("Output {0} should be {1} but is {2} instead which is {3}% too low",
                        output.User_Name,
                        output.Frequency.ToFreqString(),
                        out_freq.ToFreqString(),
                        2d);
                }

            }
        }

        #endregion


    }
}
