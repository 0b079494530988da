using SolveOrder = A.FidSolveOrder;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    // The multi-N solver's steps that its other pieces call under these names.
    public abstract partial class Si538xMultiNFreqPlanSolver : Si538xFreqPlanSolver
    {
        // One combination is searched at a time (Find_Solutions), as the search plans on the solver's Solution.
        private readonly object Search_Lock = new object();

        /// <summary>Plans every output for the current common quotient and returns the best plan.</summary>
        protected Si538xMultiNFreqPlan Do_Solve_For_This_CQ()
        {
            Solve_Frequency_Plan();
            return Solution;
        }

        /// <summary>
        /// Fixes the values derived from the chosen Fvco: the inner M divider (Fvco over the inner
        /// PFD frequency) where Solve_Fpfd left it unset.
        /// </summary>
        protected void Choose_Final_Values_For_Fdco_M_2()
        {
            if (Solution == null || RationalFraction.KA(Solution.Fvco, null)) return;
            if (RationalFraction.KA(Solution.M_Inner, null) && RationalFraction.LA(Solution.Fpfdi, null))
                Solution.M_Inner = RationalFraction.HZ(Solution.Fvco, Solution.Fpfdi);
        }

        protected Si538xMultiNFreqPlan Create_Initial_Frequency_Plan() { return Create_Solution(); }

        /// <summary>The lowest Fvco can not be below the highest output times the smallest N and R.</summary>
        protected void Update_Fvco_Range(RationalFraction max_freq)
        {
            if (RationalFraction.KA(max_freq, null)) return;
            var lowest = max_freq * (RationalFraction)Min_N * (RationalFraction)(double)Min_R;
            if (lowest > Fvco_Min) Fvco_Min = lowest;
        }

        /// <summary>
        /// Merges the groups whose multiples are the same frequency, and drops the groups that no N
        /// and R can reach (Is_Valid_Multiple_Group).
        /// </summary>
        protected void Combine_Fid_Multiple_Groups(MultipleGroupList groups)
        {
            foreach (var same in groups.GroupBy(g => g.Multiple).Where(g => g.Count() > 1).ToList())
            {
                var first = same.First();
                foreach (var other in same.Skip(1))
                {
                    first.Add_Range(other.Clocks);
                    groups.Remove(other);
                }
            }
            Remove_Invalid_Multiple_Groups(groups);
        }

        /// <summary>Puts the combinations that need the fewest N dividers first (stable).</summary>
        protected void ReOrg_N_Seqeunces(PossibleNDividerCombinationsList combinations)
        {
            var ordered = combinations.Select((c, i) => new { c, i }).OrderBy(x => x.c.Count).ThenBy(x => x.i).Select(x => x.c).ToList();
            combinations.Clear();
            combinations.AddRange(ordered);
        }

        /// <summary>The order the candidates were found in (the Simple_Order keys), so the ranking is the same every run.</summary>
        protected static int AN428_CompareForBetter(PossibleSolution soln1, PossibleSolution soln2)
        {
            int c = soln1.Simple_Order0.CompareTo(soln2.Simple_Order0);
            if (c == 0) c = soln1.Simple_Order1.CompareTo(soln2.Simple_Order1);
            if (c == 0) c = soln1.Simple_Order2.CompareTo(soln2.Simple_Order2);
            if (c == 0) c = soln1.Simple_Order3.CompareTo(soln2.Simple_Order3);
            if (c == 0) c = soln1.Simple_Order4.CompareTo(soln2.Simple_Order4);
            return c;
        }

        /// <summary>Fvco (in GHz, as FvcoScaled) at or below which the ranking holds every solution equal.</summary>
        protected double Fvco_Neutral_Threshold { get { return Fvco_Min.ToDouble() / 1e9; } }

        internal NAndRDividers Calculate_N_And_R(Si538xDesign design, RationalFraction fvco, RationalFraction m, IEnumerable<Si538xClockOutputConfig> outputs)
        {
            return Calculate_N_And_R_Dividers(design, fvco, m, outputs);
        }

        protected IEnumerable<uint> Candidate_Int_R(RationalFraction fvco, RationalFraction frequency)
        {
            return Allowable_R_Divider_Values(fvco, frequency);
        }

        // R = 1 (fast lock) is allowed where the part allows R = 1.
        protected bool Allow_Fast_Frequency_Lock { get { return Allow_R_Equals_1; } }

        protected bool Fvco_Is_In_Range(RationalFraction fvco) { return fvco >= Fvco_Min && fvco <= Fvco_Max; }

        /// <summary>The test Find_Fid_Multiple_Groups hands on for each multiple: the N = 5 and fractional-N limits at a fixed Fvco.</summary>
        protected bool Is_Valid_Common_Multiple_Group(RationalFraction multiple)
        {
            if (Fvco_Max != Fvco_Min) return true;
            var Max_N = Fvco_Max / multiple;
            //Copied code in Is_Valid_Multiple_Group - must be identical for each instance
            if (Max_N == 5 && Fvco_Max_For_N_Equals_5 != null && Fvco_Max > Fvco_Max_For_N_Equals_5) return false;
            if (Max_N == 5 && Fvco_Min_For_N_Equals_5 != null && Fvco_Max < Fvco_Min_For_N_Equals_5) return false;
            if (Max_N.IsFractional && Max_N != 7.5 && Max_N < Min_Frac_N) return false;
            return true;
        }

        // The search order of the JESD 16.8 GHz clocks' multiples: not stated, the default one.
        protected static class JESD204MODE
        {
            public const SolveOrder JESD_16800M = SolveOrder.FilterAndSort;
        }

        /// <summary>The offsets tried on the N0 divider: none beside zero is stated by the code.</summary>
        protected static readonly RationalFraction[] Default_N0_Offsets = new RationalFraction[] { 0 };

        /// <summary>
        /// One combination of N divider groups, searched over an Fvco range (Find_Best_Solution):
        /// N_Is_Valid finds the candidate solutions, Apply adds them to the solver's.
        /// </summary>
        protected class Solution_Group_FVCO : List<PossibleNDividerMultipleGroup>
        {
            internal readonly int Index;
            private Si538xMultiNFreqPlanSolver solver;
            private RationalFraction offset, fvco_min, fvco_max;
            private List<PossibleSolution> found;

            public Solution_Group_FVCO(int index, IEnumerable<PossibleNDividerMultipleGroup> groups) : base(groups) { Index = index; }

            public bool N_Is_Valid(Si538xMultiNFreqPlanSolver solver, RationalFraction offset, RationalFraction fvco_min, RationalFraction fvco_max)
            {
                if (found == null || this.solver != solver || offset != this.offset || fvco_min != this.fvco_min || fvco_max != this.fvco_max)
                {
                    this.solver = solver; this.offset = offset; this.fvco_min = fvco_min; this.fvco_max = fvco_max;
                    found = solver.Find_Solutions(Index, fvco_min, offset, fvco_max);
                }
                return found.Count > 0;
            }

            public void Apply(Si538xMultiNFreqPlan solution)
            {
                if (found == null || found.Count == 0) return;
                lock (solver.Search_Lock)
                {
                    solver.Solutions.AddRange(found);
                    solver.Solution = found[found.Count - 1].Plan;
                }
                found = new List<PossibleSolution>();
            }
        }

        // Runs Find_Best_Solution for one combination on a list of its own, and hands back what it found.
        private List<PossibleSolution> Find_Solutions(int index, RationalFraction fvco_min, RationalFraction offset, RationalFraction fvco_max)
        {
            lock (Search_Lock)
            {
                var all = Solutions;
                var plan = Solution;
                Solutions = new List<PossibleSolution>();
                try
                {
                    Find_Best_Solution(index, fvco_min, new[] { offset }, fvco_max, new object());
                    return Solutions;
                }
                finally
                {
                    Solutions = all;
                    Solution = plan;
                }
            }
        }
    }
}
