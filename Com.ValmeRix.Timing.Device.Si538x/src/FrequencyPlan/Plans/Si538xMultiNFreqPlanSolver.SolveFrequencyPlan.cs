/*
 * Plans an output clock frequency plan that may spread outputs across several N dividers. It
 * checks the configuration and fixes the Fpfd, VCO and intermediate frequency (Fid) bounds. It
 * then groups unassigned outputs by common frequency multiples and greedily picks as many groups
 * as the free N dividers allow. The picked groups, together with the manually assigned dividers,
 * become candidate divider combinations in N_Divider_Combinations. Shared state is set in that
 * order before the search calls fill Solutions, and the best solution by planner priority becomes
 * Solution. Each failed stage throws, so the method never returns without a plan.
 */
using SolveOrder = A.FidSolveOrder;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Numerics;
using System.Linq;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans {
    public abstract partial class Si538xMultiNFreqPlanSolver : Si538xFreqPlanSolver {

		/// <summary>
		/// Works in fixed stages that each depend on fields set by the earlier ones, ending with
		/// Solution. If no stage throws, Solutions held at least one entry at the end.
		/// </summary>
		private void  Solve_Frequency_Plan()
		{
            //
            //      Unlike the other Si538xFreqPlanSolvers, this Solver can handle 
            //      Fvco being a multiple of different output frequencies requiring
            //      multiple N dividers.
            //

            //
            //      SOLVER PARAMETER (quick, na) - Whether any outputs are included
            //          in frequency planning
            //
            if (Design.Config.Outputs.Num_Included_In_Freq_Plan == 0)
            {
                // Checked before any bound or field is touched, so a rejected configuration leaves
                // the solver state unchanged.
                throw new Exception(
                    "No Output Clocks are marked as Include In Frequency Planning"
                );
            }
            //
            //      SOLVER PARAMETER (quick) - Relationship Between Min_Frac_N & Min_N
            //
            if (Min_Frac_N < Min_N)
            {
                // Rule: Min_Frac_N must be at least Min_N. Later stages compare Min_Frac_N with
                // N_Limits.Min to decide whether multiple groups get combined.
                throw new Exception(
                    "Min_Frac_N may not be smaller than Min_N"
                );
            }

            if (Design.Meta.Is_ZDB_Enabled)
            {
                // Replaced before the quotient search, so every later use of Fpfd_Min sees the ZDB
                // bound.
                Fpfd_Min = Fpfd_Min_With_ZDB;
            }
            if (Inputs.Count > 0)
            {
                // Finds quotients shared by all input frequencies within the range bounds; the
                // result may be empty.
                Fpfd_Quotients = FreqUtils.Common_Quotients(Inputs, Fpfd_Min_For_CQ, Fpfd_Max_For_CQ);
                Debug_Quotients(Fpfd_Quotients, SolveOrder.Ascending, false, "Common FPFD Quotients (RangeMin={0}, RangeMax={1})",
                    RationalFraction.To_Double(Fpfd_Min_For_CQ).ToFreqString(), RationalFraction.To_Double(Fpfd_Max_For_CQ).ToFreqString());

                // Only the Si5341 architecture treats an empty quotient list as fatal; other
                // architectures go on with no quotients.
                if (Fpfd_Quotients.Count == 0 && Design.Arch_ID == Si538xArchID.Si5341)
                {
                    // The message names every input channel so the user can see which inputs have
                    // no shared quotient.
                    throw new FrequencyPlanUnrealizableException(
                        "No common FPFD quotients found for Si5341 - try ZDB: {0}"
                        ,
                        String.Join(", ", Inputs.Select(input => input.Channel.Name))
                    );
                }
            }
            // Fixed part grade info may be absent; the null-conditional yields null then, and the
            // range is derived from the outputs instead.
            var fvco_pical = Design.Part_Grade_Fixed_Info?.Fvco_PICAL;
            if (fvco_pical != null)
            {
                // Both bounds become one value, so the two Solve_For_Fvco_Range calls near the end
                // run at the same VCO frequency.
                Fvco_Min = Fvco_Max = fvco_pical;
            }
            else
            {
                var max_freq = Outputs.Max(ccfg => ccfg.Fout);
                // The VCO range is derived from the highest output frequency among Outputs.
                Update_Fvco_Range(max_freq);
                // Taken only when a master design exists and its variant is Si5349; otherwise the
                // range from Update_Fvco_Range stands.
                if (Design.Master_Design?.Variant_ID == Si538xVariantID.Si5349) // Makes use of hitless switch
                {
                    // Make it so that there will be 20 decimal places of precision to account for the hitless switch
                    var hl_fvco_min = Design.Master_Design.Config.Outputs.Items.Where(ccfg => ccfg.Hitless_Switch_Enabled).Max(ccfg => ccfg.Fout);
                    // Null here means no hitless output yielded a maximum, and Fvco_Min is left as
                    // it is.
                    if (hl_fvco_min != null)
                    {
                        var hitless_max_min_factor = new RationalFraction(20);
                        // Raises the lower VCO bound by one twentieth of the highest hitless
                        // output frequency; for example, a 500 MHz hitless output adds 25 MHz to
                        // Fvco_Min.
                        Fvco_Min = Fvco_Min + hl_fvco_min / hitless_max_min_factor;
                    }
                }
            }
            if (   Planner_Config == null
                || !Planner_Config.Has(Si538xFreqPlannerPropertyID.Fid_Min)
            )
            {
                // The smallest intermediate frequency any N can produce is the lowest VCO divided
                // by the largest N; for example, a 13.6 GHz Fvco_Min with N_Limits.Max of 8 gives
                // 1.7 GHz. It is used only when the planner configuration does not set Fid_Min.
                Fid_Min = Fvco_Min / N_Limits.Max; // AN428 Eq 1
                OnDebugMessage("Fid_Min={0} (If not changed by tree pruning)", Fid_Min.ToFreqString());
            }
            if (   Planner_Config == null 
                || !Planner_Config.Has(Si538xFreqPlannerPropertyID.Fid_Max)
            )
            {
                // The largest intermediate frequency is the highest VCO divided by the smallest N.
                // A value from the planner configuration takes precedence.
                Fid_Max = Fvco_Max / N_Limits.Min; // AN428 Eq 2
                OnDebugMessage("Fid_Max={0} (If not changed by tree pruning)", Fid_Max.ToFreqString());
            }
            //
            //      SOLVER PARAMETER (quick) - Outputs that can share the N divider of the N0 output
            //
            var n0nDividers = new Dictionary<Si538xClockOutputConfig,int?>();
            // Picks the first output whose link type is N0, or null when none is linked that way,
            // which skips the whole N0 test below.
            var N0_Output = Design.Config.Outputs.Items.Where( ccfg => ccfg.Link_Config_Struct.Type == LinkConfigType.N0 ).FirstOrDefault();
            foreach( var ccfg in Config.Outputs )
            {
                // Each output starts with its own configured N divider, null included, before the
                // N0 test may replace that entry.
                n0nDividers[ccfg] = ccfg.N_Divider;
                if (   N0_Output != null 
                    && ccfg != N0_Output
                )
                {
                    if( ccfg.Include_In_Freq_Plan){
                        // Only included outputs with no divider of their own are tested against
                        // the N0 output.
                        if (ccfg.N_Divider == null)
                        {
                            //
                            //      Assign the ZDB N divider only if 
                            //      the Frequency of Clock is supported by N0 divider.
                            //      Note that this also covers the special case 
                            //          where numerator of r is 1 and denominator is even or
                            //          where denominator of r is 1 and numerator is even,
                            //          [ i.e. For example N0 = 166 MHz and one Clock's Frequency is 166/4 = 83/2  MHz )]
                            //

                            var r = ccfg.Frequency / N0_Output.Frequency;
                            // r is the output frequency over the N0 frequency. For example, with
                            // N0 at 166 MHz, 83 MHz gives r = 1/2 (N is 1, D is even) and passes.
                            // 498 MHz gives r = 3/1 (D is 1, but N is odd and not 1) and fails,
                            // and so does r = 1/3.
                            if (   (r.N == 1 && (r.D % 2 == 0 || r.D == 1)) 
                                || (r.D == 1 && (r.N % 2 == 0 || r.N == 1))
                            )
                            {
                                // r must lie strictly between N_Limits.Min and N_Limits.Max;
                                // either bound itself is rejected.
                                if (   r < N_Limits.Max)
                                {
                                    if( r > N_Limits.Min)
                                    {
                                        // Only the local map gets ZDB_N_Index; ccfg.N_Divider
                                        // stays null.
                                        n0nDividers[ccfg] = ZDB_N_Index;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Every included output without a manually assigned N divider goes into this list, those found
            // above to suit the N0 divider too, as nothing else places them. Every later grouping
            // and coverage check is measured against this set.
            var outputsForNDivider = new Com.ValmeRix.Timing.Device.Data.ClockConfigList( true,
                Config.Outputs.Items.Where( ccfg =>
                       ccfg.Include_In_Freq_Plan
                    && ccfg.N_Divider == null
                )
            );

            // Rebuilt on every call, so dividers from an earlier solve do not carry over.
            Manually_Assigned_N_Dividers = new List<NDivider>();
            {
                // Unassigned outputs map to key 0 here, but the match at 164 compares the nullable
                // N_Divider with n directly, and null never equals 0. So key 0 yields a divider
                // only when an output is explicitly assigned divider 0.
                foreach( var n in Config.Outputs.Items.Where( ccfg =>
                        ccfg.Include_In_Freq_Plan
                ).Select( ccfg =>
                    ccfg.N_Divider ?? 0
                ).Distinct() )
                {
                    NDivider ndiv;

                    var outputs = Config.Outputs.Items.Where( ccfg => 
                            ccfg.Include_In_Freq_Plan
                        &&  ccfg.N_Divider == n
                    );
                    // Skips keys that match no output, such as the 0 key contributed only by
                    // unassigned outputs.
                    if( outputs.Count() > 0 ){
                        // Each distinct divider number gets one NDivider holding every included
                        // output that names it.
                        ndiv = new NDivider( Design, n );
                        ndiv.Is_Manually_Assigned = true;
                        ndiv.Outputs.AddRange( outputs );
                        Manually_Assigned_N_Dividers.Add( ndiv );
                    }
                }
                // The check is made only when the manual dividers fill exactly Max_Num_N slots;
                // unassigned outputs then have nowhere to go.
                if (Manually_Assigned_N_Dividers.Count == Max_Num_N)
                {
                    //
                    //      We've reached the max number of N dividers with
                    //      manually assigned N dividers alone. This means there
                    //      would be no way to cover the N dividers needed by the
                    //      remaining Clocks that need to be included in the
                    //      frequency plan. So we should throw a special
                    //      exception now - otherwise we would eventually
                    //      throw an exception in one of the loops somewhere.
                    //
                    if (outputsForNDivider.Count > 0)
                    {
                        // Lists each output still waiting for a divider by its display name.
                        throw new Exception(
                            "Frequency plan is unrealizable; all N dividers are already taken by outputs with manually assigned N dividers, "
                                + "so no N divider is left for: "
                                + String.Join(", ", outputsForNDivider.Select( clk => clk.Meta.Name(Design) ))
                        );
                    }
                }
            }

            //
            //      SOLVER PARAMETER (quick) - Output frequencies solvable via N & R dividers?
            //
            MultipleGroupList freq_groups;
            // Distinct frequencies of the unassigned included outputs. The query is deferred and
            // is evaluated again by both Count and the loop below.
            var gcd_freqs = outputsForNDivider.Select(clk => clk.Frequency).Distinct();
            // A GCD grouping needs at least two distinct frequencies. With one, freq_groups starts
            // empty and the per-frequency loop builds its groups.
            if ( gcd_freqs.Count() >= 2)
            {
                // Groups all unassigned outputs by common divisor multiples, ordered descending by
                // multiple.
                freq_groups = Find_Fid_Multiple_Groups(FreqUtils.CommonMode.GCD, outputsForNDivider, 100, SolveOrder.Descending);
                // Groups are merged only when fractional N can go below the integer N minimum. The
                // same test guards each combining step below.
                if (Min_Frac_N < N_Limits.Min)
                {
                    Combine_Fid_Multiple_Groups(freq_groups);
                }
                // Logs the groups against the Fid bounds derived above.
                Debug_Multiples(freq_groups, true, "Common Output Frequency Multiples (Fid's) {0} < Fid < {1}", Fid_Min.ToFreqString(), Fid_Max.ToFreqString());
            }
            else
            {
                // An empty list means every frequency falls to the per-frequency search below.
                freq_groups = new MultipleGroupList();
                OnDebugMessage("Not searching for output frequency multiples - only one output!");
            }
            //
            //      SOLVER PARAMETER (quick) - Frequencies not covered by any multiple group solvable via N & R dividers?
            //
            foreach (var inp in gcd_freqs)
            {
                //
                //      Search for common Fid multiples for this frequency
                //          without using huge numbers. Similar 
                //          thing done above for all output frequencies.
                //
                if (  freq_groups.Any(grp => grp.Clocks.Any(clk => clk.Frequency == inp)) == false)
                {
                    // Reached only for frequencies no group covers yet. Every unassigned output at
                    // that frequency is gathered; the set is never empty because the frequency
                    // came from these outputs.
                    var clocks = outputsForNDivider.Where(clk => clk.Frequency == inp);
                    //
                    //          Draw out the following line as far as possible 
                    //
                    //              0s.  -------------X-----------[-------.........------------]-----X------------
                    //              1s.  ---X---------X-X------X--[----------------X--------X-]-X---------------
                    //           
                    //          Constraints:
                    //              0s.  FVCO_MIN <= FVCO <= FVCO_MAX
                    //              1s.  Freq_Min_Fundamental <= FOut <= Freq_Max_Fundamental where FOut = ( N/R ) * Freq
                    //
                    NAndR n_and_r = null;
                    // Holds a resolution-limit failure so it is thrown only if no multiple group
                    // can be found for this frequency either.
                    FrequencyPlanUnrealizableViaNAndRSearchException freq_solve_exc = null;
                    try
                    {
                        // Tries N and R for the first clock at this frequency, with the VCO at its
                        // lower bound.
                        n_and_r = Calc_N_And_R(Fvco_Min, clocks.First(), null);
                    }
                    catch (FrequencyPlanUnrealizableViaNAndRSearchException e)
                    {
                        // Only the MultiSynth resolution limit is deferred; any other reason ends
                        // the solve at once.
                        if (e.Reason == FrequencyPlanUnrealizableViaNAndRSearchException.ReasonCode.MultiSynthResolutionLimitReached)
                        {
                            freq_solve_exc = e;
                        }
                        else
                        {
                            throw e;
                        }
                    }

                    // With an N and R result, the intermediate frequency at the lowest VCO is
                    // Fvco_Min divided by N; otherwise fid stays null and no manual group is
                    // added.
                    var fid = n_and_r == null ? null : Fvco_Min / n_and_r.N;

                    // LCM mode is run on just the clocks of this one frequency.
                    var clock_groups = Find_Fid_Multiple_Groups(FreqUtils.CommonMode.LCM, clocks, 100, SolveOrder.Descending);
                    if (Min_Frac_N < N_Limits.Min)
                    {
                        Combine_Fid_Multiple_Groups(clock_groups);
                    }
                    if( fid != null ){
                        // A group is added only when no existing group has exactly this fid as its
                        // multiple.
                        if( clock_groups.FirstOrDefault( grp =>
                               grp.Multiple == fid
                        ) == null )
                        {
                            //
                            //          If N can't be resolved with the greatest
                            //           common multiple, add the
                            //           frequency manually.
                            //
                            var fm = new MultipleGroup( fid );
                            // The added group holds every clock at this frequency, not only the
                            // one used in the N and R trial.
                            fm.Add_Range( clocks );
                            clock_groups.Add( fm );
                            // Re-sorts after the insert so the list keeps the order
                            // Fdco_Solve_Order(0) asks for: largest multiple first when
                            // descending, smallest first otherwise.
                            if (Fdco_Solve_Order(0) == SolveOrder.Descending)
                            {
                                clock_groups.Sort((x, y) => y.Multiple.CompareTo(x.Multiple));
                            }
                            else
                            {
                                clock_groups.Sort((x, y) => x.Multiple.CompareTo(y.Multiple));
                            }
                        }
                    }
                    // With no group at all, the deferred resolution-limit exception is preferred
                    // over the generic message because it carries the specific reason.
                    if (clock_groups.Count == 0)
                    {
                        if (freq_solve_exc == null)
                        {
                            throw new FrequencyPlanUnrealizableException(
                                "No common frequency multiple found for the output frequency"
                            );
                        }
                        throw freq_solve_exc;
                    }
                    Debug_Multiples(clock_groups, true, "Multiples (Fid's) of {0}: {1} < Fid < {2}", inp.ToFreqString(), Fid_Min.ToFreqString(), Fid_Max.ToFreqString());
                    // These groups join the GCD groups in one list, which all later stages read.
                    freq_groups.AddRange(clock_groups);
                }
            }
            //
            //      SOLVER PARAMETER (moderate) - Can we fit all of our Multiples on to our N dividers?
            //
            //          Run the 'complicated' algorithm to figure out
            //          which set of N dividers are best suitable 
            //          for the output frequencies collectively.
            //
            //          This might successfully return N dividers using
            //          heuristics resulting in all our outputs being 
            //          comprised from integer multiple relationships
            //          on to their N divider. It also might be smart enough
            //          to realize that by the process of eliminating too
            //          many N dividers, we'll only lose an integer multiple
            //          relationship which can adequately be resolved
            //          using the R divider on the output branch.
            //
            //
            var possible_gcd_N_dividers = new List<MultipleGroup>();
            // Groups are removed from this clone in the loop, while freq_groups is still read
            // later for the error text and the size filter.
            var solver_multiple_groups = (MultipleGroupList)freq_groups.Clone();
            int min_group_size, max_group_size;
            {
                // Greedy pass: each round takes the top group and drops it and its related groups,
                // until no group is left.
                while( solver_multiple_groups.Count > 0 )
                {
                    // The budget is Max_Num_N minus the manual dividers, checked before another
                    // group is taken. For example, with Max_Num_N 5 and 2 manual dividers, groups
                    // left after three picks trigger this error.
                    if( possible_gcd_N_dividers.Count == Max_Num_N - Manually_Assigned_N_Dividers.Count){
                        // Collects the error text line by line: a summary, a tip, then each group
                        // with its clocks.
                        var sb2 = new PelsaRel<string>();
                        var device_descr = Device_Descr1 ?? "the " + Design.Part_Name;
                        sb2.Add( 
                            String.Format( 
                                "Too Many Clocks With Common Frequency Divisor for {0}: unable to resolve greatest common divisors of clocks' frequencies onto {1} N clock dividers; an N Divider can resolve common frequency divisors with up to {2} clock groups.",
                                device_descr,
                                Max_Num_N,
                                Max_Num_N
                            )
                        );
                        sb2.Add( "" );
                        sb2.Add( 
                            String.Format(
                                "Tips: Un-check the 'Manage Clock In Frequency Plan' checkbox for some output clock groups, or change the frequency of one or more clocks, so that at most {0} clock groups remain.",
                                Max_Num_N
                            )
                        );
                        sb2.Add( "" );
                        // Only groups that hold clocks are numbered and listed.
                        int group_num = 0;
                        foreach( var seq_grp in freq_groups ){
                            if( seq_grp.Clocks.Count > 0 ){
                                sb2.Add( 
                                    String.Format(
                                        "Group {0} with large common multiple of {1}",
                                        ++group_num,
                                        seq_grp.Multiple.ToFreqString()
                                    )
                                );
                                // Clocks are listed in name order so the message reads the same on
                                // every run.
                                foreach( var sgrp_clk in seq_grp.Clocks.OrderBy( clk => clk.Meta.Name(Design) ) ){
                                    sb2.Add( String.Format( "\t{0}", sgrp_clk.ToStringWithLabel() ) );
                                }
                            }
                        }
                        // Caps the text at 18 lines. Longer text is cut, and a count of non-empty
                        // groups is added so the user knows how many were left out.
                        int maxclks = 18;
                        string message;
                        if( sb2.Count > maxclks ){
                            message = String.Join( Environment.NewLine, sb2.Take(maxclks) )
                                + Environment.NewLine
                                + Environment.NewLine
                                + "(Only the first lines shown; "
                                + freq_groups.Count( grp => grp.Clocks.Count > 0 ).ToString()
                                + " clock groups in total)";
                        }
                        else
                        {
                            message = String.Join( Environment.NewLine, sb2 ) + Environment.NewLine;
                        }

                        throw new FrequencyPlanUnrealizableException( message );
                    }
                    // The top group is chosen by Fdco_Solve_Order(0), the same order used when
                    // sorting the added groups.
                    var top_gcd_N_divider = Top_Fid_Group( Fdco_Solve_Order(0), solver_multiple_groups);
                    //
                    //          Forget about those frequencies which have
                    //          already been resolved.
                    //
                    solver_multiple_groups.Remove_Group_And_Related_Groups( top_gcd_N_divider );
                    possible_gcd_N_dividers.Add( top_gcd_N_divider );
                }
                // The total counts the greedy picks plus the manual dividers.
                Num_N_Dividers = possible_gcd_N_dividers.Count + Manually_Assigned_N_Dividers.Count;

                OnDebugMessage( "Solver solution requires {0} = {1}+{2} total N clock divider(s)", Num_N_Dividers, possible_gcd_N_dividers.Count, Manually_Assigned_N_Dividers.Count );

                if( possible_gcd_N_dividers.Count == 0 )
                {
                    // With no greedy picks (every included output has a manual divider), both
                    // sizes are 0. The filter below then keeps only groups with no clocks.
                    min_group_size = max_group_size = 0;
                }
                else
                {
                    // The size range of the greedy picks bounds which groups may stand in for them
                    // in the combinations.
                    max_group_size = possible_gcd_N_dividers.Max( sgrp => sgrp.Clocks.Count );
                    min_group_size = possible_gcd_N_dividers.Min( sgrp => sgrp.Clocks.Count );
                }
            }

            //
            //      SOLVER PARAMETER (quick) - How many 'Other' N dividers can we fit
            //          based on the number of greatest common frequency divisor N
            //          dividers found previously.
            //
            {
                // A deferred query over all groups whose clock count falls within the greedy size
                // range.
                var remaining_sgrps = freq_groups.Where( sgrp =>
                       sgrp.Clocks.Count >= min_group_size
                    && sgrp.Clocks.Count <= max_group_size
                );

                var manual_N_divider_groups = new List<PossibleNDividerMultipleGroup>();
                if( Manually_Assigned_N_Dividers.Count > 0 )
                {
                    var unresolved = new PelsaRel<string>();
                    var out_of_range = new PelsaRel<string>();
                    foreach( var ndiv in Manually_Assigned_N_Dividers )
                    {
                        // CommonMode.None is used for the outputs already tied to one manual
                        // divider.
                        var ndiv_groups = Find_Fid_Multiple_Groups( FreqUtils.CommonMode.None, ndiv.Outputs, 100, SolveOrder.Descending );
                        // No group means this divider cannot produce its outputs' frequencies;
                        // failures are collected so all can be reported at once.
                        if( ndiv_groups.Count == 0 )
                        {
                            unresolved.Add( 
                                String.Format( "{0}: {1}"
                                    , Design.Meta.N_Divider_Name( ndiv.Index )
                                    , String.Join(", ", ndiv.Outputs.Select( ccfg => ccfg.Meta.Name(Design) ))
                                )
                            );
                        }
                        else
                        {
                            Combine_Fid_Multiple_Groups( ndiv_groups );
                            // A divider whose groups all disappear after combining is reported as
                            // having no usable multiple.
                            if( ndiv_groups.Count == 0 )
                            {
                                out_of_range.Add( 
                                    String.Format( "{0}: {1}"
                                        , Design.Meta.N_Divider_Name( ndiv.Index )
                                        , String.Join(", ", ndiv.Outputs.Select( ccfg => ccfg.Meta.Name(Design) ))
                                    )
                                );
                            }
                            else
                            {
                                // Only the first remaining group is kept, and it is tagged with
                                // the manual divider's index.
                                manual_N_divider_groups.Add( new PossibleNDividerMultipleGroup{
                                    Fid_CMG = ndiv_groups[0],
                                    N_Index = ndiv.Index
                                } );
                            }
                        }
                    }
                    // Unresolved dividers are reported before out-of-range ones, and each kind is
                    // reported in full in one exception.
                    if( unresolved.Length > 0 )
                    {
                        throw new Exception(
                            "Manually assigned N divider(s) cannot resolve the frequencies of their outputs:"
                            + Environment.NewLine
                            + String.Join( Environment.NewLine, unresolved )
                        );
                    }
                    if( out_of_range.Length > 0 )
                    {
                        throw new Exception(
                            "Manually assigned N divider(s) have no usable common frequency multiple for their outputs:"
                            + Environment.NewLine
                            + String.Join( Environment.NewLine, out_of_range )
                        );
                    }
                }

                {
                    // Reset on each solve, so combinations from an earlier call are dropped.
                    N_Divider_Combinations = new PossibleNDividerCombinationsList();

                    if( remaining_sgrps.Count() > 0)
                    {
                        // Every selection from the candidate groups of as many groups as the
                        // greedy pass used; for example, 5 candidates and 2 greedy picks give 10
                        // combinations.
                        var combinations = remaining_sgrps.Combinations( possible_gcd_N_dividers.Count );
                        foreach( var combination in combinations )
                        {
                            // The set removes clocks shared by two groups, so the coverage test
                            // counts each output once.
                            var master_possible_gcd_N_dividers = new HashSet<IClockConfig>();
                            int num_clocks = 0;
                            foreach( var comb in combination )
                            {
                                num_clocks += comb.Clocks.Count;
                                comb.Clocks.ForEach( clk => 
                                    master_possible_gcd_N_dividers.Add(clk)
                                );
                            }
                            // All groups are drawn from outputsForNDivider, so an equal count
                            // means this combination covers every unassigned output.
                            if( master_possible_gcd_N_dividers.Count == outputsForNDivider.Count)
                            {
                                var N_Divider_Combination = new List<PossibleNDividerMultipleGroup>();
                                foreach( var comb in combination )
                                {
                                    // A null N_Index marks a group with no fixed divider, unlike
                                    // the manual groups added below.
                                    PossibleNDividerMultipleGroup N_Divider_Combination_Ele = new PossibleNDividerMultipleGroup{ 
                                        Fid_CMG = comb
                                        , N_Index = null
                                    };
                                    N_Divider_Combination.Add( N_Divider_Combination_Ele );
                                }
                                // Every accepted combination also carries all the manual divider
                                // groups.
                                N_Divider_Combination.AddRange( manual_N_divider_groups );
                                N_Divider_Combinations.Add( N_Divider_Combination );
                            }
                        }
                    }
                    else
                    {
                        // With no candidate groups, the single combination is just the manual
                        // groups.
                        var N_Divider_Combination = new List<PossibleNDividerMultipleGroup>( manual_N_divider_groups );
                        N_Divider_Combinations.Add( N_Divider_Combination );
                    }
                }
                ReOrg_N_Seqeunces(N_Divider_Combinations);
                var sb = new PelsaRel<string>();
                var outputsToCheck = Config.Outputs.Items.Where(ccfg => ccfg.Include_In_Freq_Plan == false );
                // Unlike the match at 164, both sides here use ?? 0, so unassigned excluded
                // outputs do form one group under key 0.
                var dividers = outputsToCheck.Select(ccfg => ccfg.N_Divider ?? 0).Distinct();
                foreach (var divid in dividers)
                {
                    var grp = outputsToCheck.Where(ccfg => (ccfg.N_Divider ?? 0) == divid);
                    // Each divider's excluded outputs are flagged when they appear in the clocks
                    // of more than one group of the first combination after reordering.
                    if ( N_Divider_Combinations[0].Count( possible_gcd_N_divider => 
                           possible_gcd_N_divider.Fid_CMG.Clocks.Intersect( grp).Count() > 0
                        ) > 1
                    )
                    {
                        sb.Add( 
                            String.Join(", ",  grp.Select( clk => clk.FullName ))
                        );
                    }
                }
                if (sb.Any()) {
                    // Every flagged divider is reported together, one comma-joined line per
                    // divider.
                    throw new FrequencyPlanUnrealizableException(
                        "Frequencies associated with excluded logical device N Divider(s) are not solvable",
                        sb);
                }
            }

            // Cleared here; the search calls below add to it.
            Solutions = new List<PossibleSolution>();
            // Both ends of the VCO range are tried before the N0 trials. When Fvco_Min equals
            // Fvco_Max, both calls run at the same point.
            Solve_For_Fvco_Range( Fvco_Min, Fvco_Min, Enumerable.Empty<RationalFraction>() );
            Solve_For_Fvco_Range( Fvco_Max, Fvco_Max, Enumerable.Empty<RationalFraction>() );
            //
            //          SOLVER PARAMETER (hard) - 
            //
            //              Did not find any solution for a given N0 trial
            //
            Solve_Via_N0_Trials( );

            // MXAXB trials run only when a priority is set, the configuration supports it, and the
            // mode is one of the two spur modes.
            if (Design.Config.Planner_Priority != null)
            {
                if( Design.Meta.Supports_Planner_Priority_For_Current_Configuration){
                    if (   Design.Config.Planner_Priority.Mode == Si538xPlannerPriority.ModeID.LowestMaxSpurs
                        || Design.Config.Planner_Priority.Mode == Si538xPlannerPriority.ModeID.LowestSpurOutput )
                    {
                        Solve_Via_MXAXB_Trials();
                    }
                }
            }

            // No solution: the message depends on whether any output uses fractional N.
            if( Solutions.Count == 0 )
            {
                var outp_uses_fracN = Outputs.Where( ccfg => ccfg.Use_FracN );
                if( outp_uses_fracN.Any() ){
                    // {0} is filled with Min_Frac_N and {1} with the names of the fractional N
                    // outputs.
                    throw new FrequencyPlanUnrealizableException( 
                        "Try a 'Maximum Allowed Fractional M' larger than {0} kHz" 
                        +
                        Environment.NewLine
                        +
                        "\tAlternatively, reduce each of these outputs frequencies' fractional parts below {0} kHz: {1}" 
                        , Min_Frac_N
                        , String.Join( ", ", outp_uses_fracN.Select( ccfg => ccfg.Meta.Name(Design)))
                    );
                }
                else
                {
                    // The fallback message when no output uses fractional N.
                    throw new FrequencyPlanUnrealizableException( 
                        "No PLL solution found." 
                        +
                        Environment.NewLine
                        +
                        "The current configration does not comply with best practice specified in Si53x16A datasheets."
                        +
                        Environment.NewLine
                        +
                        Environment.NewLine
                        +
                        "Possible Reasons:"
                        +
                        Environment.NewLine
                        +
                        "\t(1) Too many clock outputs with frequency outside the range of 156.25 MHz to 1250 MHz."
                        +
                        Environment.NewLine
                        +
                        "\t(2) Too many clock outputs reliant on non-integer frequencies."
                        +
                        Environment.NewLine
                    );
                }
            }

            //
            //      Planner priority sorting of solutions
            //
            Si538xPlannerPriority.ModeID primary_mode;
            // Without a planner priority, LowestMaxSpurs is used and no output is prioritized.
            if (Design.Config.Planner_Priority != null)
            {
                primary_mode = Design.Config.Planner_Priority.Mode;
                Precedence_Prioritied_Output_Name = Design.Config.Planner_Priority.Prioritized_Output_Name;
            }
            else
            {
                primary_mode = Si538xPlannerPriority.ModeID.LowestMaxSpurs;
                Precedence_Prioritied_Output_Name = String.Empty;
            }

            // Sorts in place with the comparer first. LINQ OrderBy is stable, so this order
            // settles solutions that tie on every key below.
            Solutions.Sort((soln1, soln2) => AN428_CompareForBetter(soln1, soln2));
            List<PossibleSolution> best_solns;
            // The first branch needs a revision no later than Si5380_E2, at least one input, and a
            // smallest input frequency above Fin_Min_FracP_With_HS_Or_Hold. Otherwise the second
            // branch applies, which can still see revision E2.
            if (   Design.Device_Revision_For_Write <= Si538xDeviceRevision.Si5380_E2
                && Inputs.Count > 0
                && Inputs.Min( input => input.Frequency ) > Fin_Min_FracP_With_HS_Or_Hold )
            {
                // Every mode in this branch ranks more integer N outputs first.
                switch (primary_mode)
                {
                    case Si538xPlannerPriority.ModeID.MaxIntegerNOutputs:
                        best_solns = Solutions
                            .OrderByDescending( soln => soln.NumIntegerNOutputs)
                            .ThenByDescending( soln => soln.NumSpurLess20dBFromMax)
                            .ThenBy( soln => soln.Convergence_Artifact_Metric)
                            .ThenBy( soln => soln.ScaledMaxSpur)
                            .ThenBy( soln => soln.Fvco)
                            .ThenBy( soln => soln.NumSharingInputOutputNDiv).ToList();
                        break;
                    case Si538xPlannerPriority.ModeID.LowestJitterOutput:
                        best_solns = Solutions
                            .OrderByDescending( soln => soln.NumIntegerNOutputs)
                            .ThenBy( soln => soln.FvcoScaled > Fvco_Neutral_Threshold ? soln.FvcoScaled : Fvco_Neutral_Threshold)
                            .ThenBy( soln => soln.ScaledCatenatedMaxSpurWidth)
                            .ThenBy( soln => soln.ScaledMaxSpurMagnitude)
                            .ThenBy( soln => soln.ScaledMaxSpur)
                            .ThenByDescending( soln => soln.NumSpurLess20dBFromMax)
                            .ThenBy( soln => soln.Fvco)
                            .ThenBy( soln => soln.NumSharingInputOutputNDiv).ToList();
                        break;
                    case Si538xPlannerPriority.ModeID.LowestMaxSpurs:
                        best_solns = Solutions
                            .OrderByDescending( soln => soln.NumIntegerNOutputs)
                            .ThenBy( soln => soln.ScaledMaxSpur)
                            .ThenBy( soln => soln.ScaledMaxSpurWidth)
                            .ThenByDescending( soln => soln.NumSpurLess20dBFromMax)
                            .ThenBy( soln => soln.Fvco)
                            .ThenBy( soln => soln.NumSharingInputOutputNDiv).ToList();
                        break;
                    case Si538xPlannerPriority.ModeID.LowestSpurOutput:
                        best_solns = Solutions
                            .OrderByDescending( soln =>  soln.NumIntegerNOutputs)
                            .ThenBy(soln => soln.FvcoScaled > Fvco_Neutral_Threshold ? soln.FvcoScaled : Fvco_Neutral_Threshold)
                            .ThenBy(soln => soln.ScaledMaxSpurOutput)
                            .ThenBy(soln => soln.ScaledMaxSpurMagnitude)
                            .ThenBy(soln => soln.ScaledMaxSpur)
                            .ThenByDescending( soln => soln.NumSpurLess20dBFromMax)
                            .ThenBy(soln => soln.Fvco)
                            .ThenBy(soln => soln.NumSharingInputOutputNDiv).ToList();
                        break;
                    default:
                        // Any mode not listed here ends the solve.
                        throw new NotSupportedException();
                }
            }
            else
            {
                switch (primary_mode)
                {
                    case Si538xPlannerPriority.ModeID.MaxIntegerNOutputs:
                        best_solns = Solutions
                            .OrderByDescending( soln => soln.NumIntegerNOutputs)
                            .ThenBy( soln => soln.ScaledMaxSpur)
                            .ThenByDescending( soln => soln.NumSpurLess20dBFromMax)
                            .ThenBy( soln => soln.Fvco)
                            .ThenBy( soln => soln.NumSharingInputOutputNDiv).ToList(); 
                        break;
                    case Si538xPlannerPriority.ModeID.LowestJitterOutput:
                        // For revision E2 or later and a solution with Large_Fvco_To_Max_Distance,
                        // the spur values are divided by 5 before comparing; for example, a
                        // magnitude of 10 counts as 2 and sorts ahead of another solution's 3.
                        best_solns = Solutions
                            .OrderBy( soln => soln.ScaledMaxSpurMagnitude / (Design.Device_Revision_For_Write >= Si538xDeviceRevision.Si5380_E2 && soln.Large_Fvco_To_Max_Distance ? 5.0 : 1.0) )
                            .ThenBy( soln =>  soln.ScaledMaxSpur / (Design.Device_Revision_For_Write >= Si538xDeviceRevision.Si5380_E2 && soln.Large_Fvco_To_Max_Distance ? 5.0 : 1.0) )
                            .ThenBy( soln => soln.ScaledMaxSpurWidth)
                            .ThenByDescending( soln => soln.NumIntegerNOutputs)
                            .ThenByDescending( soln => soln.NumSpurLess20dBFromMax)
                            .ThenBy( soln => soln.Fvco)
                            .ThenBy( soln => soln.NumSharingInputOutputNDiv).ToList();
                        break;
                    case Si538xPlannerPriority.ModeID.LowestMaxSpurs:
                        best_solns = Solutions
                            .OrderBy( soln => soln.ScaledMaxSpur)
                            .ThenByDescending( soln => soln.NumIntegerNOutputs)
                            .ThenByDescending( soln => soln.NumSpurLess20dBFromMax)
                            .ThenBy( soln => soln.Fvco)
                            .ThenBy( soln => soln.NumSharingInputOutputNDiv).ToList(); 
                        break;
                    case Si538xPlannerPriority.ModeID.LowestSpurOutput:
                        // Same division by 5 as above, but the max spur is compared before the
                        // spur output.
                        best_solns = Solutions
                            .OrderBy( soln => soln.ScaledMaxSpur / (Design.Device_Revision_For_Write >= Si538xDeviceRevision.Si5380_E2 && soln.Large_Fvco_To_Max_Distance ? 5.0 : 1.0) )
                            .ThenBy( soln => soln.ScaledMaxSpurOutput)
                            .ThenBy( soln => soln.ScaledMaxSpurMagnitude / (Design.Device_Revision_For_Write >= Si538xDeviceRevision.Si5380_E2 && soln.Large_Fvco_To_Max_Distance ? 5.0 : 1.0) )
                            .ThenByDescending( soln => soln.NumIntegerNOutputs)
                            .ThenByDescending( soln => soln.NumSpurLess20dBFromMax)
                            .ThenBy( soln => soln.Fvco)
                            .ThenBy( soln => soln.NumSharingInputOutputNDiv).ToList();
                        break;
                    default:
                        // Any mode not listed here ends the solve.
                        throw new NotSupportedException();
                }
            }

            // Solutions held at least one entry past the check at 549, so best_solns has a first
            // element.
            var num_solns = best_solns.Count;
            Debug_Solutions(best_solns, num_solns + " Solutions Found");
            // The first entry after ordering by the chosen mode is the best solution.
            var best_soln = best_solns[0];
            OnDebugMessage("Selecting best solution");
            Debug_Solution(best_soln);
            // Only the best solution's plan is stored; the full ranked list is used just for debug
            // output.
            Solution = best_soln.Plan;
		}
    }
}
