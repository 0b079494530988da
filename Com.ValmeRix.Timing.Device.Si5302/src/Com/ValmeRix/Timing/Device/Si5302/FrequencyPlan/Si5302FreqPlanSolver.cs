/*
 * Builds a divider plan for one design and then checks it. Do_Solve creates the plan and calls
 * Do_Solve_1, which fixes Fpfd and an input divider P for each assigned input. It then groups
 * outputs whose frequencies share a common Fid, picks Fvco from the top group or from the fastest
 * outputs, and hands out N dividers and per-output R dividers until the outputs or the N slots run
 * out. Outputs_Unassigned and Fid_Multiple_Groups are shared work lists that shrink as each N is
 * assigned. Solution.Fvco must be set before any N or R is derived from it. Do_Validate afterwards
 * checks each divider against its limits and that every clock's frequency is reproduced.
 */
using SimpleErrorBuilder = A.MultiLineText;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5302.Data;
using Com.ValmeRix.Timing.Device.Si5302.Misc;
using Com.ValmeRix.Timing.Device.Si5302.IO;
using System.Xml.Serialization;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.Si5302.FrequencyPlan
{
    /// <summary>
    /// Fills the base class's Solution with P, N and R dividers plus Fpfd and Fvco, and reports
    /// plan errors through Do_Validate.
    /// </summary>
    public class Si5302FreqPlanSolver
        : FreqPlanSolver<Si5302Design, EstimatedPowerSet, Si5302FreqPlan, Si5302EasyDUT>
    {
        public Si5302FreqPlanSolver(Si5302Design design) :
            base(design)
        {
        }

        /// <summary>
        /// Static and writable, so a change here alters what Get_Version returns for every solver
        /// instance.
        /// </summary>
        public static int Version = 1;

        /// <summary>
        /// Assigned at the start of each solve and used as the search range for the common
        /// quotients of the input frequencies.
        /// </summary>
        public RationalFraction Fpfd_Min { get; protected set; }
        public RationalFraction Fpfd_Max { get; protected set; }

        /// <summary>
        /// Assigned at the start of each solve; Calc_N_And_Fvco_Then_Assign_Fvco only accepts an
        /// Fvco inside this range, and Do_Validate reports a Solution.Fvco outside it.
        /// </summary>
        public RationalFraction Fvco_Min { get; protected set; }
        public RationalFraction Fvco_Max { get; protected set; }

        /// <summary>
        /// These are public instance fields, so a caller may replace them before solving; the solve
        /// and the validation both read these same objects.
        /// </summary>
        public FractionalDividerLimits P_Limits = new FractionalDividerLimits(48, 32, 1, (ulong)BigInteger.Pow(2, 16));
        public FractionalDividerLimits N_Limits = new FractionalDividerLimits(44, 32, 10, 4095);
        public FractionalDividerLimits R_Limits = new FractionalDividerLimits(25, 1, 2, (ulong)BigInteger.Pow(2, 25));

        /// <summary>
        /// Derived from the Fvco range and the N limits so that Fid = Fvco / N stays reachable for
        /// some permitted N; it bounds the grouping search.
        /// </summary>
        public RationalFraction Fid_Min { get; protected set; }
        public RationalFraction Fid_Max { get; protected set; }

        /// <summary>
        /// Starts as a copy of all assigned outputs, and Assign_N removes each output once it is
        /// given an N divider; the main loop ends when this is empty.
        /// </summary>
        protected List<IClockIndexedConfig> Outputs_Unassigned;
        /// <summary>
        /// Null when fewer than two distinct output frequencies exist; otherwise Assign_N removes
        /// the assigned group and strips its clocks from the other groups.
        /// </summary>
        protected MultipleGroupList Fid_Multiple_Groups;

        /// <summary>
        /// Read from the design each time, and used as the upper bound on both assigned and padding
        /// N dividers.
        /// </summary>
        protected int Max_Num_N { get { return Design.Meta.Max_Num_N_Dividers; } }

        /// <summary>
        /// Static factory that simply constructs a solver for the given design.
        /// </summary>
        public static Si5302FreqPlanSolver Create_Solver(Si5302Design design)
        {
            return new Si5302FreqPlanSolver(design);
        }

        /// <summary>
        /// Returns true for any part id.
        /// </summary>
        public static bool Is_Device_Supported(PartID part_id)
        {
            return true;
        }

        /// <summary>
        /// A fresh plan replaces any earlier Solution on each call, so results from a previous
        /// solve do not carry over.
        /// </summary>
        protected override void Do_Solve()
        {
            Solution = new Si5302FreqPlan(Design);

            try
            {
                Do_Solve_1();
            }

            finally
            {
                // Runs in finally, so the N dividers are trimmed even when Do_Solve_1 throws
                // partway through.
                Solution.N.ForEach(n => n.Trim());

            }
        }

        /// <summary>
        /// Keeps a strict order: Fpfd and P first, then Fvco through the first N assignment, then
        /// the remaining N and R dividers, then padding up to Max_Num_N.
        /// </summary>
        private void Do_Solve_1()
        {
            if (!Design.Is_Ready_To_Calculate_Plan())
            {
                throw new DesignNotReadyToCalculateFrequencyPlanException();
            }
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            // Read the input/ouput clocks to process...
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            IEnumerable<IClockIndexedConfig> input_clocks = Design.Meta.Assigned_Inputs().Cast<IClockIndexedConfig>();
            IEnumerable<IClockIndexedConfig> output_clocks = Design.Meta.Assigned_Outputs().Cast<IClockIndexedConfig>();
            // With no assigned inputs or no assigned outputs, no plan is built; an exception ends
            // the solve instead.
            if (input_clocks.Count() == 0 || output_clocks.Count() == 0)
            {
                // A plan is not needed...
                throw new Exception("No input(s) or output(s) clock has been enabled, thus, the Si5315 is unused. " +
                        "Installing dividers is unecessary.");
            }

            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            // Intialize input parameters...
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::

            Fpfd_Min = new RationalFraction(8000.0);
            Fpfd_Max = new RationalFraction(2048000.0);

            Fvco_Min = new RationalFraction(13.5E9);
            Fvco_Max = new RationalFraction(14.256E9);

            // Dividing the minimum Fvco by the largest N, and the maximum Fvco by the smallest N,
            // gives the widest Fid range that some N can reach.
            Fid_Min = RationalFraction.Divide(Fvco_Min, N_Limits.Max);
            Fid_Max = RationalFraction.Divide(Fvco_Max, N_Limits.Min);

            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            // Calculate Common Quotients from [N0]-dividers...
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            ClockCommonQuotients cq_fracs = input_clocks.Common_Quotients(Fpfd_Min, Fpfd_Max);
            Debug_Quotients(cq_fracs, 0, false, "Input PLL Dividers calculated to achieve Fpfd = [{0}...{1}] MHz",
                ((double?)(double)Fpfd_Min).To_MHz(3), ((double?)(double)Fpfd_Max).To_MHz(3));

            // When common quotients exist, the first one becomes Fpfd, and each P is the input
            // frequency divided by it; this branch does not test P against P_Limits.
            if (cq_fracs.Number_of_Quotients > 0)
            {
                // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
                // (1) Assign [N0]-dividers (P-dividers)...
                // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
                Solution.Fpfd = cq_fracs.Get_Quotient(0, 0);
                foreach (IClockIndexedConfig clock in input_clocks)
                {
                    Assign_P(RationalFraction.Divide(clock.Frequency, Solution.Fpfd), clock);
                }
            }
            else
            {
                // Fallback: when no input is below 1 MHz, Fpfd is 1 MHz. Otherwise it is the
                // lowest input frequency. For inputs of 25 MHz and 10 MHz this gives Fpfd = 1 MHz,
                // with P = 25 and 10.
                if (input_clocks.Count(c => c.Frequency < 1e6) == 0)
                {
                    Solution.Fpfd = new RationalFraction(1e6);
                }
                else
                {
                    Solution.Fpfd = input_clocks.Min(c => c.Frequency);
                }

                // Collects every unrealizable P before throwing, so one exception lists all
                // failing inputs.
                SimpleErrorBuilder se = new SimpleErrorBuilder();
                foreach (IClockIndexedConfig clock in input_clocks)
                {
                    Assign_P(RationalFraction.Divide(clock.Frequency, Solution.Fpfd), clock);
                    if (!P_Limits.Can_Store(Solution.P[clock.Index], DividerLimitCheckMode.FRACTION))
                    {
                        se.Add("Input divider 'P{0};' is unrealizable!", clock.Index);
                    }
                }
                if (se.Count > 0)
                {
                    throw new Exception("Could not arrive at a solution for the input dividers (P-dividers):\n  {0}".F(se.ToStringNL(" ")));
                }
            }
            OnDebugMessage("Fpfd is assigned -- Fpfd = {0} Hz", Solution.Fpfd.ToFreqString(RationalFraction.FormatMode.FOR_HUMANS, RationalFraction.HOL.WITH, 16));

            // Copied so that removing assigned outputs leaves the design's own output list
            // untouched.
            Outputs_Unassigned = new List<IClockIndexedConfig>(output_clocks);

            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            // Group [N]-dividers to enforce Fid = Fvco / [N]
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            Debug_Unassigned_Outputs("Output clocks before applying optimization algorithm:");
            // Grouping needs at least two distinct output frequencies. With a single frequency the
            // list stays null, and the else branch below assigns every output at once.
            if (Outputs_Unassigned.Select(c => c.Frequency).Distinct().Count() >= 2)
            {
                Fid_Multiple_Groups = FreqUtils.Find_Common_Multiple_Groups(
                    FreqUtils.CommonMode.TARGET_FIDS_MODE,
                    Outputs_Unassigned, Fid_Min, Fid_Max, 1, 2, 1000, 0, null);
                Debug_Multiples(Fid_Multiple_Groups, true, "Groupings of outputs with common-fractional divider frequencies in range Fid=[{0}..{1}] MHz:",
                    ((double?)(double)Fid_Min).To_MHz(3), ((double?)(double)Fid_Max).To_MHz(3));
            }
            else
            {
                Fid_Multiple_Groups = null;
            }
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            // (2) Assign [N]-dividers. If the outputs can be grouped by a
            //     common Fid = Fvco / N, the top group is assigned first,
            //     otherwise the outputs with the highest frequency are
            //     assigned with Calc_And_Assign_N_And_R.
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            if (Fid_Multiple_Groups != null && Fid_Multiple_Groups.Count > 0)
            {
                // The winning group's common multiple becomes Fid, which fixes Fvco; its N and the
                // R of each member follow from that.
                MultipleGroup top_grp = Top_Fid_Group();
                OnDebugMessage("Start to assign N divider for freq group with Fid = {0}", top_grp.Multiple);
                Debug_Multiple_Group(top_grp);
                RationalFraction n = Calc_N_And_Fvco_Then_Assign_Fvco(top_grp.Multiple);
                Assign_N_And_Calc_And_Assign_R(n, top_grp);
            }
            else
            {
                // With no groups, twice the highest output frequency is passed as the Fid target
                // for choosing Solution.Fvco. All outputs at that highest frequency then share one
                // N and R computed from that Fvco. When the group list is null every output has
                // this frequency, so all are assigned here and the loop below never reads the null
                // list.
                RationalFraction max_freq = Outputs_Unassigned.Max(c => c.Frequency);

                OnDebugMessage("Top frequency of outputs_unassigned is: '{0}' mhz.", max_freq);

                RationalFraction fvco_min = new RationalFraction(2, 1);
                RationalFraction n_min = RationalFraction.Multiply(max_freq, fvco_min);
                RationalFraction n = Calc_N_And_Fvco_Then_Assign_Fvco(n_min);

                var top_clocks = Outputs_Unassigned.Where(c => c.Frequency == max_freq).ToArray();
                Calc_And_Assign_N_And_R(top_clocks);
            }
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            // (3) Assign [N]-dividers for the remaining output clocks...
            // ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: ::::: :::
            while (Solution.N.Count < Max_Num_N && Outputs_Unassigned.Count > 0)
            {
                // Each pass assigns one N, using either the best remaining group or the single
                // fastest unassigned output. Outputs left over when the N slots are full get no
                // divider, and Do_Validate reports them.
                OnDebugMessage("Loop: Solution.N.Count = {0}", Solution.N.Count);
                MultipleGroup grp = Top_Fid_Group();
                if (grp != null)
                {
                    OnDebugMessage("Start to assign N divider for freq group with Fid = {0}", grp.Multiple);
                    Debug_Multiple_Group(grp);
                    RationalFraction Fid = grp.Multiple;
                    // Fvco is fixed by now, so N follows directly. For example, Fvco = 14 GHz and
                    // Fid = 700 MHz give N = 20.
                    RationalFraction n = RationalFraction.Divide(Solution.Fvco, Fid);
                    Assign_N_And_Calc_And_Assign_R(n, grp);
                }
                else
                {
                    // Without a group, the fastest remaining output gets its own N, and its R is
                    // chosen by Calc_N_And_R.
                    IClockIndexedConfig output_clock = Outputs_Unassigned.OrderByDescending(c => c.Frequency).First();
                    OnDebugMessage("Start to assign N divider for {0} and unassigned output {1}", Solution.N.Count, output_clock);
                    Calc_And_Assign_N_And_R(output_clock);
                }
            }
            // Pads the divider list with empty entries until it holds Max_Num_N dividers.
            while (Solution.N.Count < Max_Num_N)
            {
                NDivider n = new NDivider() { Index = Solution.N.Count };
                Solution.N.Add(n);
            }
        }

        /// <summary>
        /// Sets Solution.Fvco to n times fid for an n that N_Limits accepts, starting from the
        /// smallest n that reaches the minimum Fvco and stepping n down. Each step size in factors
        /// is retried from that same start.
        /// </summary>
        private RationalFraction Calc_N_And_Fvco_Then_Assign_Fvco(RationalFraction fid)
        {
            // Find a reasonable value for n...
            RationalFraction n_req = RationalFraction.Divide(Fvco_Min, fid);
            // Rounding up keeps n times fid at or above Fvco_Min, so the downward search starts
            // inside or above the Fvco range.
            RationalFraction n = n_req.Ceiling();

            Solution.Fvco = RationalFraction.Multiply(n, fid);

            OnDebugMessage("Trying to find n between N={0} and Fvco={1} to avoid exactly Fvco_Min",
                n, Solution.Fvco.ToFreqString(RationalFraction.FormatMode.FOR_HUMANS, RationalFraction.HOL.WITH, 16));

            RationalFraction n_1 = n;

            // Worked case: fid = 5 GHz gives n = 3 and t = 15 GHz, above the maximum. Step 0.5
            // tries n = 2.5, t = 12.5 GHz, below the minimum, and stops. Step 0.25 tries n = 2.75,
            // t = 13.75 GHz, which is in range and is kept if N_Limits accepts it.
            double[] factors = { 0.5, 0.25, 0.2, 0.1, 0.05 };
            foreach (double factor in factors)
            {
                n = n_1;

                while (true)
                {
                    RationalFraction t = RationalFraction.Multiply(n, fid);
                    if (t >= Fvco_Min && t <= Fvco_Max)
                    {
                        if (N_Limits.Can_Store(n, DividerLimitCheckMode.FRACTION))
                        {
                            Solution.Fvco = t;
                            return n;
                        }
                    }

                    // Lowering n only lowers t, so once t drops below Fvco_Min this step size
                    // cannot succeed.
                    if (t < Fvco_Min) break;

                    n = RationalFraction.Minus(n, factor);
                }

            }

            // None of the attempts above were successful...
            Solution.Fvco = Fvco_Max;
            // When no step works, Fvco becomes the maximum and n is whatever fid requires.
            // N_Limits is not checked here, so Do_Validate reports it if n is out of range.
            return RationalFraction.Divide(Solution.Fvco, fid);
        }

        /// <summary>
        /// Stores P keyed by the clock, replacing any earlier value for that clock.
        /// </summary>
        protected void Assign_P(RationalFraction p, IClockIndexedConfig clock)
        {
            Solution.P[clock] = p;
            OnDebugMessage("Si5315FreqPlanSOlver.Assign_P(\"{0}\", {1})", clock.Suffix, p);
        }

        /// <summary>
        /// N must be assigned first, because Assign_N also sets the divider's Fid from
        /// Solution.Fvco.
        /// </summary>
        protected void Assign_N_And_Calc_And_Assign_R(RationalFraction n, MultipleGroup group)
        {
            Assign_N(n, group);
            Calc_And_Assign_R(group);
        }

        /// <summary>
        /// Assigns one N to every clock in the group, then updates the group list so that no clock
        /// can be chosen twice.
        /// </summary>
        protected void Assign_N(RationalFraction n, MultipleGroup group)
        {
            Assign_N(n, group.Clocks.Cast<IClockIndexedConfig>());

            Fid_Multiple_Groups.Remove(group);
            // Iterates over a copy because empty groups are removed from Fid_Multiple_Groups
            // inside the loop.
            foreach (var g in Fid_Multiple_Groups.ToList())
            {
                foreach (var c in group.Clocks)
                {
                    if (g.Has_Clock(c))
                    {
                        g.Remove(c);
                    }
                }
                // A group emptied by the removals can no longer be picked by Top_Fid_Group.
                if (g.Clocks.Count == 0)
                {
                    Fid_Multiple_Groups.Remove(g);
                }
            }
        }

        /// <summary>
        /// Adds a new divider to the plan for the given outputs and takes those outputs off the
        /// unassigned list.
        /// </summary>
        protected NDivider Assign_N(RationalFraction n, IEnumerable<IClockIndexedConfig> output_clocks)
        {
            NDivider nd = Solution.N.Add();
            nd.Outputs.AddRange(output_clocks.Cast<Si5302ClockOutputConfig>());
            nd.Value = n;
            // The divider's Fid is Fvco / N; for example, 14 GHz with N = 28 gives 500 MHz.
            nd.Fid = RationalFraction.Divide(Solution.Fvco, n);

            OnDebugMessage("Assigned N[{0}].Value = {1} MHz", nd.Index, nd.Value);

            // Snapshots the clocks so that removing them from Outputs_Unassigned cannot disturb a
            // lazily evaluated sequence.
            foreach (IClockIndexedConfig c in output_clocks.ToList())
            {
                IClockIndexedConfig tmp = c;
                bool ret = Outputs_Unassigned.Remove(tmp);
            }

            return nd;
        }

        /// <summary>
        /// Needs at least one clock. N and R come from the first clock alone, so every clock passed
        /// must share its frequency, as the callers ensure.
        /// </summary>
        protected void Calc_And_Assign_N_And_R(params IClockIndexedConfig[] clocks)
        {
            NAndR nr = Calc_N_And_R(clocks[0]);
            Assign_N(nr.N, clocks);
            foreach (IClockIndexedConfig clock in clocks)
            {
                Assign_R(nr.R, clock);
            }
        }

        /// <summary>
        /// Searches R in doubling steps from a low start, and keeps the first R for which N = Fvco
        /// / (R * f) fits N_Limits.
        /// </summary>
        protected NAndR Calc_N_And_R(IClockIndexedConfig clock)
        {
            RationalFraction n_lo = RationalFraction.Divide(
                    Solution.Fvco, RationalFraction.Multiply(N_Limits.Max, clock.Frequency));

            RationalFraction n_hi = RationalFraction.Divide(
                    Solution.Fvco, RationalFraction.Multiply(N_Limits.Min, clock.Frequency));

            // The starting R is the smallest value that keeps N at or below its maximum, rounded
            // down and then made even. For example, a value of 3 becomes 4.
            uint ni = (uint)n_lo.Floor();
            // Try to avoid R = 1 divider
            if (ni % 2 != 0)
            {
                ni = ni + 1;
            }
            uint n_high_r = (uint)n_hi.Ceiling();
            // Raises the start to the R minimum and caps the upper bound at the R maximum.
            if (ni < R_Limits.Min)
            {
                // R = 1 is not attainable
                ni = (uint)R_Limits.Min;
            }
            if (n_high_r > R_Limits.Max)
            {
                // R-divider to be maxed out...
                n_high_r = (uint)R_Limits.Max;
            }

            NAndR nr = null;

            // Expect to find a solution in the first few tries...

            // count possible runaway conditions...
            int count = 0;

            // R doubles each pass, so with a start of 4 the candidates are 4, 8, 16 and so on. For
            // Fvco = 14 GHz and f = 100 MHz these give N = 35, 17.5 and 8.75.
            for (RationalFraction r = ni; r <= n_high_r; r *= 2)
            {
                // A limit of 100000 passes stops the loop if the bound is never passed.
                if (++count > 100000)
                {
                    OnDebugMessage("Process X frequency is too low");
                    break;
                }
                RationalFraction n = RationalFraction.Divide(Solution.Fvco, RationalFraction.Multiply(r, clock.Frequency));
                // Only the first fitting pair is kept; later passes run but cannot replace it.
                if (N_Limits.Can_Store(n, DividerLimitCheckMode.FRACTION) && nr == null)
                {
                    nr = new NAndR() { N = n, R = new RationalFraction(r) };
                }
            }

            // With no R in range that gives a storable N, the output cannot be produced, and the
            // exception names the clock.
            if (nr == null)
            {
                throw new FrequencyPlanUnrealizableException("Output clock frequency [{0}] of {1} is unrealizable!",
                    clock.ToStringWithLabel(RationalFraction.FormatMode.FREQ_UNITS_WITH_PERIOD, RationalFraction.HOL.WITH, 16),
                     clock.Name);
            }
            return nr;
        }

        protected void Calc_And_Assign_R(MultipleGroup group)
        {
            Calc_And_Assign_R(group.Multiple, group.Clocks.Cast<IClockIndexedConfig>());
        }

        protected void Calc_And_Assign_R(RationalFraction fid, IEnumerable<IClockIndexedConfig> clocks)
        {
            foreach (IClockIndexedConfig clock in clocks)
            {
                // R is the group's Fid divided by the output frequency; for example, Fid = 500 MHz
                // and 125 MHz give R = 4.
                RationalFraction r = RationalFraction.Divide(fid, clock.Frequency);
                Assign_R(r, clock);
            }
        }

        /// <summary>
        /// Stores R keyed by the clock, replacing any earlier value.
        /// </summary>
        protected void Assign_R(RationalFraction r, IClockIndexedConfig clock)
        {
            Solution.R[clock] = r;
            OnDebugMessage("Assigned R[{0}] = {1}", clock.Suffix, r);
        }

        /// <summary>
        /// Writes the explanation followed by one debug line per unassigned output, or a single
        /// line when none are left.
        /// </summary>
        protected void Debug_Unassigned_Outputs(string explain)
        {
            OnDebugMessage("Outputs_Unassigned: {0}",
                explain);
            if (Outputs_Unassigned.Count == 0)
            {
                OnDebugMessage("   * No unassigned outputs -- all have been assigned...");
                return;
            }
            foreach (IClockIndexedConfig c in Outputs_Unassigned)
            {
                OnDebugMessage("   * {0}", c);
            }
        }

        /// <summary>
        /// Picks the group with the most clocks. Because the final OrderBy re-sorts all of those
        /// groups, the lowest Multiple wins, and the frequency-sum order only decides between
        /// groups with equal Multiples, since OrderBy keeps the earlier order on ties.
        /// </summary>
        public MultipleGroup Top_Fid_Group()
        {
            // Returns null on an empty list, which sends the main loop to its single-output
            // branch.
            if (Fid_Multiple_Groups.Count == 0) return null;

            int count_max = Fid_Multiple_Groups.Max(group => group.Clocks.Count);

            IEnumerable<MultipleGroup> max_groups = Fid_Multiple_Groups.Where(
                group => (group.Clocks.Count == count_max));
            if (max_groups.Count() == 1)
                return max_groups.First();

            max_groups =
                max_groups.OrderByDescending(group => group.Sum_of_Frequencies());

            if (max_groups.Count() == 1)
                return max_groups.First();

            max_groups = max_groups.OrderBy(group => group.Multiple);
            return max_groups.First();
        }

        /// <summary>
        /// Adds an error line for each failed check rather than stopping at the first one, so one
        /// validation reports every problem.
        /// </summary>
        protected override void Do_Validate(SimpleErrorBuilder errors)
        {
            // Validate Fvco
            if (Solution.Fvco < Fvco_Min ||
                Solution.Fvco > Fvco_Max)
            {
                errors.Add("Fvco = {0} is outside its operating range!",
                    Solution.Fvco.ToFreqString(RationalFraction.FormatMode.FOR_HUMANS, RationalFraction.HOL.WITH, 16));
            }

            // Validate N's
            foreach (NDivider n in Solution.N)
            {
                // Only dividers in use are range-checked, which keeps the padding entries from
                // producing errors. A non-empty string from Error means a limit failed.
                if (n.Is_Used)
                {
                    string check_n_str = N_Limits.Error(n.Value, DividerLimitCheckMode.FRACTION);
                    if (check_n_str != "")
                    {
                        errors.Add("Divider N{0} = {1} is {2}!", n.Index, n.Value, check_n_str);
                    }
                }
            }

            // Validate Ps
            foreach (Si5302ClockInputConfig input_clock in Design.Meta.Assigned_Inputs())
            {
                // Inputs without a stored P are skipped here and reported by the final loop
                // instead.
                RationalFraction p = (RationalFraction)Solution.P[input_clock];
                if (p != null)
                {
                    if (input_clock.Is_Enabled)
                    {
                        string check_p_str = P_Limits.Error(p, DividerLimitCheckMode.FRACTION);
                        if (check_p_str != "")
                        {
                            errors.Add("Divider {0} = {1} is {2}!", input_clock.Suffix, p, check_p_str);
                        }
                    }
                }
            }

            // Validate Rs
            foreach (Si5302ClockOutputConfig ic in Design.Meta.Assigned_Outputs())
            {
                RationalFraction r = (RationalFraction)Solution.R[ic];
                if (r != null && ic.Is_Enabled)
                {
                    // An odd R is reported unless it equals 1 and the R minimum is 1.
                    if (r % 2 != 0)
                    {
                        if (R_Limits.Min != 1 || r != 1)
                        {
                            errors.Add("Process {0} setup error: {1}",
                                        ic.Suffix, r.N);
                        }
                    }

                    string check_r_str = R_Limits.Error(r, DividerLimitCheckMode.FRACTION);
                    if (check_r_str != "")
                    {
                        errors.Add("Divider {0} = {1} is {2}!", ic.Suffix, r, check_r_str);
                    }
                }
            }

            // Verify that all clocks were found.
            foreach (Si5302ClockOutputConfig ic in Design.Meta.Assigned_Outputs())
            {
                // Outputs are matched to their N by name, so an output left over when the N slots
                // ran out is reported here.
                NDivider n = Solution.N.Find_By_Output_Name(ic.Name);
                if (n == null)
                {
                    errors.Add("Can't find division value for clock {0}", ic.Name);
                }
                else
                {
                    RationalFraction r = (RationalFraction)Solution.R[ic];
                    if (r == null)
                    {
                        errors.Add("*@ Can't find division r value for clock {0}", ic.Name);
                    }
                    else
                    {
                        // Recomputes the output as Fvco / N / R in rational arithmetic. For
                        // example, 14 GHz / 28 / 4 = 125 MHz must equal the requested frequency.
                        RationalFraction f = RationalFraction.Divide(RationalFraction.Divide(Solution.Fvco, n.Value), r);
                        if (f != ic.Frequency)
                        {

                            errors.Add("Computed frequency for {0}, {1}, was less than the input frequency {2}.",
                                ic.Name, ic.Frequency.ToFreqString(RationalFraction.FormatMode.FOR_HUMANS,
                                RationalFraction.HOL.WITH, 16),
                                f.ToFreqString(RationalFraction.FormatMode.FOR_HUMANS,
                                RationalFraction.HOL.WITH, 16));
                        }
                    }
                }
            }

            // Verify that all input errors
            foreach (Si5302ClockInputConfig clock in Design.Meta.Assigned_Inputs())
            {
                RationalFraction p = Solution.P[clock];
                if (p == null)
                {
                    errors.Add("Can't find p value for clock {0}", clock.Name);
                    continue;
                }

                // An input is reproduced when Fpfd times P equals its frequency, for example 1 MHz
                // times 25 for a 25 MHz input.
                RationalFraction f = RationalFraction.Multiply(Solution.Fpfd, p);
                if (f != clock.Frequency)
                {
                    errors.Add("Computed frequency for {0}, {1}, was less than the input frequency {2}.",
                        clock.Name, clock.Frequency.ToFreqString(RationalFraction.FormatMode.FOR_HUMANS,
                        RationalFraction.HOL.WITH, 16),
                        f.ToFreqString(RationalFraction.FormatMode.FOR_HUMANS,
                        RationalFraction.HOL.WITH, 16));
                }
            }
        }

        #region VERSION MANAGEMENT
        /// <summary>
        /// Reports the static Version to the base class.
        /// </summary>
        protected override int Get_Version()
        {
            return Version;
        }
        #endregion VERSION MANAGEMENT

        /// <summary>
        /// Holds the N and R pair chosen for one output frequency by Calc_N_And_R.
        /// </summary>
        protected class NAndR
        {
            public RationalFraction N;
            public RationalFraction R;
        }
    }
}
