/*
 * Plans the dividers for a clock device in which outputs pass through internal dividers driven by
 * a VCO, and then through R dividers on each output. Find_Divider_Combinations must run first. It
 * reads the derived class's divider and Fvco limits and takes outputs fixed to a divider. It
 * groups the other outputs by a common multiple frequency (Fid), greedily picks the fewest groups
 * that cover them, and returns every combination of that many groups that covers them all.
 * Calculate_Fvco_And_Dividers then takes one combination, chooses Fvco, splits off clocks whose R
 * would be too large, assigns each group to a divider and computes each output's R. The limits,
 * base names and Result from the first call are shared with the second, and Solution holds the
 * state of the latest calculation.
 */
using FidSolveOrder = A.FidSolveOrder;
using CloneMode = Com.ValmeRix.Timing.Device.Misc.CloneDepth;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    /// <summary>
    /// Base class for all frequency planners of devices that have R output dividers
    /// and normal internal dividers (not pre-dividers like DSPLL devices).
    /// </summary>
    public abstract class FreqPlannerForOutputDividers<TDesign, TSolver, TOutput>
        where TDesign : ISingleDeviceDesignWithPlan
        where TSolver : IFreqPlanSolverWithDebug
        where TOutput : IDesignClockOutputConfig
    {
        public readonly TDesign Design;
        /// <summary>
        /// Only outputs flagged Include_In_Freq_Plan are kept, so every later count and check
        /// ignores the other outputs.
        /// </summary>
        public readonly List<TOutput> Outputs;
        public readonly TSolver Solver;

        /// <summary>
        /// Returned by Find_Divider_Combinations and also kept in Result, which
        /// Calculate_Fvco_And_Dividers requires and Find_Divider reads to skip manually assigned
        /// dividers.
        /// </summary>
        public class DividerCombinationsResult
        {
            public PossibleDividerCombinationsList Combinations;
            public List<OutputDivider<TDesign, TOutput>> Manually_Assigned_Dividers;
        }

        /// <summary>
        /// Each possible divider divides this frequency.
        /// A future individual divider may have a restriction that means it can only
        /// divide some of the frequencies. In that case the frequencies its not in can
        /// be placed in another option.
        /// </summary>
        public class PossibleDividerMultipleGroup
        {
            /// <summary>
            /// Fid and Clocks both read through this group, so replacing it (as
            /// Adjust_Output_Groups does with a clone) changes both at once.
            /// </summary>
            public MultipleGroup Fid_CMG;
            public string Base_Name;
            /// <summary>
            /// A null Index means the group is not tied to a specific divider, and Find_Divider
            /// searches for a free divider instead.
            /// </summary>
            public int? Index;
            public RationalFraction Fid { get { return Fid_CMG.Multiple; } }
            public ClockConfigList Clocks { get { return Fid_CMG.Clocks; } }
            public string Clock_Names { get { return Clocks.Select(x => x.Name).CommaJoin(); } }
            /// <summary>
            /// Empty when Index is null, so unpinned groups have no name in messages.
            /// </summary>
            public string Name { get { return Index.HasValue ? Base_Name + Index.ToString() : string.Empty; } }
        }

        /// <summary>
        /// Each entry is one set of divider groups that together cover all clocks.
        /// </summary>
        public class PossibleDividerCombinationsList : List<IList<PossibleDividerMultipleGroup>> { }

        /// <summary>
        /// Set only at the end of Find_Divider_Combinations, after every check has passed;
        /// Calculate_Fvco_And_Dividers throws while it is still null.
        /// </summary>
        protected DividerCombinationsResult Result { get; private set; }

        public class DividerSolution
        {
            public RationalFraction Fvco;
            public DividerList R;
            public List<OutputDivider<TDesign, TOutput>> Dividers;
            public Exception Exception; // null unless there was a problem
        }

        /// <summary>
        /// Replaced on each Calculate_Fvco_And_Dividers call; Find_Divider, Calc_Divider_Value and
        /// Calc_And_Assign_R read its Fvco, Dividers and R.
        /// </summary>
        protected DividerSolution Solution;

        protected IntegerRDividerLimits R_Limits { get; private set; }
        protected List<string> Divider_Base_Names { get; private set; }
        protected Dictionary<string, IDividerLimits> Divider_Limits { get; private set; }
        protected List<OutputDivider<TDesign, TOutput>> All_Dividers { get; private set; }

        /// <summary>
        /// Lowest and highest Fid searched, set by Find_Divider_Combinations from all divider base
        /// names and reused by Adjust_Output_Groups for its own searches.
        /// </summary>
        private RationalFraction Min_Divide;
        private RationalFraction Max_Divide;

        /// <summary>
        /// Used only for the first common-multiple search over all unassigned outputs; the later
        /// searches use fixed modes.
        /// </summary>
        protected virtual FreqUtils.CommonMode Common_Multiple_Search_Mode
        {
            get { return FreqUtils.CommonMode.MaySatisfyOnlyTwoPlusClocks; }
        }

        public FreqPlannerForOutputDividers(TDesign design, TSolver solver, IEnumerable<TOutput> outputs)
        {
            Design = design;
            Solver = solver;
            Outputs = outputs.Where(x => x.Include_In_Freq_Plan).ToList();
        }

        public DividerCombinationsResult Find_Divider_Combinations()
        {
            // Base names keep the order in which they first appear in the divider list, and
            // Find_Divider tries them in that order when choosing a free divider.
            All_Dividers = Create_Available_Dividers().ToList();
            Divider_Base_Names = All_Dividers.Select(x => x.Base_Name).Distinct().ToList();
            R_Limits = Get_R_Limits();

            Divider_Limits = new Dictionary<string, IDividerLimits>();
            foreach (string bn in All_Dividers.Select(x => x.Base_Name).Distinct())
            {
                Divider_Limits[bn] = Limits_For_Divider(bn);
            }

            /*
             * Find the max range of possible divides, based on divider base names.
             */
            Dictionary<string, RationalFraction> min_div_for_ufd = new Dictionary<string, RationalFraction>();
            Dictionary<string, RationalFraction> max_div_for_ufd = new Dictionary<string, RationalFraction>();

            // For each base name, a Fid bound falls back to the Fvco limits when the override
            // returns null. For example, Fvco_Min 4000 with divider max 100 gives 40, and Fvco_Max
            // 5000 with divider min 10 gives 500.
            foreach (var ufd in Divider_Base_Names)
            {
                min_div_for_ufd[ufd] = Fid_Min(ufd);
                if (min_div_for_ufd[ufd] == null)
                {
                    min_div_for_ufd[ufd] = RationalFraction.Divide(Fvco_Min(), Divider_Limits[ufd].Max);
                }

                max_div_for_ufd[ufd] = Fid_Max(ufd);
                if (max_div_for_ufd[ufd] == null)
                {
                    max_div_for_ufd[ufd] = RationalFraction.Divide(Fvco_Max(), Divider_Limits[ufd].Min);
                }
            }
            // The search range is the union over all base names: the smallest of the minimums and
            // the largest of the maximums.
            Min_Divide = min_div_for_ufd.Values.Min();
            Max_Divide = max_div_for_ufd.Values.Max();

            /*
             * Find the outputs that are fixed to a specific divider.
             */
            Dictionary<IDesignClockOutputConfig, DividerName?> fixed_dividers = new Dictionary<IDesignClockOutputConfig, DividerName?>();
            // Keyed by each divider's Key(), so every divider starts with an empty list even if no
            // output is fixed to it.
            Dictionary<DividerName, List<TOutput>> divider_outputs = new Dictionary<DividerName, List<TOutput>>();
            foreach (var d in All_Dividers)
            {
                divider_outputs[d.Key()] = new List<TOutput>();
            }

            foreach (TOutput o in Outputs)
            {
                DividerName? dn = Fixed_Divider_For_Output(o);
                if (dn != null)
                {
                    // Fails early if the derived class pins an output to a divider that does not
                    // exist, instead of failing later at the dictionary lookup.
                    if (All_Dividers.FirstOrDefault(x => x.Base_Name == dn.Value.Prefix && x.Index == dn.Value.Index) == null)
                    {
                        throw new InternalErrorException(
                            "Clock '{0}' is assigned to divider '{1}', "
                            + "but an associated clock divider with that name was not found.", o.Name, dn);
                    }
                    divider_outputs[dn.Value].Add(o);
                }
                fixed_dividers[o] = dn;
            }

            // Outputs with no fixed divider; only these take part in the common-multiple grouping
            // and the covering checks below.
            List<TOutput> garbage_outputs = Outputs.Where(x => !fixed_dividers[x].HasValue).ToList();

            List<OutputDivider<TDesign, TOutput>> Manually_Assigned_Dividers = new List<OutputDivider<TDesign, TOutput>>();
            foreach (var d in All_Dividers)
            {
                var outputs = divider_outputs[d.Key()];
                if (outputs.Any())
                {
                    // These divider objects are the ones built in this call.
                    // Calculate_Fvco_And_Dividers builds new ones, and Find_Divider recognises
                    // manual dividers again by base name and index.
                    d.Is_Manually_Assigned = true;
                    d.Outputs.AddRange(outputs);
                    Manually_Assigned_Dividers.Add(d);
                }
            }

            var distinct_garbage_out_frequencies = garbage_outputs.Select(x => x.Frequency).Distinct();

            MultipleGroupList cm_groups;

            // A shared multiple needs at least two different frequencies; with fewer, the list
            // starts empty and the loop below builds groups one frequency at a time.
            if (distinct_garbage_out_frequencies.Count() >= 2)
            {
                cm_groups = FreqUtils.Find_Common_Multiple_Groups(Common_Multiple_Search_Mode, garbage_outputs.Cast<IClockConfig>(),
                   Min_Divide, Max_Divide, 1, R_Limits.Modulo, Max_Fid_Common_Multiples(), Fid_Solve_Order(), null);
                Solver.Debug_Multiples(cm_groups, true, "Complete Multiple Groups for Every Divider for divides {0} to {1}",
                     Min_Divide.ToFreqString(), Max_Divide.ToFreqString());
            }
            else
            {
                cm_groups = new MultipleGroupList();
                Solver.OnDebugMessage("Not enough non-dedicated divider outputs to make cm (complete multiple) groups for all devider types");
            }
            /*
             * Creates cm groups for the frequencies not yet covered by any group.
             */
            foreach (var divfreq in distinct_garbage_out_frequencies)
            {
                // Frequencies already covered by some group are skipped, so only the missing ones
                // get their own single-frequency groups.
                if (cm_groups.Any(mg => mg.Clocks.Any(c => c.Frequency == divfreq)))
                {
                    continue;
                }

                var clocks_at_divfreq = garbage_outputs.Where(x => x.Frequency == divfreq);
                var mult_groups = FreqUtils.Find_Common_Multiple_Groups(
                    FreqUtils.CommonMode.MaySatisfyOnlyOneClock,
                    clocks_at_divfreq.Cast<IClockConfig>(), Min_Divide, Max_Divide, 1, R_Limits.Modulo,
                    Max_Fid_Synthesized_Common_Multiples(), Fid_Solve_Order(), null);
                Solver.Debug_Multiples(mult_groups, true, "Complete Multiple Groups for '{0}' MHz for divides {1} to {2}",
                    divfreq.ToFreqString(), Min_Divide.ToFreqString(),
                    Max_Divide.ToFreqString());

                cm_groups.AddRange(mult_groups);
            }

            // The greedy loop removes groups from this shallow copy, while cm_groups stays whole
            // for the combination search and the error listing below.
            MultipleGroupList top_fid_groups = (MultipleGroupList)cm_groups.Clone(CloneMode.Shallow);
            /*
             * Find the smallest set of cm groups that can cover all the clocks.
             */
            List<MultipleGroup> selected_cm_groups = new List<MultipleGroup>();
            while (top_fid_groups.Count > 0)
            {
                // The number of groups selected is capped at the dividers not fixed by the user.
                // For example, with 4 dividers and 1 manual divider, if 3 groups are already
                // selected and groups still remain, the plan needs more dividers than exist, and
                // this throws.
                if (selected_cm_groups.Count == (All_Dividers.Count - Manually_Assigned_Dividers.Count))
                {
                    List<string> gss = new List<string>();
                    gss.Add(Ran_Out_Of_Dividers_Explanation());
                    gss.Add("");
                    gss.Add("Dividers available : " + All_Dividers.Count);
                    gss.Add("");
                    int cmgi = 0;
                    foreach (MultipleGroup cm_group in cm_groups)
                    {
                        if (cm_group.Clocks.Count > 0)
                        {
                            gss.Add("CMG Grp " + (++cmgi) + (" @ " + cm_group.Multiple.ToFreqString()));
                            foreach (IClockConfig cc in cm_group.Clocks.OrderBy(x => x.Name))
                            {
                                gss.Add("    " + cc.ToStringWithLabel());
                            }
                        }
                    }
                    // The listing is cut after 18 lines and followed by a count of non-empty
                    // groups and advice; "even" is added when R_Limits.Modulo is 2.
                    const int max_output_lines_before_trunc = 18;
                    string les;

                    if (gss.Count > max_output_lines_before_trunc)
                    {
                        string les2 = R_Limits.Modulo == 2 ? " even" : "";
                        les = gss.Take(max_output_lines_before_trunc).CommaJoin(Environment.NewLine)
                             + Environment.NewLine + Environment.NewLine + "... etc."
                             + Environment.NewLine + "Unique CMG groups in range :  "
                             + cm_groups.Count(x => x.Clocks.Count > 0)
                             + Environment.NewLine + Environment.NewLine + "Source Freq and Divider selection may be improved."
                            + " Total possible outputs forwarded to the Frequency planner contains duplicates components of" + les2
                            + " frequency and/or Specify modifications to adjust the frequency of the clock to render the frequency more IC friendly";

                    }
                    else
                    {
                        les = gss.CommaJoin(Environment.NewLine) + Environment.NewLine;
                    }
                    var fpunx = new FrequencyPlanUnrealizableException(les);
                    throw fpunx;
                }
                // Greedy step: Top_Fid_Group picks the group with the most clocks.
                // Remove_Group_And_Related_Groups then drops it and the groups it treats as
                // related, until none are left.
                MultipleGroup mg = Top_Fid_Group(Fid_Solve_Order(), top_fid_groups);
                selected_cm_groups.Add(mg);
                top_fid_groups.Remove_Group_And_Related_Groups(mg);
            }
            // The size of the greedy cover becomes N, the number of groups in each combination
            // that is tried.
            int min_first_divide_number = selected_cm_groups.Count;
            int required_divides_count = min_first_divide_number + Manually_Assigned_Dividers.Count;
            Solver.OnDebugMessage("Min number of divider frequencies (Fid) needed to cover all clocks : {0} ({1} selected from grid + {2} manually assigned)",
                required_divides_count, min_first_divide_number, Manually_Assigned_Dividers.Count);

            int max_divide_number;
            int min_divide_number;
            // With no unassigned outputs nothing was selected, and both bounds are 0, so only
            // groups with no clocks would pass the filter below.
            if (selected_cm_groups.Count == 0)
            {
                max_divide_number = min_divide_number = 0;
            }
            else
            {
                max_divide_number = selected_cm_groups.Max(x => x.Clocks.Count);
                min_divide_number = selected_cm_groups.Min(x => x.Clocks.Count);
            }

            // Lazy filter: only groups whose clock count lies between the smallest and largest
            // counts in the greedy cover are candidates for combinations.
            var clocks_at_valid_divides = cm_groups.Where(mg => mg.Clocks.Count >= min_divide_number
                && mg.Clocks.Count <= max_divide_number);

            /*
             * Groups for the manually assigned dividers; they are added to every combination
             * so that they are not dropped later on.
             */
            List<PossibleDividerMultipleGroup> divider_outputs_in_divgroup = new List<PossibleDividerMultipleGroup>();
            if (Manually_Assigned_Dividers.Count > 0)
            {
                List<string> manual_errors = new List<string>();
                foreach (var d in Manually_Assigned_Dividers)
                {
                    // All clocks on a manual divider must share one multiple; the first group
                    // found is used as that divider's Fid group.
                    var manual_groups = FreqUtils.Find_Common_Multiple_Groups(FreqUtils.CommonMode.MustSatisfyAllClocks,
                        d.Outputs.Cast<IClockConfig>(), Min_Divide, Max_Divide, 1, R_Limits.Modulo,
                        Max_Fid_Common_Multiples(), Fid_Solve_Order(), null);
                    if (manual_groups.Count == 0)
                    {
                        manual_errors.Add(string.Format("Divider {0} : {1}", d.Name,
                            d.Outputs.Select(x => x.User_Name).CommaJoin()));
                    }
                    else
                    {
                        divider_outputs_in_divgroup.Add(new PossibleDividerMultipleGroup
                        {
                            Fid_CMG = manual_groups[0],
                            Base_Name = d.Base_Name,
                            Index = d.Index
                        });
                    }
                }
                // Errors from all manual dividers are collected first, so a single exception lists
                // every failing divider.
                if (manual_errors.Count > 0)
                {
                    string even_text = R_Limits.Modulo == 2 ? " even" : "";
                    throw new Exception("Clocks assigned to the same divider need to share a common multiple of"
                        + even_text + " divides within the divider range." + Environment.NewLine
                        + manual_errors.CommaJoin(Environment.NewLine));
                }
            }

            var dividers_grid = new PossibleDividerCombinationsList();
            if (clocks_at_valid_divides.Count() > 0)
            {
                // A combination is kept only if its groups together cover every unassigned output.
                // For example, with outputs A, B and C and N = 2, the groups {A,B} and {C} are
                // kept, and so are {A,B} and {B,C}, but {C} and {B,C} cover only 2 outputs and are
                // dropped.
                foreach (var combo in clocks_at_valid_divides.Combinations_Of_N_Items(min_first_divide_number))
                {
                    HashSet<IClockConfig> hs = new HashSet<IClockConfig>();
                    foreach (var divider_group in combo)
                    {
                        divider_group.Clocks.ForEach(x => hs.Add(x));
                    }
                    if (hs.Count == garbage_outputs.Count)
                    {
                        /*
                         * When just adding combinations of cm groups we do not specify a startup
                         * divider base name and index. We expect that the init divider list
                         * will choose one of them for us.
                         * BUT, we do want to include the divider groups we may already have started
                         * with so that they are not dropped.
                         */
                        List<PossibleDividerMultipleGroup> divider_group_list = new List<PossibleDividerMultipleGroup>();
                        foreach (var p in combo)
                        {
                            var pdmg = new PossibleDividerMultipleGroup { Fid_CMG = p, Index = null };
                            divider_group_list.Add(pdmg);
                        }
                        divider_group_list.AddRange(divider_outputs_in_divgroup);
                        dividers_grid.Add(divider_group_list);
                    }
                }
            }
            else
            {
                // With no candidate groups, the plan has a single combination that holds only the
                // manually assigned groups.
                List<PossibleDividerMultipleGroup> divider_group_list
                    = new List<PossibleDividerMultipleGroup>(divider_outputs_in_divgroup);
                dividers_grid.Add(divider_group_list);
            }

            var divider_exceptions = new List<string>();
            // Checks only the first combination. If the outputs on one supply index fall into more
            // than one of its groups, they are reported together.
            foreach (var dd in Outputs.Select(x => x.Supply_Index).Distinct())
            {
                var dd_c = Outputs.Where(x => x.Supply_Index == dd);
                if (dividers_grid[0].Where(x => dd_c.Any(c => x.Clocks.Contains(c))).Count() > 1)
                {
                    divider_exceptions.Add(dd_c.Where(x => x.Include_In_Freq_Plan)
                        .Select(x => x.User_Name).CommaJoin(" and "));
                }
            }
            if (divider_exceptions.Any())
            {
                string nr_string = R_Limits.Modulo == 2 ? " even" : "";
                throw new FrequencyPlanUnrealizableException(
                    "Clock output groups connected to the same supply need to share a common multiple of"
                    + nr_string + " divides.  Change the desired frequency and/or control supply logic configuration.",
                    divider_exceptions);

            }
            // Result is stored only after every exception path above has been passed.
            Result = new DividerCombinationsResult
            {
                Combinations = dividers_grid,
                Manually_Assigned_Dividers = Manually_Assigned_Dividers
            };
            return Result;

        }

        /// <summary>
        /// Writes each combination, numbered from 1, with the Fid and clock names of each of its
        /// groups.
        /// </summary>
        public void Debug_Combinations(PossibleDividerCombinationsList n_divider_combinations)
        {
            Solver.OnDebugMessage("Divide Combinations");
            int i = 0;
            foreach (var dc in n_divider_combinations)
            {
                Solver.OnDebugMessage("  -- Combo {0}", ++i);
                foreach (var ufd in dc)
                {
                    Solver.OnDebugMessage("        Groups with Fid {0} : tha may include '{1}'", ufd.Fid, ufd.Clock_Names);
                }
            }
        }

        /// <summary>
        /// Captures planning failures in Solution.Exception instead of throwing them, so a caller
        /// can try another combination. Only the missing-Result check throws directly.
        /// </summary>
        public DividerSolution Calculate_Fvco_And_Dividers(IList<PossibleDividerMultipleGroup> divider_combo)
        {
            if (Result == null)
            {
                throw new Exception("Find techical divides needs to be called before Calculate_Dividers");
            }

            try
            {
                Solution = new DividerSolution();
                // New dividers and R dividers are created on each call, so assignments made for an
                // earlier combination do not carry over.
                Solution.Dividers = Create_Available_Dividers().ToList();
                Solution.R = Create_Available_R_Dividers();
                Solution.Fvco = Select_Fvco(divider_combo);
                // May append new groups to divider_combo, which is the caller's list, so the loop
                // below runs over them as well.
                Adjust_Output_Groups(Solution.Fvco, divider_combo);

                /*
                 * Now knowing Fvco, we know the divider frequencies Fid for
                 * the divider.
                 * Also now making assignments of frequencies to dividers and
                 * choosing the specific divider based on frequency and divider_base_name.
                 */

                int divider_index = 0;

                // Count is read again on each pass, so groups added by Adjust_Output_Groups are
                // given dividers too.
                while (divider_index < divider_combo.Count)
                {
                    var divider = Find_Divider(divider_combo[divider_index]);
                    Calc_And_Assign_R(divider);

                    ++divider_index;
                }
            }
            catch (Exception u)
            {
                Solution.Exception = u;
            }

            return Solution;
        }

        #region Methods device derived classs need to implement

        /// <summary>
        /// Called at the start of both public methods. Find_Divider treats a divider with any
        /// outputs as taken, so dividers for a new solution need empty Outputs to be seen as
        /// available.
        /// </summary>
        protected abstract IEnumerable<OutputDivider<TDesign, TOutput>> Create_Available_Dividers();
        /// <summary>
        /// Returns the limits of the dividers with the given base name.
        /// The device frequency planner uses the divider_base_names in order to
        /// make sets of possible divider divides.
        /// 
        /// For devices that only have one divider type (single-divider-device)
        /// then just make the single divider base name be "" (empty string)
        /// </summary>
        protected abstract IDividerLimits Limits_For_Divider(string divider_base_name);

        /// <summary>
        /// Picks between the largest and the smallest multiple in Top_Fid_Group, and is passed to
        /// every common-multiple search.
        /// </summary>
        protected abstract FidSolveOrder Fid_Solve_Order();
        /// <summary>
        /// Fvco limits, used together with the divider limits to define the range of
        /// possible divides when Fid_Min/Fid_Max return null:
        ///     MinDiv = FvcoMin/(Divider_Limits.Max)
        ///     MaxDiv = FvcoMax/(Divider_Limits.Min)
        /// </summary>
        protected abstract RationalFraction Fvco_Min();
        /// <summary>
        /// The pair bounds every Fvco chosen in Select_Fvco and Adjust_Fvco_Min.
        /// </summary>
        protected abstract RationalFraction Fvco_Max();
        /// <summary>
        /// Min and Max bound R values; Modulo is passed as the step to the multiple searches, and a
        /// value of 2 adds "even" to error text.
        /// </summary>
        protected abstract IntegerRDividerLimits Get_R_Limits();
        protected abstract string Ran_Out_Of_Dividers_Explanation();
        /// <summary>
        /// Used when a divider value was found but no divider remained to take it.
        /// </summary>
        protected abstract string No_More_Dividers_Explain(RationalFraction divider_value);
        #endregion

        #region these methods can be overridden by derived class if necessary

        protected virtual DividerList Create_Available_R_Dividers()
        {
            // One R divider for each output in the design config; Calc_And_Assign_R fills it,
            // indexed by output.
            return new DividerList(Design.Config.Outputs);
        }

        /// <summary>
        /// By default no output is fixed, so all outputs go through the common-multiple grouping.
        /// </summary>
        protected virtual DividerName? Fixed_Divider_For_Output(TOutput output)
        {
            return null;
        }

        /// <summary>
        /// Returning null makes Find_Divider_Combinations derive the bound from Fvco_Min and the
        /// divider's maximum.
        /// </summary>
        protected virtual RationalFraction Fid_Min(string divider_base_name)
        {
            return null;
        }
        protected virtual RationalFraction Fid_Max(string divider_base_name)
        {
            return null;
        }
        /// <summary>
        /// Upper limit on multiples passed to the full-group and manual-divider searches; the
        /// per-frequency search uses Max_Fid_Synthesized_Common_Multiples instead.
        /// </summary>
        protected virtual int Max_Fid_Common_Multiples()
        {
            return 100;
        }
        protected virtual int Max_Fid_Synthesized_Common_Multiples()
        {
            return 100;
        }

        /// <summary>
        /// Returns the group with the most clocks, ordered by the preferred Fid order.
        /// </summary>
        /// <param name="prefered_fid"></param>
        /// <param name="cm_groups"></param>
        /// <returns></returns>
        protected virtual MultipleGroup Top_Fid_Group(FidSolveOrder prefered_fid,
            IEnumerable<MultipleGroup> cm_groups)
        {
            // An empty input gives null instead of failing in Max below.
            if (cm_groups.Count() == 0)
            {
                return null;
            }
            int max_clock_made = cm_groups.Max(x => x.Clocks.Count);

            // Among groups tied on clock count, Max order takes the largest multiple and every
            // other order takes the smallest.
            var mg_for_their_top_mult = cm_groups.Where(x => x.Clocks.Count == max_clock_made);

            switch (prefered_fid)
            {
                case FidSolveOrder.Max:
                    mg_for_their_top_mult = mg_for_their_top_mult.OrderByDescending(x => x.Multiple);
                    break;
                default:
                    mg_for_their_top_mult = mg_for_their_top_mult.OrderBy(x => x.Multiple);
                    break;
            }

            var mg = mg_for_their_top_mult.First();
            return mg;
        }

        #endregion

        #region Default VCO selection
        /// <summary>
        /// Selects Fvco based on max frequency of clocks from divider
        /// </summary>
        /// <param name="divider_combo"></param>
        /// <returns></returns>
        protected virtual RationalFraction Select_Fvco(IList<PossibleDividerMultipleGroup> divider_combo)
        {
            /*
             * Outputs above the range of the fractional dividers decide the
             * divider group that Fvco is based on.
             */
            TOutput max_freq_switched = Outputs.Where(x => x.Frequency >= Max_Frac_Fout()
                ).OrderByDescending(x => x.Frequency).FirstOrDefault();
            PossibleDividerMultipleGroup divider_group;
            if (max_freq_switched != null)
            {
                divider_group = divider_combo.Single(x => x.Clocks.Contains(max_freq_switched));
            }
            else
            {
                Func<PossibleDividerMultipleGroup, bool> valid_divider_group = delegate (PossibleDividerMultipleGroup dmg)
                {
                    // Groups pinned to an integer-only divider are avoided when possible. If no
                    // other group is left, the group with the most clocks is used anyway.
                    if (dmg.Index.HasValue && Divider_Limits[dmg.Base_Name].Integer_Only)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                };
                divider_group = divider_combo.Where(valid_divider_group).OrderByDescending(
                    x => x.Clocks.Count).FirstOrDefault();
                if (divider_group == null)
                {
                    divider_group = divider_combo.OrderByDescending(
                    x => x.Clocks.Count).FirstOrDefault();
                }

            }
            RationalFraction max_freq = Outputs.Max(x => x.Frequency);
            // The lower Fvco bound is raised first, so the fastest output can still be reached
            // through an integer or fractional divide.
            RationalFraction fvco_min = Adjust_Fvco_Min(Fvco_Min(), Fvco_Max(), max_freq);
            RationalFraction fid = divider_group.Fid;
            // Fvco is first set to Fid times the integer value of fvco_min/Fid. For example,
            // fvco_min 5000 and Fid 1000 give 5 and Fvco 5000.
            RationalFraction div_l = RationalFraction.Divide(fvco_min, fid);
            RationalFraction md = RationalFraction.Multiply(fid, div_l.To_iVal());
            if (md < fvco_min || md > Fvco_Max())
            {
                // Fid times the exact ratio equals fvco_min, so when the integer multiple falls
                // outside the range, Fvco is simply the adjusted minimum.
                md = RationalFraction.Multiply(fid, div_l);
            }
            return md;
        }
        #endregion

        #region optional overrides
        protected virtual void Adjust_Output_Groups(RationalFraction fvco, IList<PossibleDividerMultipleGroup> divider_combo)
        {
            /*
             * There is a check in main find divides loop that makes sure there are
             * only outputs connected to dependent supply that share common multiples.
             *
             * But for edge cases it may now still occur that a set of clocks
             * has no common multiple within the range of possible out divides.
             * This function moves such clocks into a divider group of their own.
             */
            foreach (var divider_group in divider_combo.ToList())
            {
                // A clock is out of range when Fid divided by its frequency exceeds R_Limits.Max.
                // For example, Fid 1000 with a clock of 1 and R max 500 gives 1000, so it is out
                // of range.
                List<IDesignClockOutputConfig> clocks_out_of_range = new List<IDesignClockOutputConfig>();
                List<IDesignClockOutputConfig> clocks_multiple_ok = new List<IDesignClockOutputConfig>();

                foreach (var clock in divider_group.Clocks.Cast<IDesignClockOutputConfig>())
                {
                    if (RationalFraction.Divide(divider_group.Fid, clock.Frequency) > (double)R_Limits.Max)
                    {
                        clocks_out_of_range.Add(clock);
                    }
                    else
                    {
                        clocks_multiple_ok.Add(clock);
                    }
                }
                if (clocks_out_of_range.Any())
                {
                    // Clocks on one supply index may not end up split, some in range and some not,
                    // so a mixed split on any supply throws.
                    foreach (var conns in clocks_out_of_range.Select(x => x.Supply_Index).Distinct())
                    {

                        var cc1 = clocks_out_of_range.Where(x => x.Supply_Index == conns).Select(x => x.Name).CommaJoin();
                        var cc2 = clocks_multiple_ok.Where(x => x.Supply_Index == conns).Select(x => x.Name).CommaJoin();
                        if (!string.IsNullOrEmpty(cc1) && !string.IsNullOrEmpty(cc2))
                        {
                            var e = new FrequencyPlanUnrealizableException(
                                "Clocks wherein some are out of multiple-of range... '{0}' vs. '{1}'",
                                    cc1, cc2);


                            throw e;
                        }
                    }
                    string clocks_not_mult_of = clocks_out_of_range.Select(x => x.Name).CommaJoin();
                    string clocks_mult_of = clocks_multiple_ok.Select(x => x.Name).CommaJoin();
                    /*
                     * If a clock is user-assigned then it may be incompatible with another user assigned
                     * clock. There is no way of fixing this so we simply notify...
                     */
                    if (divider_group.Index.HasValue)
                    {
                        throw new FrequencyPlanUnrealizableException(
                            "Clock sets '{0}' vs. '{1}' require a common multiple unrealizable with the pre-fixed divider '{2}'"
                            , clocks_not_mult_of, clocks_mult_of, divider_group.Name);
                    }
                    // Moving clocks needs one more group; once the combination already has as many
                    // groups as there are dividers, no divider would be left for it.
                    if (divider_combo.Count
                        >= All_Dividers.Count)
                    {
                        string e = "Clock sets {0} vs. {1} require a common multiple unavailable with any remaining divider";

                        throw new FrequencyPlanUnrealizableException(e, clocks_not_mult_of, clocks_mult_of);

                    }

                    // The multiple group is shared with the other combinations, so the clocks
                    // are taken out of this combination's own copy of it.
                    divider_group.Fid_CMG = divider_group.Fid_CMG.Clone();
                    foreach (var c in clocks_out_of_range)
                    {
                        divider_group.Clocks.Remove(c);
                    }

                    var mg = FreqUtils.Find_Common_Multiple_Groups(FreqUtils.CommonMode.MustSatisfyAllClocks,
                              clocks_out_of_range.Cast<IClockConfig>(), Min_Divide, Max_Divide,
                              1, R_Limits.Modulo, Max_Fid_Common_Multiples(), Fid_Solve_Order(), null);
                    // The out-of-range clocks get their own unpinned group, using the first
                    // multiple that satisfies all of them.
                    PossibleDividerMultipleGroup n_divider_group = new PossibleDividerMultipleGroup() { Fid_CMG = mg[0] };

                    divider_combo.Add(n_divider_group);
                }
            }
        }

        private OutputDivider<TDesign, TOutput> Find_Divider(PossibleDividerMultipleGroup mg)
        {
            OutputDivider<TDesign, TOutput> divider = null;
            RationalFraction div_value = null;

            // Pinned path: the group names a divider by a non-empty base name and an index. A
            // group with an empty base name takes the free search below, even if it has an index.
            if (!string.IsNullOrEmpty(mg.Base_Name) && mg.Index != null)
            {
                divider = Solution.Dividers.Find(x => x.Base_Name == mg.Base_Name && x.Index == mg.Index);
                if (divider == null)
                {
                    throw new Exception("Specified indexed base divider not found.");
                }
                IDividerLimits dl = Divider_Limits[divider.Base_Name];
                if (dl.Integer_Only)
                {
                    // An integer-only divider needs Fvco/Fid to be a whole number; a fraction
                    // cannot be stored, so this throws.
                    if (!(RationalFraction.Divide(Solution.Fvco, mg.Fid)).Is_iVal())
                    {
                        const string fmt = "One or more outputs requires a divider value that equates to an integer but the Fvco calculated produces a non-integer (ie. a fraction) divider value. The clocks are : {0}.  The divider that does not work for these clocks is: {1}";


                        throw new FrequencyPlanUnrealizableException(fmt, mg.Clock_Names, divider.Name);
                    }
                }
                div_value = Calc_Divider_Value(mg, dl);
                if (div_value == null)
                {
                    const string fmt_range = "No divider value within the divider range was found for the clocks : {0}.  The divider that does not work for these clocks is: {1}";

                    throw new FrequencyPlanUnrealizableException(fmt_range, mg.Clock_Names, divider.Name);
                }
            }
            else
            {
                // Free path: each base name is tried in order. The first name that has both a
                // value in range and a divider with no outputs that is not manually assigned is
                // used.
                foreach (var divider_base_name in Divider_Base_Names)
                {
                    var divider_limits = Divider_Limits[divider_base_name];

                    div_value = Calc_Divider_Value(mg, divider_limits);
                    if (div_value != null)
                    {
                        divider = Solution.Dividers.Find(x => x.Base_Name == divider_base_name && x.Outputs.Count == 0
                            && !Result.Manually_Assigned_Dividers.Any(m => m.Base_Name == x.Base_Name && m.Index == x.Index));
                        if (divider != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (divider == null)
            {
                // No divider value fits the range. The cause is found by comparing with max_fout =
                // Fvco_Max / smallest fractional divider / R_Limits.Min; for example, 5000 / 10 /
                // 1 gives 500.
                if (div_value == null)
                {
                    RationalFraction dmin = Min_Frac_Divider_Value();
                    RationalFraction max_fout = RationalFraction.Divide(RationalFraction.Divide(Fvco_Max(), dmin),
                        R_Limits.Min.toRatFrac());
                    RationalFraction max_out_freq = Outputs.Max(x => x.Frequency);
                    IClockConfig clock_out_max = mg.Clocks.OrderByDescending(x => x.Frequency).First();

                    if (clock_out_max.Frequency > max_fout)
                    {
                        if (clock_out_max.Frequency == max_out_freq)
                        {
                            const string fmt2 = "{0} is over the maximum frequency that the smallest fractional divider ({1}) can produce.    A deeper clock configuration change may be required";

                            throw new FrequencyPlanUnrealizableException(fmt2,
                                clock_out_max.ToStringWithLabel(), dmin);
                        }

                        const string fmt3 = "{0} is over the maximum output frequency of {1} for Fvco {2} (maximum desired frequency {3}).    A deeper clock configuration change may be required";

                        throw new FrequencyPlanUnrealizableException(fmt3,
                            clock_out_max.ToStringWithLabel(),
                            max_fout.ToFreqString(RationalFraction.FormatMode.Exact),
                            Solution.Fvco.ToFreqString(RationalFraction.FormatMode.Exact),
                            max_out_freq.ToFreqString(RationalFraction.FormatMode.Exact));
                    }
                    if (max_out_freq > max_fout)
                    {
                        const string fmt5 = "{0} : One or more clocks require that they be drawn from the same output, but the maximum desired frequency is above the maximum for that output buffer ({1} vs. {2}).";
                        throw new FrequencyPlanUnrealizableException(fmt5,
                            clock_out_max.ToStringWithLabel(),
                            Solution.Fvco.ToFreqString(RationalFraction.FormatMode.Exact),
                            max_out_freq.ToFreqString(RationalFraction.FormatMode.Exact));
                    }
                    throw new FrequencyPlanUnrealizableException("No divider value is available for the clocks : {0}", mg.Clock_Names);
                }
                else
                {
                    throw new FrequencyPlanUnrealizableException(No_More_Dividers_Explain(div_value));
                }
            }
            // Adding outputs marks this divider as taken for later Find_Divider calls in the same
            // solution.
            divider.Outputs.AddRange(mg.Clocks.Cast<TOutput>());
            divider.Value = div_value;
            // The divider's real Fid comes from the value found, so it can be Fid times a modulo
            // when Calc_Divider_Value had to scale.
            divider.Fid = RationalFraction.Divide(Solution.Fvco, div_value);

            Solver.OnDebugMessage("Divider {0} chosen for listed output(s), output Fid = {1}",
                divider.Name, divider.Value);

            return divider;
        }

        private RationalFraction Calc_Divider_Value(PossibleDividerMultipleGroup mg, IDividerLimits limits)
        {
            // Tries Fvco/Fid divided by 1 to 10, using the first value in range. For example, Fvco
            // 10000 and Fid 500 give 20; if the limits stop at 12, modulo 2 gives 10, and the
            // divider's Fid becomes 1000.
            for (ulong modulo = 1; modulo <= 10; modulo++)
            {
                RationalFraction actual_divider = RationalFraction.Divide(
                    RationalFraction.Divide(Solution.Fvco, mg.Fid), modulo.toRatFrac());
                if (limits.Can_Store(actual_divider, DividerLimitCheckMode.RangeOnly))
                {
                    return actual_divider;
                }
            }
            return null;
        }
        protected virtual void Calc_And_Assign_R(OutputDivider<TDesign, TOutput> divider)
        {
            foreach (TOutput o in divider.Outputs)
            {
                // R is the divider's Fid over the output frequency; for example, 1000 over 125
                // gives R = 8.
                RationalFraction t = RationalFraction.Divide(divider.Fid, o.Frequency);
                Solution.R[o] = t;
                Solver.OnDebugMessage("Output {0} requires output divider R = {1}", o.Suffix, t);
            }
        }
        protected virtual RationalFraction Min_Frac_Divider_Value()
        {
            RationalFraction min_divider = null;
            // Only limits that allow fractions count; if every divider is integer-only, the result
            // is null.
            foreach (var lim in Divider_Limits.Values.Cast<IDividerLimits>())
            {
                if (lim.Integer_Only)
                {
                    continue;
                }
                if (min_divider == null || lim.Min < min_divider)
                {
                    min_divider = lim.Min;
                }
            }
            return min_divider;
        }
        protected virtual RationalFraction Max_Frac_Fout()
        {
            /*
             * This function is ONLY used in Select_Fvco() above.
             */
            return RationalFraction.Divide(RationalFraction.Divide(Fvco_Max(),
                Min_Frac_Divider_Value()), R_Limits.Min.toRatFrac());
        }
        /// <summary>
        /// Lists integer divides from each integer divider's minimum up to, but not including, the
        /// smallest fractional minimum. For example, integer limits 4 to 100 with a fractional
        /// minimum of 10 give 4 to 9.
        /// </summary>
        protected virtual IEnumerable<RationalFraction> Integer_Only_Divide_Values()
        {
            RationalFraction dmin = Min_Frac_Divider_Value();

            HashSet<RationalFraction> return_hashset = new HashSet<RationalFraction>();
            foreach (IDividerLimits divl in Divider_Limits.Values)
            {

                if (divl is IntegerDividerLimits Idivl)
               {
                    for (ulong try_value = Idivl.Min; try_value <= Idivl.Max; ++try_value)
                    {
                        // With no fractional divider, dmin is null and the full integer range is
                        // listed.
                        if (dmin != null && try_value >= dmin)
                        {
                            break;
                        }
                        RationalFraction add_me = new RationalFraction(try_value);

                        if (!return_hashset.Contains(add_me))
                        {
                            return_hashset.Add(add_me);
                        }
                    }
                }
            }         
            return return_hashset;
        }
        protected virtual RationalFraction Adjust_Fvco_Min(RationalFraction fvco_min, RationalFraction fvco_max,
                RationalFraction maxf)
        {
            if (maxf == null)
            {
                return fvco_min;
            }

            // R_Limits.Min is used as the smallest R, so Fvco must be at least the fastest
            // frequency times the divide times this R.
            ulong d_mod = R_Limits.Min;
            // Ascending integer divides; the first one that places maxf times divide times minimum
            // R within the Fvco range is used. For example, 500 × 10 × 1 = 5000 is accepted if it
            // lies between the limits.
            foreach (RationalFraction idiv in Integer_Only_Divide_Values().OrderBy(x => x))
            {
                RationalFraction new_fvco_min = RationalFraction.Multiply(RationalFraction.Multiply(maxf, idiv), d_mod.toRatFrac());

                if (fvco_min <= new_fvco_min && new_fvco_min <= fvco_max)
                {
                    return new_fvco_min;
                }
            }
            RationalFraction min_frac_divider = Min_Frac_Divider_Value();
            /*
             * If we reached this point then no integer divider can make the max
             * frequency needed within the Fvco range.
             */
            RationalFraction max_Fvco_from_Min_Div = RationalFraction.Divide(RationalFraction.Divide(Fvco_Max(), min_frac_divider),
               d_mod.toRatFrac());
            // The fastest frequency a fractional divider can give is Fvco_Max over its minimum and
            // over the minimum R; a desired maximum above that cannot be met.
            if (maxf > max_Fvco_from_Min_Div)
            {
                string fmt = "Maximum desired frequency : ({0})"
                    +Environment.NewLine
                    +"Available integer divider can support up to : {1} MHz based on Fvco_Max/Min_Divide";

               var fpx =  new FrequencyPlanUnrealizableException(fmt,maxf.ToFreqString(),
                    min_frac_divider);

                throw fpx;
            }
            // Otherwise the floor is the smallest fractional divide times the minimum R times
            // maxf, but never below the original minimum. For example, 8 × 1 × 700 = 5600 against
            // a minimum of 5000 gives 5600.
            RationalFraction frac_fvco_min = RationalFraction.Multiply(RationalFraction.Multiply(
                                                (min_frac_divider), d_mod.toRatFrac()), maxf);
            return frac_fvco_min > fvco_min ? frac_fvco_min : fvco_min;
        }
        /// <summary>
        /// Passes messages to the solver's debug output for derived classes.
        /// </summary>
        protected void OnDebugMessage(string fmt, params object[] args)
        {
            Solver.OnDebugMessage(fmt, args);

        }
        #endregion

    }
}
