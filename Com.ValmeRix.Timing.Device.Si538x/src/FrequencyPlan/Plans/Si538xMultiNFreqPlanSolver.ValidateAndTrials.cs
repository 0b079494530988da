/*
 * Validates a multi-N frequency plan and runs the trial searches that build it.
 * Calculate_N_And_R_Dividers turns a VCO frequency and multiplier into an N divider, an
 * intermediate frequency and integer R values for each output. Do_Validate checks the current
 * Solution against the divider and VCO limits and recomputes each output frequency.
 * Is_Valid_Multiple_Group and Is_R_Equals_1_Valid filter candidate common-multiple groups. Both
 * trial methods choose a VCO range and a set of N offsets, then call Solve_For_Fvco_Range, which
 * tests N divider combinations in parallel until Solution becomes valid.
 */
using MultipleGroupFilterMode = A.FidSolveOrder;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using ErrorList = A.MultiLineText;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    using R = global::A.Si538xStringTable;
    public abstract partial class Si538xMultiNFreqPlanSolver : Si538xFreqPlanSolver
    {
        /// <summary>
        /// Holds one output's N and R dividers alongside the frequency it was asked for and the
        /// frequency it actually gets.
        /// </summary>
        public class NAndR
        {
            public RationalFraction Target_Fout;
            public RationalFraction Actual_Fout;
            public RationalFraction N;
            public RationalFraction R;
            public RationalFraction Fid;
            public double OID_Tone_Score;            
            public NAndR()
            {
            }
            /// <summary>
            /// Signed as actual minus target, so an output that runs high is positive: target 100
            /// and actual 101 give +1.
            /// </summary>
            public RationalFraction Error => Actual_Fout - Target_Fout;
        }
        /// <summary>
        /// Result of Calculate_N_And_R_Dividers: one N and Fid shared by the outputs, plus each
        /// output's integer R keyed by the output's Index.
        /// </summary>
        public class NAndRDividers
        {
            public RationalFraction N;
            public RationalFraction Fid;
            public Dictionary<int, uint> R;
            public NAndRDividers()
            {
            }
        }
        /// <summary>
        /// Starts from Fid = Fvco / M. When any output is at or below half of Fvco_Max and M is
        /// odd, M is halved and Fid doubled, so Fvco / M still equals Fid. Each output's R is then
        /// Fid / Fout, rounded to the nearest integer only when the design allows Nx-to-Fout error.
        /// Any value that fails the limits throws instead of returning.
        /// </summary>
        internal NAndRDividers Calculate_N_And_R_Dividers(Si538xDesign Design, RationalFraction Fvco, RationalFraction M, IEnumerable<Si538xClockOutputConfig> Target_Outputs)
        {
            // Attempt to eliminate R=1/2 if any R<1/2
            var A = new
            {
                M = M,
                Fid = Fvco / M
            };
            // The halving below only runs when this test passes and M is odd. Example: Fvco 9000
            // and M 9 give Fid 1000, which becomes M 4.5 and Fid 2000.
            if(Target_Outputs.Any(x=>x.Frequency <= Fvco_Max / 2))
            {
                if(A.M.IsOdd)
                {
                    // Assigning a new anonymous object to A compiles only because it has the same
                    // property names and types, in the same order, as the first one.
                    A = new
                    {
                        M = A.M / 2,
                        Fid = A.Fid * 2
                    };
                    // The halved, possibly fractional M must still fit the N limits, or the method
                    // throws.
                    if(!N_Limits.Can_Store(A.M) )
                    {
                        throw new Exception("This won't ever happen because M>4");
                    }
                }
            }
            var R_Numerators = new Dictionary<int, uint>();
            foreach(var Target_Output in Target_Outputs)
{
                var Rprime = A.Fid / Target_Output.Frequency;
                // Ties round up, because the test is a strict less-than: R' = 3.5 is 0.5 from both
                // 3 and 4, so 4 is chosen.
                if(Rprime.IsFractional && Design.Allow_Freq_Plan_Nx_To_Fout_Error)
                {
                    var Lower_R = Rprime.Floor();
                    var Upper_R = Rprime.Ceiling();
                    Rprime = RationalFraction.Abs(Rprime - Lower_R) < RationalFraction.Abs(Rprime - Upper_R) ? Lower_R : Upper_R;
                }
                // Keyed by Index, so if two outputs share an Index the later one overwrites the
                // earlier.
                R_Numerators[Target_Output.Index] = (uint)Rprime;
                // The limit check gets the rounded R' and the M that may have been halved.
                if(!R_Limits.Can_Store(this,Target_Output, Rprime, A.M))
                {
                    throw new Exception("This also won't happen because the limits have been applied upstream");
                }
            }
            return new NAndRDividers()
            {
                N = A.M,
                Fid = A.Fid,
                R = R_Numerators
            };
        }

        /// <summary>
        /// Appends one message for every problem instead of stopping at the first. It checks the
        /// Fvco range, used N values, enabled inputs' P, enabled outputs' R and M_Inner, then
        /// whether each output is driven and hits its frequency.
        /// </summary>
        protected override  void Do_Validate(ErrorList Errors)
        {
            // Both bounds are inclusive, so an Fvco exactly at Fvco_Min or Fvco_Max passes.
            if (Solution.Fvco < Fvco_Min || Solution.Fvco > Fvco_Max)
            {
                Errors.Add(R.String(211762), Solution.Fvco .ToFreqString());
            }
            // Only N dividers that exist and are in use are checked.
            foreach (var N in Solution.N.Non_Null())
            {
                if (N.Is_Used)
                {
                    // An empty string means the value is within limits; any other text is added to
                    // the message.
                    var N_Error = N_Limits.Error(N.Value);
                    if (N_Error != "")
                    {
                        Errors.Add(R.String(211855), Design.Meta.N_Name(N.Index), N.Value, N_Error);
                    }
                    else
                    {
                        // The extra bounds for N = 5 are checked only when N has passed the
                        // general limits, and each bound only when it is set.
                        if (Fvco_Min_For_N_Equals_5 != null)
                        {
                            if (N.Value == 5)
                            {
                                if (Solution.Fvco < Fvco_Min_For_N_Equals_5)
                                {
                                    Errors.Add(R.String(211902), Design.Meta.N_Name(N.Index), Solution.Fvco.ToFreqString());
                                }
                            }
                        }
                        if (Fvco_Max_For_N_Equals_5 != null)
                        {
                            if (N.Value == 5)
                            {
                                if (Solution.Fvco > Fvco_Max_For_N_Equals_5)
                                {
                                    Errors.Add(R.String(212025), Design.Meta.N_Name(N.Index), Solution.Fvco.ToFreqString());
                                }
                            }
                        }
                    }
                }
            }
            foreach (var Input in Inputs)
            {
                var P = Solution.P[Input];
                if (P != null)
                {
                    if (Input.Is_Enabled)
                    {
                        // P is checked only when it is set, the input is enabled, and the input
                        // has a hardware P divider.
                        if(Input.Has_Hardware_P_Divider)
                        {
                            var P_Error = P_Limits.Error(P);
                            if (P_Error != "")
                            {
                                Errors.Add(R.String(201883), Input.Suffix, P, P_Error);
                            }
                        }
                    }
                }
            }

            foreach(var Output in Outputs)
            {
                var R_For_Output = Solution.R[Output];
                if (R_For_Output != null)
                {
                    if (Output.Is_Enabled)
                    {
                        // The whole Solution.N is passed, so whether an R is allowed can depend on
                        // the N dividers.
                        var R_Error = R_Limits.Error(this,Output, R_For_Output, Solution.N);
                        if (R_Error != "")
                        {
                            Errors.Add(R.String(202201), Output.Suffix, R_For_Output, R_Error);
                        }
                    }
                }
            }
            // M_Inner is optional; a null value skips this check.
            if(Solution.M_Inner != null)
            {
                var M_Inner_Error = M_Inner_Limits.Error(Solution.M_Inner);
                if(M_Inner_Error != "")
                {
                     Errors.Add(R.String(212155), Solution.M_Inner, M_Inner_Error);
                }
            }
            // Check R error - only for clock outputs
            foreach (var Output in Outputs)
            {
                // Is this output actually driven by the solution?
                var N = Solution.Find(Output);
                // A null means no N divider drives this output. That is reported, and the
                // frequency check is skipped.
                if (N == null)
                {
                    Errors.Add(R.String(212212), Output.User_Name );
                }
                else
                {
                    var R_For_Output = Solution.R[Output];
                    if(R_For_Output == null)
                    {
                        // Without an R no output frequency can be computed, so this output is
                        // reported and the loop moves on.
                        Errors.Add(R.String(202120), Output.User_Name);
                        continue;
                    }

                    // For now we'll ignore any round off error (between Integer and RationalFraction)
                    // issues and assume that N=64.75 isn't a problem. 
                    var Calculated_Fout = Solution.Fvco / N.Value / R_For_Output;
                    // Example: Fvco 10000, N 10 and R 4 give 250, which must equal the output's
                    // frequency exactly unless the design allows Nx-to-Fout error.
                    if (Calculated_Fout != Output.Frequency && !Design.Allow_Freq_Plan_Nx_To_Fout_Error)
                    {
                        Errors.Add(
                            R.String(202005),
                            Output.User_Name,
                            Output.Frequency.ToFreqString(),
                            Calculated_Fout.ToFreqString());
                    }
                }
            }


        }
        /// <summary>
        /// Works over a ToList snapshot so that removing groups from Groups does not disturb the
        /// enumeration.
        /// </summary>
        private void Remove_Invalid_Multiple_Groups(MultipleGroupList Groups)
        {
            foreach(var Group in Groups.Cast<MultipleGroup>().ToList() )
            {
                if (!Is_Valid_Multiple_Group(Group))
                {
                    var Remove = Groups.Remove(Group);
                }
            }
        }
        /// <summary>
        /// Dividing the VCO bounds by the group's multiple gives the range of N that could produce
        /// that multiple. With a fixed Fvco, N is exact and goes through the N = 5 and fractional-N
        /// checks. Every clock in the group must then divide the multiple by 1 or by an even
        /// number. With a ranged Fvco, the group is rejected only when both ends give fractional N
        /// below Min_Frac_N.
        /// </summary>
        private bool Is_Valid_Multiple_Group(MultipleGroup Group)
        {
            var Fvco_Max_Dividiable = Fvco_Max / Group.Multiple;
            var Fvco_Min_Dividiable = Fvco_Min / Group.Multiple;
            if(Fvco_Max == Fvco_Min)
            {
                var Max_N = Fvco_Max_Dividiable;

                //Copied code in Is_Valid_Common_Multiple_Group - must be identical for each instance
                if (Max_N == 5 && Fvco_Max_For_N_Equals_5 != null)
                {
                    if (Fvco_Max > Fvco_Max_For_N_Equals_5)
                    {
                        return false;
                    }
                }
                if(Max_N == 5)
                {
                    if (Fvco_Min_For_N_Equals_5 != null)
                    {
                        if (Fvco_Max < Fvco_Min_For_N_Equals_5)
                        {
                            return false;
                        }
                    }
                }
                // A fractional N below Min_Frac_N is rejected, with 7.5 as the only exception.
                if (Max_N.IsFractional)
                {
                    if (Max_N != 7.5 && Max_N < Min_Frac_N)
                    {
                        return false;
                    }
                }

            }



            foreach (var Clock in Group.Clocks)
            {
                // Example: a multiple of 500 with a 125 clock gives 4, which is even and allowed.
                // A 100 clock gives 5 and rejects the group. A 500 clock gives 1, which needs the
                // R = 1 check.
                var Divider_For_Fout = Group.Multiple / Clock.Frequency;
                if (Divider_For_Fout == 1)
                {
                    if(!Is_R_Equals_1_Valid(Clock))
                    {
                        return false;
                    }
                }
                else
                {
                    if (Divider_For_Fout % 2 != 0)
                    {
                        return false;
                    }
                }
            }
            if (Fvco_Min != Fvco_Max)
            {
                // Always ok if I can drive it from the bottom or top of the range
                var Top_N = Fvco_Max_Dividiable;
                var Bottom_N = Fvco_Min_Dividiable;
                if (Top_N == 7.5 || Bottom_N == 7.5)
                {
                    return true;
                }

                // Always ok if adjacent or same N in range
                if (Bottom_N.Ceiling() <= Top_N.Floor())
                {
                    return true;
                }

                // If we're under the magic limit check all current N dividers
                if(Top_N < Min_Frac_N)
                {
                    // A Top_N at or above Min_Frac_N, or an integer end, falls through to true.
                    if(Top_N.IsFractional && Bottom_N.IsFractional)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool Is_R_Equals_1_Valid(IClockConfig Clock)
        {
            return Is_R_Equals_1_Valid(Clock.Frequency);
        }
        /// <summary>
        /// R = 1 needs Allow_R_Equals_1 and a frequency strictly above Fvco_Min / (2 * Min_Frac_N).
        /// Example: Fvco_Min 100 and Min_Frac_N 10 give a threshold of 5, so a frequency of exactly
        /// 5 fails.
        /// </summary>
        private bool Is_R_Equals_1_Valid(RationalFraction Frequency)
        {
            if(Allow_R_Equals_1)
            {
                return Frequency > Fvco_Min / ( 2 * Min_Frac_N );
            }
            return false;
        }

        // Oversample to account for non viability of Fvco range 
        private IEnumerable<uint> Oversampled_N_Range(RationalFraction Min, RationalFraction Max)
        {
            // Makes two passes. The first yields the integers inside [Min, Max]; the second yields
            // floor(Min) to ceil(Max), so the inner values come out twice. Example: Min 6.2 and
            // Max 8.7 yield 7, 8, then 6, 7, 8, 9.
            var L = Math.Ceiling(Min.ToDouble()).To_Uint();
            var U = Math.Floor(Max.ToDouble()).To_Uint();
            for(var I = L; I <=U ; I++)
            {
                yield return I;
            }
            L = Math.Floor(Min.ToDouble()).To_Uint();
            U = Math.Ceiling(Max.ToDouble()).To_Uint();
            for(var I = L; I <= U; I++)
            {
                yield return I;
            }
        }
        protected MultipleGroupList  Find_Fid_Multiple_Groups(
            FreqUtils.CommonMode mode,
            IEnumerable<IClockConfig> outputs,
            int max_num_multiples,
            MultipleGroupFilterMode filter_and_sort_mode = MultipleGroupFilterMode.FilterAndSort)
        {
            // Include_Output_1 is 1 when any output is below 3.125 MHz and 2 otherwise. It is
            // passed on next to the constant 1.
            var Include_Output_1_9 = outputs.Any(X => X.Frequency < 3.125.MHz());
            var Include_Output_1 = Include_Output_1_9 ? 1U :2U;
            return FreqUtils.Find_Common_Multiple_Groups(
                mode,
                outputs,
                Fid_Min,
                Fid_Max,
                1,
                Include_Output_1,
                max_num_multiples,
                Fdco_Solve_Order(),
                X => Is_Valid_Common_Multiple_Group(X).IsTrue()
                );
        }

        /// <summary>
        /// Each Mi trial fixes the VCO at Mi * Fpfdi by passing that value as both the minimum and
        /// the maximum of the range. Assign_Pxo runs before Solution.Fpfdi is read. With Max_Trials
        /// at int.MaxValue, Take does not cut the trial sequence short.
        /// </summary>
        protected void Solve_Via_MXAXB_Trials()
        {
            Log.Info(R.String(212293));//"Attempting MXAXB planning...
            // Divided outputs are ignored unless the design passes the free-run-only test for all
            // available PLLs.
            var Ignore_Divided_Outputs = !Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun);
            var Max_Trials = int.MaxValue;
            var Mi_Fracs = Gen_Mi_Fracs(Ignore_Divided_Outputs);
            Assign_Pxo();
            var Fpfdi = Solution.Fpfdi;
            foreach (var Mi in Get_Mi_Trials(Fpfdi, null, Fvco_Min, Fvco_Max, Mi_Fracs).Take(Max_Trials))
            {
                var M = Mi * Fpfdi;

                var N0_Offset_Trial = new RationalFraction[] { 0 }; // This is the only thing the solver supports
                Solve_For_Fvco_Range(M, M, N0_Offset_Trial);
                
            }
        }

        /// <summary>
        /// Searches the full Fvco_Min to Fvco_Max range. The N0 offsets to try depend on the
        /// configured planner priority.
        /// </summary>
        protected void Solve_Via_N0_Trials()
        {

            Log.Info(R.String(212368));//"Attempting N0 planning..."

            var Planner_Priority = Design.Config.Planner_Priority;
            IEnumerable<RationalFraction> N0_Offsets;
            // Default and LowestJitterOutput try only a zero offset. A missing priority or any
            // other mode tries every offset in Default_N0_Offsets.
            if (Planner_Priority == null)
            {
                N0_Offsets = Default_N0_Offsets;
            }
            else if (Planner_Priority.Mode == Si538xPlannerPriority.ModeID.MaxIntegerNOutputs || Planner_Priority.Mode == Si538xPlannerPriority.ModeID.LowestJitterOutput)
            {
                N0_Offsets = new RationalFraction[] { 0 };
            }
            else
            {
                N0_Offsets = Default_N0_Offsets;
            }
            Solve_For_Fvco_Range(Fvco_Min, Fvco_Max, N0_Offsets);
        }
        /// <summary>
        /// Runs one iteration per entry in N_Divider_Combinations. Iteration 0 uses the first
        /// combination; every other iteration draws a random combination. Each iteration tries
        /// every offset for each element of the combination, applying it when N_Is_Valid passes. It
        /// stops once Solution is valid.
        /// </summary>
        protected void Solve_For_Fvco_Range(
            RationalFraction fvco_min,
            RationalFraction fvco_max,
            IEnumerable<RationalFraction> nprime_offsets)
        {

            // Counts calls; the counter is incremented outside any lock.
            Solve_For_Fvco_Range_Run_Number++;
            // The lock object is created per call, so it only serializes Apply among this call's
            // iterations.
            var L = new object();
            // The searches (Find_Solutions, Apply) swap Solution under Search_Lock, so it is read
            // under that lock too.
            Func<bool> Is_Solved = () => { lock (Search_Lock) { return Solution.Is_Valid(); } };
            // Parallel.For returns only after every iteration has finished. A return inside the
            // lambda ends just that iteration.
            var Parallel_Loop = Parallel.For(0, N_Divider_Combinations.Count, (I) =>
            {
                var N = I == 0 ? N_Divider_Combinations[0] : N_Divider_Combinations.Random_Divider_Combination() as Solution_Group_FVCO;
                foreach (var NZ in N )
                {
                    foreach (var NPM in nprime_offsets)
                    {
                        if (N.N_Is_Valid(this, NPM, fvco_min, fvco_max))
                        {
                            lock (L)
                            {
                                // Repeated under the lock so the check that admits Apply sees any
                                // change made by another iteration's Apply after the first check.
                                if (N.N_Is_Valid(this, NPM, fvco_min, fvco_max))
                                {
                                    N.Apply(Solution);
                                }
                            }
                        }
                        // The iterations stop once any of them has made Solution valid. Other
                        // iterations may still apply a combination before they see this; every
                        // applied combination is kept in Solutions and ranked afterwards.
                        if (Is_Solved())
                        {
                            return;
                        }
                    }
                    if (Is_Solved())
                    {
                        return;
                    }
                }
                

            });
        }
        /// <summary>
        /// True when any output of this N divider currently has R equal to 1 in Solution.
        /// </summary>
        private bool Has_Output_With_R_Equals_1(NDivider N_Divider)
        {
              return N_Divider.Outputs.Any(Is_R_Equals_1);
        }
        private bool Is_R_Equals_1(Si538xClockOutputConfig Output)
        {
            // Indexes Solution.R by the output's Index, whereas Do_Validate indexes it by the
            // output object.
            return Solution.R[Output.Index] == 1;
        }

    }
}
