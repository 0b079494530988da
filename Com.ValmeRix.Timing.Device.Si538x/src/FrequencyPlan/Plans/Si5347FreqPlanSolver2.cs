/*
 * Searches for a low-level frequency plan by stepping through inner multiplier trials, each giving
 * a VCO frequency of Mi times Fpfdi. For every trial, each PLL group is solved on its own into a
 * list of group candidates, and only the best candidate per group is kept. A VCO trial survives
 * only if every group produced at least one candidate. Survivors are scored and ranked, and the
 * winner's per-PLL Fpfd, M_Outer, Fdco and N, per-input P and per-output R are copied into
 * Solution. Each group candidate works on its own Si5347FreqPlan, so trial dividers never reach
 * Solution before that final copy.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Requests;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Metrics;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    /// <summary>
    /// Solver variant that builds its PLL groups at solve time and picks Fvco, Fpfd and dividers by
    /// tone score first and divider integrality second.
    /// </summary>
    [Serializable]
    public class Si5347FreqPlanSolver2 : Si5347FreqPlanSolverBase
    {
        /// <summary>
        /// Rebuilt at the start of every Do_Solve_For_Variant call, so groups from an earlier solve
        /// are never reused.
        /// </summary>
        private PLLGroupList PLL_Groups;

        /// <summary>
        /// Override_Properties runs after the base constructor has finished, so it sees the base
        /// state already set up from the design.
        /// </summary>
        internal Si5347FreqPlanSolver2(Si538xDesign design) : base(design)
        {
            Override_Properties();
        }

        #region Private Routines

        #region Solve Plan

        /// <summary>
        /// Starts a fresh Solution on every call, validates, then assigns Pxo before anything reads
        /// Solution.Pxo or Solution.Fpfdi, since both the debug message and Get_Mi_Trials read
        /// Fpfdi.
        /// </summary>
        protected override void Do_Solve_For_Variant(bool is_compostition_solver)
        {
            Solution = new Si5347FreqPlan(Design);
            Solution.Tone_Score_Version = Tone_Score_Version;

            Validate_Ready_To_Solve(is_compostition_solver);

            Assign_Pxo();

            OnDebugMessage("Calculating low-level frequency plan w/ Pxo = {0}, Fpfdi = {1} ...", Solution.Pxo, Solution.Fpfdi.ToFreqString());

            // A given Fvco is allowed as a trial value, but a fixed one is refused outright for
            // this runtime group architecture.
            if (Fvco_Set != null)
            {
                if (Is_Fvco_Fixed)
                {
                    throw new Exception("Cannot use fixed Fvco with run-time PLL architecture");
                }
            }

            PLL_Groups = new PLLGroupList(this);

            var Vco_Candidates = new List<VcoCandidate>();
            var unrealizable_messages = new List<string>();

            // Get_Mi_Trials is lazy, so Take caps how many trials are actually solved.
            foreach (var Mi in Get_Mi_Trials().Take(Max_Num_MXAXB_Variations))
            {
                // Example: Fpfdi of 48 MHz with Mi of 280 gives an Fvco of 13.44 GHz.
                var Candidate = new VcoCandidate() { Design = Design, M_Inner = Mi, Fvco = Mi * Solution.Fpfdi };

                OnDebugMessage("Fvco {0} @ Fpfdi = {1} ...", Candidate.M_Inner.ToDividerString(), Candidate.Fvco.ToFreqString());

                foreach (PLLGroup PLL_Group in PLL_Groups)
                {
                    // A fresh list per group, carrying the VCO candidate and the group so Try_Fpfd
                    // can read the trial Fvco.
                    var Group_Candidates = new GroupCandidateList() { Vco_Candidate = Candidate, PLL_Group = PLL_Group };

                    // Free-run-only groups need only an Fdco. Groups with a fixed Fpfd try just
                    // Fpfd_Min. All other groups search several Fpfd values.
                    try
                    {
                        if (PLL_Group.Is_Free_Run_Only)
                        {
                            Solve_Free_Run(Group_Candidates, Candidate.Fvco);
                        }
                        else if (PLL_Group.Is_Fpfd_Fixed)
                        {
                            Try_Fpfd(Group_Candidates, PLL_Group.Fpfd_Min);
                        }
                        else
                        {
                            Solve_PLL_Group(Group_Candidates, Candidate.Fvco);
                        }
                    }
                    catch (FrequencyPlanUnrealizableException EE)
                    {
                        unrealizable_messages.Add(EE.Message);
                    }

                    OnDebugMessage("Found {0} solutions for PLLs {1} ...", Group_Candidates.Count, PLL_Group.PLL_Names);

                    // One group with no candidate sinks the whole VCO trial: the break skips the
                    // remaining groups, and the null marks the trial as dropped at the check
                    // below.
                    if (Group_Candidates.Count == 0)
                    {
                        Candidate = null;
                        break;
                    }
                    else
                    {
                        // Lowest tone score wins. Ties go to Int_P_Fpfd_Rank 1, then more
                        // integer-checked P, higher Fpfd, more integer-checked M, and finally the
                        // lower average Fdco.
                        var Best_Group_Candidate = Group_Candidates.OrderBy(_ => _.Tone_Score).
                            ThenByDescending(_ => _.Int_P_Fpfd_Rank()).
                            ThenByDescending(_ => _.Num_Int_P).
                            ThenByDescending(_ => _.Fpfd).
                            ThenByDescending(_ => _.Num_Int_M).
                            ThenBy(_ => _.Fdco_Avg).
                            First();

                        // Only this single best candidate per group feeds into the VCO candidate's
                        // totals.
                        Candidate.Group_Candidates.Add(Best_Group_Candidate);
                    }
                }

                if (Candidate != null)
                {
                    // Must run once, after every group has added its candidate, because the scores
                    // accumulate into the candidate's properties.
                    Candidate.Compute_Scores();

                    Vco_Candidates.Add(Candidate);
                }
            }

            OnDebugMessage("Found {0} (Fvco, Fpfdi) solutions ...", Vco_Candidates.Count);


            // Error selection order: the I/O delay message if any PLL has I/O delay enabled, then
            // a collected message if all collected ones are identical, otherwise a generic
            // failure.
            if (Vco_Candidates.Count == 0)
            {
                // Check whether the PLLs with I/O delay enabled prevent a solution.
                //
                var io_delay_plls = Design.Config.PLLs.Where(_ => _.IO_Delay_Enable);

                // This check looks only at whether I/O delay is enabled, not whether it caused the
                // failure, so any such PLL produces this message.
                if (io_delay_plls.Any())
                {
                    string pll_names = io_delay_plls.Select(_ => _.Name).Listify(delimiter: ", ");
                    string pll_labels = io_delay_plls.Select(_ => "PLL " + _.Name).Listify(delimiter: ", ");
                    string reference_names = io_delay_plls.SelectMany(_ => _.Assigned_Inputs).Distinct().Select(_ => "Reference" + _.Index).Listify(delimiter: ", ");

                    throw new FrequencyPlanUnrealizableException("The request for output frequences cannot be satisified by the PLLs: "
                        + pll_names + "." + Environment.NewLine + "One or more of the requested outputs requires"
                        + " assignment to the PLLs " + pll_names + ", which need a DCO frequency of at least " + Fdco_Min_With_IO_Delay.ToFreqString(RationalFraction.FormatMode.Exact)
                        + Environment.NewLine + "Consider changing " + reference_names + " assigned to " + pll_names + "."
                        + Environment.NewLine + "Consider changing " + pll_labels + " I/O delay settings.");
                }

                if (unrealizable_messages.Count > 0)
                {
                    // Differing messages are not reported individually; they fall through to the
                    // generic message.
                    if (unrealizable_messages.Distinct().Count() == 1)
                    {
                        throw new FrequencyPlanUnrealizableException(unrealizable_messages[0]);
                    }
                }

                throw new FrequencyPlanUnrealizableException("Failed to find any realizable frequency plan");
            }


            // Same tone-first order as the group ranking, but on summed and averaged values and
            // without Int_P_Fpfd_Rank. Ties then prefer an M_Inner for which YZ is true (false
            // sorts first), then the lower Fvco.
            var L = Vco_Candidates.OrderBy(_ => _.Tone_Score).
                        ThenByDescending(_ => _.Num_Int_P).
                        ThenByDescending(_ => _.Fpfd_Avg).
                        ThenByDescending(_ => _.Num_Int_M).
                        ThenBy(_ => _.Fdco_Avg).
                        ThenBy(_ => !_.M_Inner.YZ()).
                        ThenBy(_ => _.Fvco).
                        ToList();

            OnDebugMessage("All VGFs:");

            foreach (var Vco_Candidate in L)
            {
                OnDebugMessage("VGF = {0}", Vco_Candidate);
            }

            // L cannot be empty here, because an empty Vco_Candidates list has already thrown
            // above.
            var Best = L[0];

            // Copy PLL Fpfd, M, N and Fdco into allocated global array slots
            Solution.Fvco = Best.Fvco;
            // M_Inner and Fvco are shared by every group; the per-PLL values come from each
            // group's own plan below.
            Solution.M_Inner = Best.M_Inner;

            // Each group's plan is read only at the indices of that group's PLLs, inputs and
            // outputs, so other slots of Solution are left as the loop found them.
            foreach (GroupCandidate Group_Candidate in Best.Group_Candidates)
            {
                PLLGroup PLL_Group = Group_Candidate.PLL_Group;
                Si5347FreqPlan PLLGroupSP = Group_Candidate.Plan;

                foreach (Si538xPLLConfig PLL in PLL_Group.PLLs)
                {
                    Solution.Fpfd[PLL.Index] = PLLGroupSP.Fpfd[PLL.Index];
                    Solution.M_Outer[PLL.Index] = PLLGroupSP.M_Outer[PLL.Index];
                    Solution.Fdco[PLL.Index] = PLLGroupSP.Fdco[PLL.Index];
                    Solution.N[PLL.Index] = PLLGroupSP.N[PLL.Index];
                }

                // Copy Pi values

                foreach (var Input in PLL_Group.Inputs)
                {
                    Solution.P[Input.Index] = PLLGroupSP.P[Input.Index];
                }

                // Copy Ri values

                foreach (var Output in PLL_Group.Outputs)
                {
                    Solution.R[Output.Index] = PLLGroupSP.R[Output.Index];
                }
            }
        }

        /// <summary>
        /// Trial order: a set Fvco alone; an Fvco range of one point alone; otherwise the Fvco_Min
        /// and Fvco_Max ratios unfiltered, then values counting down from Max_Mi by each HA offset,
        /// stopping once Fvco drops below Fvco_Min.
        /// </summary>
        protected IEnumerable<RationalFraction> Get_Mi_Trials()
        {
            if (Fvco_Set != null)
            {
                yield return Fvco_Set / Solution.Fpfdi;
                yield break;
            }

            if (Fvco_Min == Fvco_Max)
            {
                yield return Fvco_Min / Solution.Fpfdi;
                yield break;
            }

            // LINQ Max on a reference type returns null for an empty sequence, so a null Fout_Max
            // here means no output frequency is set.
            RationalFraction Fout_Max = Outputs.Max(_ => _.Frequency);
            RationalFraction Fvco_Max_Used;

            if (Fout_Max != null)
            {
                // If twice the smallest N times the highest output still fits under
                // Fvco_Max_Goal_Rev_ABC, the search starts at that goal instead of Fvco_Max.
                // Example: Min_N of 5 and a 1 GHz output need 10 GHz to fit under the goal.
                RationalFraction F1 = 2 * Min_N();

                if (F1 * Fout_Max <= Fvco_Max_Goal_Rev_ABC)
                {
                    Fvco_Max_Used = Fvco_Max_Goal_Rev_ABC;
                }
                else
                {
                    Fvco_Max_Used = Fvco_Max;
                }
            }
            else
            {
                Fvco_Max_Used = Fvco_Max_Goal_Rev_ABC;
            }

            RationalFraction Max_Mi = (Fvco_Max_Used / Solution.Fpfdi).SZ();

            // These two endpoint trials are yielded without the output-frequency filter applied
            // below.
            yield return Fvco_Min / Solution.Fpfdi;
            yield return Fvco_Max / Solution.Fpfdi;

            while (true)
            {
                foreach (var X in HA)
                {
                    var Aci = Max_Mi - X;
                    var Fvco = Aci * Solution.Fpfdi;

                    if (Fvco < Fvco_Min) yield break;

                    // With no outputs, a trial needs only Fvco at or below Fvco_Max. Otherwise
                    // Fvco divided by twice the smallest N must still reach the highest output
                    // frequency.
                    if ((Fvco <= Fvco_Max && Fout_Max == null) || Fout_Max <= Fvco / (2 * Min_N()))
                    {
                        yield return Aci;
                    }
                }

                // After a full pass over the HA offsets, the base drops by one and the pass
                // repeats. Termination relies on the Fvco_Min check above or on the caller's Take.
                Max_Mi = Max_Mi - 1;
            }
        }

        /// <summary>
        /// Solving runs in three stages: listed Fpfd values for the group, then Fpfd values derived
        /// from the first PLL's Fdco, then one fractional Fpfd. Every accepted Fpfd adds a
        /// candidate to Candidates.
        /// </summary>
        private void Solve_PLL_Group(GroupCandidateList Candidates, RationalFraction Fvco)
        {
            PLLGroup PLL_Group = Candidates.PLL_Group;

            // Solve for exact integer Fpfd divisors

            foreach (RationalFraction Fpfd in PLL_Group.Fpfds().Take(Max_Num_Fpfd_Variations))
            {
                Try_Fpfd(Candidates, Fpfd);
            }


            // Solve for floating point Fpfd divisors

            var Mi = Find_Fdco(PLL_Group.PLLs[0], Fvco);

            // Mi here holds the first PLL's Fdco, not an inner multiplier. Dividing it by the
            // maximum Fpfd bounds the smallest divisor, and dividing by the minimum Fpfd bounds
            // the largest.
            var Max_Mf = (Mi / PLL_Group.Fpfd_Max).SZ();
            var Min_Mf = (Mi / PLL_Group.Fpfd_Min).QZ();

            // Acj counts down, so each step raises Fpfd. Example: an Fdco of 10000 MHz with Acj of
            // 5000 gives 2 MHz.
            for (RationalFraction Acj = Min_Mf; Acj >= Max_Mf; Acj--)
            {
                RationalFraction Fpfd = Mi / Acj;

                // Fpfd values below the group minimum are not tried.
                if (Fpfd < PLL_Group.Fpfd_Min) break;

                // If we hit this Fpfd it won't help get to higher ones,
                // so break out of this control loop

                if (Try_Fpfd(Candidates, Fpfd)) break;

                // If Fpfd is more than the maximum number of integer of divisors that
                // will be tried, then break out of loop.

                if (Acj >= Min_Mf + (RationalFraction)Max_Num_Int_Mx_Variations) break;
            }

            // Now try the Fpfd for fractional P and M dividers

            RationalFraction Pos_Fpfd = Fpfd_For_FracP_FracM(PLL_Group.Inputs, PLL_Group.Fpfd_Min, PLL_Group.Fpfd_Max);

            // The result is ignored; a success shows up only as an added candidate.
            Try_Fpfd(Candidates, Pos_Fpfd);
        }

        /// <summary>
        /// Builds one candidate with every PLL in the group set to this Fpfd. Returns true only if
        /// that candidate passed Evaluate and was added; an invalid input divider or any failing
        /// PLL returns false.
        /// </summary>
        private bool Try_Fpfd(GroupCandidateList Candidates, RationalFraction Fpfd)
        {
            PLLGroup PLL_Group = Candidates.PLL_Group;

            if (Is_All_Px_Valid(PLL_Group.Inputs, Fpfd) == false)
            {
                return false;
            }

            // Mi is the VCO candidate's Fvco, so every PLL's Fdco is sought against that same VCO.
            RationalFraction Mi = Candidates.Vco_Candidate.Fvco;

            var Consist = false;
            var Candidate = new GroupCandidate(this, Candidates.Vco_Candidate, PLL_Group);

            // The minimum N is taken with a flag set when any PLL in the group has a 1 Hz input,
            // so one such PLL affects the whole group.
            var Min_N_PLLGroup = Min_N(PLL_Group.PLLs.Any(_ => _.Has_1Hz_Input));

            for (int i = 0; i < PLL_Group.PLLs.Count; i++)
            {
                var PLL = PLL_Group.PLLs[i];

                // Fvco divided by Fdco is the ratio the N divider must provide; below the group's
                // minimum N, the whole candidate is dropped.
                var Fdco = Find_Fdco(PLL, Mi);

                // "Reject the Fdco which is smaller than the minimum NP because no NP divisor can be fulfilled for this Fdco"

                if ((Mi / Fdco) < Min_N_PLLGroup)
                {
                    Candidate = null;
                    break;
                }

                // Example: a 10 GHz Fdco with a 1 MHz Fpfd gives an Mo of 10000.
                var Mo = Fdco / Fpfd;

                // At exactly 1 Hz, Mo is scaled down by 256 before validation; a 1e10 Hz Fdco
                // gives 39062500.
                if (Fpfd == 1)
                {
                    Mo = Mo / 256;
                }

                // Validation sees the scaled Mo, and any one invalid PLL discards the candidate
                // for the whole group.
                if (!Is_Mx_Valid(Mo))
                {
                    Candidate = null;
                    break;
                }

                // Writes only into the candidate's private plan.
                Candidate.Assign_PLL(PLL, Fpfd, Fdco, Mo);
            }

            if (Candidate != null)
            {
                // Evaluate can still reject the candidate, for example when a PLL using I/O delay
                // fails the YZ check.
                if (Candidate.Evaluate())
                {
                    Consist = true;
                    Candidates.Add(Candidate);
                }
            }

            return Consist;
        }

        /// <summary>
        /// Uses only the group's first PLL and sets just Fdco, N and R; with no Fpfd, P or M
        /// assigned, Evaluate leaves those counts at zero.
        /// </summary>
        private void Solve_Free_Run(GroupCandidateList Candidates, RationalFraction Fvco)
        {
            PLLGroup PLL_Group = Candidates.PLL_Group;
            Si538xPLLConfig PLL = PLL_Group.PLLs[0];

            var Fdco = Find_Fdco(PLL, Fvco);
            var Candidate = new GroupCandidate(this, Candidates.Vco_Candidate, PLL_Group);

            Candidate.Assign_Fdco(PLL, Fdco);

            if (Candidate.Evaluate())
            {
                Candidates.Add(Candidate);
            }
        }

        /// <summary>
        /// The Fdco bounds depend on Fvco, and the first common-multiple group of the PLL's output
        /// frequencies within those bounds is refined by Find_Best_Fdco. With no group found, one
        /// of three messages is thrown.
        /// </summary>
        private RationalFraction Find_Fdco(Si538xPLLConfig PLL, RationalFraction Fvco)
        {
            RationalFraction Fdco_Min = Fdco_Min_For_PLL(PLL, Fvco);
            RationalFraction Fdco_Max = Fdco_Max_For_PLL(PLL, Fvco);

            MultipleGroupList Groups = FreqUtils.Find_Common_Multiple_Groups(FreqUtils.CommonMode.Multiple, PLL.Assigned_Outputs, Fdco_Min, Fdco_Max, 1UL, 2UL, 10, Fdco_Solve_Order(PLL.Index), null);

            if (Groups.Count == 0)
            {
                var Conflicts = new List<string>();

                // Only outputs with no alternate plan number, or plan 0, are checked for supply
                // conflicts.
                var Plan_Outputs = PLL.Assigned_Outputs.Where(_ => !_.Alt_Plan_Number.HasValue || _.Alt_Plan_Number == 0);

                foreach (int Supply_Index in Plan_Outputs.Select(_ => _.Supply_Index).Distinct())
                {
                    var Supply_Outputs = Plan_Outputs.Where(_ => _.Supply_Index == Supply_Index);

                    // A supply is reported only if it feeds more than one plan output and its
                    // count equals all outputs assigned to the PLL, including any alternate-plan
                    // outputs.
                    if (Supply_Outputs.Count() > 1)
                    {
                        if (Supply_Outputs.Count() == PLL.Assigned_Outputs.Count())
                        {
                            Conflicts.Add(Supply_Outputs.Select(_ => _.ToStringWithLabel(RationalFraction.FormatMode.Decimal)).Listify(delimiter: "; "));
                        }
                    }
                }

                if (Conflicts.Any())
                {
                    throw new FrequencyPlanUnrealizableException("No common DCO frequency can be found for the outputs sharing a supply:", Conflicts);
                }

                string Output_Names = PLL.Assigned_Outputs.Select(_ => _.User_Name).Listify(delimiter: ", ");

                // If all outputs share one frequency, the cause reported is the DCO range rather
                // than a lack of a common multiple.
                if (PLL.Assigned_Outputs.Select(_ => _.Frequency).Distinct().Count() == 1)
                {
                    throw new FrequencyPlanUnrealizableException("Outputs {0} cannot be synthesized by {1} within its DCO frequency range.", Output_Names, PLL.User_Name);
                }

                throw new FrequencyPlanUnrealizableException("Outputs {0} have no common DCO frequency on {1}.", Output_Names, PLL.User_Name);
            }

            // Only the first group returned is used.
            return Find_Best_Fdco(PLL, Groups[0].Multiple, Fvco);
        }

        /// <summary>
        /// Adds no members; it exists so the group list can create groups of this solver's type.
        /// </summary>
        public class PLLGroup : FpfdPLLGroupBase
        {
            public PLLGroup()
            {
            }
        }

        public class PLLGroupList : FpfdPLLGroupList<PLLGroup>
        {
            /// <summary>
            /// include_free_run_only is true, so free-run-only groups are included and are solved
            /// by Solve_Free_Run.
            /// </summary>
            public PLLGroupList(Si538xDesign design) : base(design, include_free_run_only : true)
            {
            }

            public PLLGroupList(Si5347FreqPlanSolverBase solver) : base(solver, include_free_run_only : true)
            {
            }

            /// <summary>
            /// Factory called by the base list whenever it needs a new group.
            /// </summary>
            protected override PLLGroup Create_Group()
            {
                return new PLLGroup();
            }
        }

        /// <summary>
        /// One trial solution for one PLL group under one VCO candidate. It owns a private plan and
        /// scores filled in by Evaluate.
        /// </summary>
        private class GroupCandidate
        {
            public readonly Si5347FreqPlanSolver2 Solver;
            public readonly PLLGroup PLL_Group;
            public readonly Si5347FreqPlan Plan;

            public GroupCandidate(Si5347FreqPlanSolver2 Solver, VcoCandidate Vco_Candidate, PLLGroup PLL_Group)
            {
                this.Solver = Solver;
                this.PLL_Group = PLL_Group;

                this.Plan = new Si5347FreqPlan(Solver.Design);
                // Pxo and the tone score version are set on the private plan, so tone estimates
                // match the final Solution.
                Solver.Assign_Pxo(this.Plan);
                this.Plan.Tone_Score_Version = Solver.Tone_Score_Version;

                this.Plan.M_Inner = Vco_Candidate.M_Inner;
                this.Plan.Fvco = Vco_Candidate.Fvco;
            }

            public double Tone_Score { get; private set; }
            public int Num_Int_P { get; private set; }
            public int Num_Int_M { get; private set; }
            public double Fpfd { get; private set; }
            public double Fdco_Avg { get; private set; }

            /// <summary>
            /// The threshold is the lower of the solver's Fpfd_Min_IntP and the group's Fin_Min.
            /// Example: 10 and 5 give 5, so a candidate with integer-checked P and Fpfd 4 returns
            /// 0; a candidate with no such P always returns 1.
            /// </summary>
            public int Int_P_Fpfd_Rank()
            {
                RationalFraction FpfdIntP_Min = Solver.Fpfd_Min_IntP;

                if (PLL_Group.Fin_Min != null)
                {
                    if (PLL_Group.Fin_Min < FpfdIntP_Min)
                    {
                        FpfdIntP_Min = PLL_Group.Fin_Min;
                    }
                }

                if (Num_Int_P > 0)
                {
                    if (Fpfd < FpfdIntP_Min)
                    {
                        return 0;
                    }
                }

                return 1;
            }

            public override string ToString()
            {
                return String.Format("Tone score: {0} , Num_Int_P = {1} , Num_Int_M = {2} , Fpfd = {3} , Fdco_Avg = {4}", Tone_Score, Num_Int_P, Num_Int_M, Fpfd.T(), Fdco_Avg.T());
            }

            /// <summary>
            /// Example: a 25 MHz input at a 1 MHz Fpfd gets P of 25. P is set for every input
            /// assigned to the PLL.
            /// </summary>
            public void Assign_PLL(Si538xPLLConfig PLL, RationalFraction Fpfd, RationalFraction Fdco, RationalFraction Mo)
            {
                // Copy Pi = (FrefIN/Fpfd) for all PLL inputs and assign Fpfd

                foreach (var Input in PLL.Assigned_Inputs)
                {
                    this.Plan.P[Input] = Input.Frequency / Fpfd;
                }

                this.Plan.Fpfd[PLL.Index] = Fpfd;
                this.Plan.M_Outer[PLL.Index] = Mo;

                Assign_Fdco(PLL, Fdco);
            }

            /// <summary>
            /// N comes from the plan's Fvco and this Fdco, so Fvco must already be set, which the
            /// constructor does. Example: a 10 GHz Fdco and a 100 MHz output give R of 100.
            /// </summary>
            public void Assign_Fdco(Si538xPLLConfig PLL, RationalFraction Fdco)
            {
                Plan.Fdco[PLL.Index] = Fdco;

                Plan.N.Set(PLL, Plan.Fvco, Fdco);

                // Generate R divider list

                foreach (Si538xClockOutputConfig PLLOutput in PLL.Assigned_Outputs)
                {
                    Plan.R[PLLOutput] = Fdco / PLLOutput.Frequency;
                }
            }

            /// <summary>
            /// Rejects the candidate when any PLL using I/O delay has an M_Outer or input P for
            /// which YZ is false. Otherwise it records the highest output tone score and the Fdco
            /// figure. Free-run groups skip the P, M and Fpfd figures.
            /// </summary>
            public bool Evaluate()
            {
                foreach (var PLL in PLL_Group.PLLs.Where(_ => _.Is_IO_Delay_Used))
                {
                    if (Plan.M_Outer[PLL.Index].YZ() == false)
                    {
                        return false;
                    }

                    foreach (var Input in PLL.Assigned_Inputs)
                    {
                        if (Plan.P[Input].YZ() == false) return false;
                    }
                }

                this.Tone_Score = Plan.Estimate_Output_Tones(false).Max_Output_Tone_Score;

                Fdco_Avg = (double)RationalFraction.GA((Plan.Fdco.BZ()));

                if (PLL_Group.Is_Free_Run_Only == false)
                {
                    // Counts non-null entries across the plan's whole P and M_Outer arrays where
                    // YZ holds.
                    Num_Int_P = Plan.P.Count(_ => _ != null && _.YZ());
                    Num_Int_M = Plan.M_Outer.Count(_ => _ != null && _.YZ());
                    // The group's Fpfd is read from its first PLL; Try_Fpfd gives every PLL the
                    // same value.
                    Fpfd = (double)RationalFraction.GA(Plan.Fpfd[PLL_Group.PLLs[0].Index]);
                }

                return true;
            }
        }

        /// <summary>
        /// The two fields carry the context Try_Fpfd and Solve_Free_Run need beside the list
        /// contents.
        /// </summary>
        private class GroupCandidateList : List<GroupCandidate>
        {
            public VcoCandidate Vco_Candidate;
            public PLLGroup PLL_Group;
        }

        /// <summary>
        /// One Fvco trial, holding the best candidate per group once every group has succeeded.
        /// </summary>
        private class VcoCandidate
        {
            public Si538xDesign Design;
            public RationalFraction Fvco;
            public RationalFraction M_Inner;
            public readonly List<GroupCandidate> Group_Candidates = new List<GroupCandidate>();

            public double Tone_Score { get; private set; }
            public int Num_Int_P { get; private set; }
            public int Num_Int_M { get; private set; }
            public double Fpfd_Avg { get; private set; }
            public double Fdco_Avg { get; private set; }

            public override string ToString()
            {
                return String.Format("Tone score: {0} , Num_Int_P = {1} , Num_Int_M = {2} , Fpfd_Avg = {3} , Fdco_Avg = {4} , Fvco = {5} , M = {6}", Tone_Score, Num_Int_P, Num_Int_M, Fpfd_Avg.T(), Fdco_Avg.T(), Fvco.ToFreqString(), M_Inner.ToDividerString());
            }

            /// <summary>
            /// Tone scores and integer counts are summed, while Fpfd and Fdco are averaged over the
            /// groups. Example: Fpfd values of 1e6 and 2e6 average to 1.5e6. Values accumulate onto
            /// the properties, so this runs once.
            /// </summary>
            public void Compute_Scores()
            {
                foreach (var SP in Group_Candidates)
                {
                    Tone_Score += SP.Tone_Score;
                    Num_Int_P += SP.Num_Int_P;
                    Num_Int_M += SP.Num_Int_M;
                    Fpfd_Avg += SP.Fpfd;
                    Fdco_Avg += SP.Fdco_Avg;
                }

                Fpfd_Avg = Fpfd_Avg / Group_Candidates.Count;
                Fdco_Avg = Fdco_Avg / Group_Candidates.Count;
            }
        }

        #endregion

        #endregion
    }
}
