/*
 * Sets up the device's output dividers for a generic base planner, which calls these overrides.
 * The class supplies the divider pool, per-divider limits, the VCO range and the R-divider setup.
 * Select_Fvco chooses a VCO frequency. It picks one divider-multiple group and hands it to
 * Smallest_Search_With_Any_Group. That method steps through multiples of the group's Fid, starting
 * from the value that Adjust_Fvco_Min_For_Minimum_Divider returns. Each step is checked against
 * every group in the combination. Design, Solver, Outputs, Divider_Limits and Solution all come
 * from the base class and are shared by every override here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using FidSolveOrder = A.FidSolveOrder;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    public class Si5332FreqPlannerForOutputDividers
      : FreqPlannerForOutputDividers<Si5332Design, Si5332FreqPlanSolver, Si5332ClockOutputConfig>
    {
        #region Public Constructors

        public Si5332FreqPlannerForOutputDividers(Si5332Design design, Si5332FreqPlanSolver solver, IEnumerable<Si5332ClockOutputConfig> outputs)
          : base(design, solver, outputs)
        {

        } // ctor

        #endregion // Public Constructors

        #region Protected Properties

        protected override FreqUtils.CommonMode Common_Multiple_Search_Mode
        {
            get
            {
                return FreqUtils.CommonMode.Fvco;
            } // get
        } // Common_Multiple_Search_Mode

        #endregion // Protected Properties

        #region Protected Methods

        #region New Messages

        /// <summary>
        /// Picks one of two explanations depending on whether IZ() holds for divider_value. Both
        /// messages name the part and suggest the same remedies.
        /// </summary>
        protected override string No_More_Dividers_Explain(RationalFraction divider_value)
        {
            if (divider_value.IZ())
            {
                return "Even when only integer N dividers are used, there are more output dividers that are multiples of input source frequency than the number of N dividers on " + Design.Part_Name
                + ". Try to plan output frequencies start with clock synchronizers, combine input sources into one, or choose a different part type.";
            } // if
            else
            {
                return "Even when only integer N dividers are used, there are more clocks that have the same output frequency than the number of N dividers on " + Design.Part_Name
                + ". Try to plan output frequencies start with clock synchronizers, combine input sources into one, or choose a different part type.";
            } // else
        } // No_More_Dividers_Explain

        protected override IEnumerable<OutputDivider<Si5332Design, Si5332ClockOutputConfig>> Create_Available_Dividers()
        {
            // Every O index yields two dividers and then every N index yields two. The first of
            // each pair is plain. The second is flagged as manually assigned and named with the
            // Read_ name, so the pool holds twice Max_Num_O_Dividers plus twice Max_Num_N_Dividers
            // entries, with every O divider ahead of every N divider.
            for (int i = 0; i < Design.Meta.Max_Num_O_Dividers; ++i)
            {
                yield return new ODivider(Design, i);

                var od = new ODivider(Design, i);

                od.Is_Manually_Assigned = true;
                od.Assign_Divider_Name(Si5332FreqPlanSolver.Read_O_Divider_Name);
                yield return od;
            } // for

            for (int i = 0; i < Design.Meta.Max_Num_N_Dividers; ++i)
            {
                yield return new NDivider(Design, i);

                var nd = new NDivider(Design, i);

                nd.Is_Manually_Assigned = true;
                nd.Assign_Divider_Name(Si5332FreqPlanSolver.Read_N_Divider_Name);
                yield return nd;
            } // for
        } // Create_Available_Dividers

        /// <summary>
        /// Chooses the group whose Fid drives the VCO search, in priority order. First comes the
        /// group holding the fastest output at or above Max_Frac_Fout(). Next comes the largest
        /// indexed group whose limits are integer-only. If neither exists, every group is searched
        /// and the best candidate found wins.
        /// </summary>
        protected override RationalFraction Select_Fvco(IList<PossibleDividerMultipleGroup> divider_combo)
        {
            var mutiples_that_require_integer_N = Outputs
                .Where(it => it.Frequency >= Max_Frac_Fout())
                .OrderByDescending(it => it.Frequency)
                .FirstOrDefault();

            PossibleDividerMultipleGroup group_to_search;
            if (mutiples_that_require_integer_N != null)
            {
                // Yields null if no group lists that output, which sends control into the
                // exhaustive search below.
                group_to_search = divider_combo
                    .FirstOrDefault(it => it.Clocks.Contains(mutiples_that_require_integer_N));
            }
            else
            {
                // Only groups with an Index have a Base_Name entry consulted here. Among the
                // integer-only ones, the group with the most clocks is taken.
                group_to_search = divider_combo
                    .Where(it => it.Index.HasValue && Divider_Limits[it.Base_Name].Integer_Only)
                    .OrderByDescending(it => it.Clocks.Count)
                    .FirstOrDefault();
            }

            if (group_to_search == null)
            {
                var records = new List<CandidateFreqFox>();
                foreach (var group in divider_combo)
                {
                    CandidateFreqFox best_candidate;
                    Smallest_Search_With_Any_Group(group, divider_combo, out best_candidate);
                    if (best_candidate != null)
                        records.Add(best_candidate);
                }
                if (records.Any())
                {
                    // OrderByDescending is a stable sort, so groups tied on Int_Div_Output_Count
                    // keep their divider_combo order and the earliest one wins.
                    return records.OrderByDescending(it => it.Int_Div_Output_Count).First().Fvco;
                }

                // Reached only when no group produced any candidate. The largest group is then
                // searched once more, and its adjusted starting value is returned.
                group_to_search = divider_combo.OrderByDescending(it => it.Clocks.Count).FirstOrDefault();
            }

            CandidateFreqFox selected_candidate;
            return Smallest_Search_With_Any_Group(group_to_search, divider_combo, out selected_candidate);
        } // Select_Fvco

        /// <summary>
        /// Holds one accepted VCO frequency. It also keeps the clock counts summed from the two
        /// branches of the per-group test. Only Int_Div_Output_Count is used for ranking.
        /// </summary>
        private class CandidateFreqFox
        {
            public int Int_Div_Output_Count { get; set; }
            public int Frac_Div_Output_Count { get; set; }
            public RationalFraction Fvco { get; set; }
        }       

        /// <summary>
        /// Walks candidate VCO frequencies in steps of divider_set.Fid and keeps those that every
        /// group in divider_combo can reach within limits. It returns the candidate with the
        /// highest Int_Div_Output_Count. If none pass, mBest_Candidate is left null and the
        /// adjusted starting value is returned.
        /// </summary>
        private RationalFraction Smallest_Search_With_Any_Group(
          PossibleDividerMultipleGroup divider_set,
          IList<PossibleDividerMultipleGroup> divider_combo,
          out CandidateFreqFox mBest_Candidate)
        {
            mBest_Candidate = null;
            RationalFraction min_divider_freq = Fvco_Min();
            RationalFraction max_divider_freq = Fvco_Max();
            RationalFraction fvco_multiple = Adjust_Fvco_Min_For_Minimum_Divider(divider_set, min_divider_freq);
            fvco_multiple.GZ();
            List<CandidateFreqFox> candidates = new List<CandidateFreqFox>();
            // Example: with a start of 2400, an Fid of 100 and a range of 2300 to 2700, the values
            // tried are 2400, 2500, 2600 and 2700. Stepping to 2800 ends the loop.
            while (fvco_multiple >= min_divider_freq && fvco_multiple <= max_divider_freq)
            {
                bool can_use_low_fvco = true;
                bool fractional_group_requires_integer_only = false;
                bool integer_out_of_range = false;
                int fractional_N_used_count = 0;
                int integer_N_used_count = 0;
                int total_frac_divider_output_count = 0;
                foreach (PossibleDividerMultipleGroup choice in divider_combo)
                {
                    RationalFraction fvco_n = fvco_multiple / choice.Fid;
                    string divider_storage_name;
                    // When IZ() holds for the ratio, the group is checked against the
                    // N_Divider_Name limits and counted as a fractional use. Otherwise it is
                    // checked against the O_Divider_Name limits.
                    if ((fvco_multiple / choice.Fid).IZ())
                    {
                        divider_storage_name = Si5332FreqPlanSolver.N_Divider_Name;
                        var limits = Divider_Limits[divider_storage_name] as Si5332FractionalDividerLimits;
                        if (Divider_Limits[divider_storage_name].Can_Store(fvco_n) == false)
                        {
                            can_use_low_fvco = false;
                            break;
                        } // if
                        // The cast can give null when the N limits are of another type, and then
                        // the Fid range check is skipped.
                        if (limits != null && !limits.Fid_Within_Limits(choice.Fid))
                        {
                            integer_out_of_range = true;
                            break;
                        }
                        if (choice.Index.HasValue)
                        {
                            // An indexed group whose own divider is integer-only cannot take this
                            // branch, so this VCO value is rejected.
                            if (Divider_Limits[choice.Base_Name].Integer_Only)
                            {
                                fractional_group_requires_integer_only = true;
                                break;
                            }
                        }
                        total_frac_divider_output_count += choice.Clocks.Count;
                        fractional_N_used_count++;
                    } // if
                    else
                    {
                        if (Divider_Limits[Si5332FreqPlanSolver.O_Divider_Name].Can_Store(fvco_n) == false)
                        {
                            can_use_low_fvco = false;
                            break;
                        } // if

                        integer_N_used_count += choice.Clocks.Count;
                    } // else

                    // A third fractional use stops the scan at once. The check below then rejects
                    // the value.
                    if (fractional_N_used_count > 2)
                    {
                        break;
                    }
                } // foreach
                // A value is kept only if the scan finished without a limit failure and used at
                // most two fractional dividers. Any break above leaves one of these flags set or
                // the count over two.
                if (fractional_N_used_count <= 2 && can_use_low_fvco && !fractional_group_requires_integer_only && !integer_out_of_range)
                {
                    CandidateFreqFox rec = new CandidateFreqFox
                    {
                        Fvco = fvco_multiple.GZ(),
                        Frac_Div_Output_Count = total_frac_divider_output_count,
                        Int_Div_Output_Count = integer_N_used_count,
                    };
                    candidates.Add(rec);
                }
                // The step is the searched group's Fid, so every value tried differs from the
                // start by a whole multiple of that Fid.
                fvco_multiple = fvco_multiple + divider_set.Fid;
            } // while
            if (candidates.Any())
            {

                // Because the sort is stable, the lowest VCO value wins among candidates tied on
                // Int_Div_Output_Count.
                mBest_Candidate = candidates.OrderByDescending(it => it.Int_Div_Output_Count).First();
                return mBest_Candidate.Fvco;
            }

            return Adjust_Fvco_Min_For_Minimum_Divider(divider_set, min_divider_freq);
        } // Smallest_Search_With_Any_Group

        /// <summary>
        /// Starts from the base class's adjusted minimum, which is given the VCO range and the
        /// fastest output frequency. It then forms Fid times SZ() of the ratio. If that product
        /// falls outside the minimum-to-Fvco_Max window, it uses Fid times the unmodified ratio
        /// instead, which equals the adjusted minimum.
        /// </summary>
        private RationalFraction Adjust_Fvco_Min_For_Minimum_Divider(PossibleDividerMultipleGroup divider_set, RationalFraction fvco_min)
        {
            var outputMax = Outputs.Max(it => it.Frequency);
            RationalFraction min_divider_freq =
              Adjust_Fvco_Min(fvco_min, Fvco_Max()
              , outputMax);
            RationalFraction fid_n = divider_set.Fid;
            RationalFraction fracFidMultiple = min_divider_freq / fid_n;
            var div_value = fid_n * fracFidMultiple.SZ();
            if (div_value < min_divider_freq || div_value > Fvco_Max())
            {
                div_value = fid_n * fracFidMultiple;
            }

            return div_value;
        } // Adjust_Fvco_Min_For_Minimum_Divider

        #endregion // New Messages

        #region Debuggable

        protected override MultipleGroup Top_Fid_Group(FidSolveOrder prefered_fid, IEnumerable<MultipleGroup> cm_groups)
        {
            // The early null return keeps Max from running on an empty sequence, which would throw
            // InvalidOperationException.
            if (cm_groups.Count() == 0)
                return null;
            int max = cm_groups.Max(it => it.Clocks.Count);
            IEnumerable<MultipleGroup> groups = cm_groups.Where(it => it.Clocks.Count == max);
            // Among the groups tied for the most clocks, a Max preference takes the largest
            // Multiple first and any other preference takes the smallest.
            groups = prefered_fid == FidSolveOrder.Max ? groups.OrderByDescending(it => it.Multiple) : groups.OrderBy(it => it.Multiple);
            return groups.First();
        } // Top_Fid_Group

        /// <summary>
        /// Plain and Read_ names share one limits object per divider kind. Any other name throws
        /// ArgumentException.
        /// </summary>
        protected override IDividerLimits Limits_For_Divider(string divider_base_name)
        {
            if (divider_base_name == Si5332FreqPlanSolver.N_Divider_Name 
                || divider_base_name== Si5332FreqPlanSolver.Read_N_Divider_Name )
            {
                return Solver.N_Limits;
            }
            else if (divider_base_name == Si5332FreqPlanSolver.O_Divider_Name ||
                divider_base_name == Si5332FreqPlanSolver.Read_O_Divider_Name)
            {
                return Solver.O_Limits;
            }
            else
                throw new ArgumentException("Unknown divider");
        } // Limits_For_Divider

        /// <summary>
        /// With Min returned here, Top_Fid_Group resolves ties on clock count by taking the
        /// smallest Multiple.
        /// </summary>
        protected override FidSolveOrder Fid_Solve_Order()
        {
            return FidSolveOrder.Min;
        } // Fid_Solve_Order

        /// <summary>
        /// Returns the output's configured Divider, which may be null.
        /// </summary>
        protected override DividerName? Fixed_Divider_For_Output(Si5332ClockOutputConfig output)
        {
            return output.Divider;
        } // Fixed_Divider_For_Output

        #endregion // Debuggable

        #region R-Aware

        protected override RationalFraction Fvco_Min() { return Solver.Fvco_Min; }

        /// <summary>
        /// Gathers every integer from Min to Max inclusive for each IntegerDividerLimits entry into
        /// one set. Ranges that overlap between limits contribute each value once, and limits of
        /// other types add nothing.
        /// </summary>
        protected override IEnumerable<RationalFraction> Integer_Only_Divide_Values()
        {
            RationalFraction min_divider_value = Min_Frac_Divider_Value();
            HashSet<RationalFraction> values = new HashSet<RationalFraction>();
            foreach (var divider_limits in Divider_Limits.Values)
            {
                var il = divider_limits as IntegerDividerLimits;
                if (il != null)
                {
                    for (var i = il.Min; i <= il.Max; i++)
                    {
                        RationalFraction rf = new RationalFraction(i);
                        if (values.Contains(rf) == false)
                        {
                            var added = values.Add(rf);
                        }
                    }
                }
            }

            return values;
        } // Integer_Only_Divide_Values

        /// <summary>
        /// Stores an R value for each output that shares this divider. R is the divider's Fid
        /// divided by the output frequency, so an Fid of 100 and an output of 25 give an R of 4.
        /// Each value is also reported through OnDebugMessage.
        /// </summary>
        protected override void Calc_And_Assign_R(OutputDivider<Si5332Design, Si5332ClockOutputConfig> divider)
        {
            foreach (var output in divider.Outputs)
            {
                RationalFraction r = divider.Fid / output.Frequency;
                Solution.R[output] = r;

                OnDebugMessage("Used Output Divider setting {0} for {1}", output.Suffix, r);
            } // foreach
        } // Calc_And_Assign_R

        protected override DividerList Create_Available_R_Dividers()
        {
            // The list is constructed with twice the number of configured outputs.
            return new DividerList(Design.Config.Outputs.Count * 2);
        } // Create_Available_R_Dividers

        protected override IntegerRDividerLimits Get_R_Limits()
        {
            return Solver.R_Limits;
        }

        protected override RationalFraction Fvco_Max() { return Solver.Fvco_Max; }

        /// <summary>
        /// Returned when synthesized frequency groups outnumber the device's R dividers.
        /// </summary>
        protected override string Ran_Out_Of_Dividers_Explanation()
        {
            return Design.Part_Name + " has more synthesized frequency groups than the device has R-Dividers. Try to combine frequencies, combine synchronization, or choose a different part";
        } // Ran_Out_Of_Dividers_Explanation
        #endregion

        #endregion
    }
}
