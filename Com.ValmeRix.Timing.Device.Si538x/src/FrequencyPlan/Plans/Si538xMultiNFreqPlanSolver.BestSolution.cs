/*
 * Searches the divider groups of one combination in parallel for VCO frequencies at which every
 * group's N divider can be set within limits, and records each workable plan in Solutions. For
 * each group it scales the group's Fid by increasing multipliers and builds candidate N values
 * near the lowest allowed VCO. It then checks that each candidate's Fvco also suits every other
 * group. A candidate that passes is written into the shared Solution under solutionLock, and
 * Solve_Fpfd and Finish run before it is added; an exception there is only reported through
 * OnDebugMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans {

    /// <summary>
    /// A frequency plan in which at least one multiple group contains more than one N divider
    /// </summary>
    public abstract partial class Si538xMultiNFreqPlanSolver : Si538xFreqPlanSolver {

        /// <summary>
        /// nOffsets are added to the rounded-up N at fvcoMin to form the integer and fractional
        /// candidates for each multiplier.
        /// </summary>
        private void Find_Best_Solution(int combinationIndex, RationalFraction fvcoMin,
            IEnumerable<RationalFraction> nOffsets, RationalFraction fvcoMax, object solutionLock) {
            IList<PossibleNDividerMultipleGroup> combinations = N_Divider_Combinations[combinationIndex];

            // Each group index may run on its own thread, so the candidates list and nPossible are
            // local to one iteration, and shared state is only written inside the lock.
            Parallel.For(0, Num_N_Dividers,
            groupIndex => {
                PossibleNDividerMultipleGroup possibleNDivider = combinations[groupIndex];
                int multiplier = 1;
                while (multiplier <= Max_Num_N_Primes_To_Try) {
                    RationalFraction fid = possibleNDivider.Fid * multiplier;
                    RationalFraction nAtFvcoMin = fvcoMin / fid;

                    // On a 5380 an exact 7.5 is kept unrounded; any other value is rounded up, so
                    // fvcoMin / fid = 12.3 gives 13.
                    double nCeiling = (double)nAtFvcoMin;
                    if (!(Is_5380 && nCeiling == 7.5))
                        nCeiling = Math.Ceiling(nCeiling);

                    // Fid grows with the multiplier, so nAtFvcoMin only shrinks on later passes
                    // and leaving the loop loses nothing.
                    if (nCeiling < N_Limits.Min)
                        //All multiples will be less then the min N divider (Ceiling makes sure of this)
                        break;

                    //Try all combos of N and R
                    List<RationalFraction> candidates = new List<RationalFraction>();
                    foreach (RationalFraction offset in nOffsets) {
                        //Can't use a fractional value on the 5380
                        if (Is_5380 && offset.Is_Fractional())
                            continue;

                        RationalFraction n = ((RationalFraction)nCeiling) + offset;

                        // An offset that drops N below the minimum is reflected above it instead;
                        // with Min 4 and offset 0.5, n becomes 4.5.
                        if (n < N_Limits.Min)
                            n = (N_Limits.Min + 1) - offset;

                        candidates.Add(n);
                    }
                    // When fvcoMin is not a whole multiple of fid, the exact fractional N at
                    // fvcoMin is also tried, plus the N at fvcoMax if the range is not a single
                    // point.
                    if (nAtFvcoMin.Is_Fractional()) {
                        candidates.Add(nAtFvcoMin);
                        if (fvcoMax > fvcoMin)
                            candidates.Add(fvcoMax / fid);
                    }

                    for (int candidateIndex = 0; candidateIndex < candidates.Count; candidateIndex++) {
                        RationalFraction n = candidates[candidateIndex];
                        RationalFraction fvco = n * fid;

                        // Candidates are not deduplicated, so the same N can be checked more than
                        // once; here those with Fvco outside the range or an N that cannot be
                        // stored are dropped.
                        if (fvco < fvcoMin || fvco > fvcoMax
                            || !N_Limits.Can_Store(n, DividerLimitCheckMode.Allow_Fractional))
                            continue;

                        // N = 5 has its own optional VCO bounds, and a null bound adds no limit.
                        if (Fvco_Min_For_N_Equals_5 != null && fvco < Fvco_Min_For_N_Equals_5 && n == 5)
                            continue;
                        if (Fvco_Max_For_N_Equals_5 != null && fvco > Fvco_Max_For_N_Equals_5 && n == 5)
                            continue;

                        // The five Simple_Order values record where in the loops this candidate
                        // was produced: run number, combination, group, multiplier and candidate
                        // index.
                        PossibleSolution nPossible = new PossibleSolution();
                        nPossible.Simple_Order0 = Solve_For_Fvco_Range_Run_Number;
                        nPossible.Simple_Order1 = combinationIndex;
                        nPossible.Simple_Order2 = groupIndex;
                        nPossible.Simple_Order3 = multiplier;
                        nPossible.Simple_Order4 = candidateIndex;

                        //Don't use the same solution object - otherwise when finished, the other solutions will be modified!
                        nPossible.Plan = Create_Initial_Frequency_Plan();
                        //Make sure the divider is assigned to the correct index!
                        foreach (NDivider divider in Manually_Assigned_N_Dividers)
                            nPossible.Plan.N[divider.Index].Index = divider.Index;

                        // A group with one distinct output frequency gets N and R from
                        // Calc_N_And_R, which signals that no R fits by throwing.
                        if (possibleNDivider.Clocks.Num_Unique_Frequencies() == 1) {
                            try {
                                NAndR nAndR = Calc_N_And_R(fvco, possibleNDivider.Clocks.First(), groupIndex);

                                nPossible.Add_N(
                                    new PossibleNDivider(false, nAndR.N,
                                        fvco / nAndR.N,
                                        possibleNDivider.N_Index,
                                        possibleNDivider.Clocks));
                            } catch {
                                //If can't find R, then skip
                                continue;
                            }
                        } else {
                            // A group with several frequencies is rejected if Fid over any clock
                            // frequency is something other than 1 or an even integer: a ratio of 3
                            // or 1.5 rejects, while 2 or 4 passes.
                            bool oddRatio = false;
                            foreach (IClockConfig config in possibleNDivider.Clocks) {
                                RationalFraction ratio = fid / config.Frequency;
                                if (ratio != 1 && ratio % 2 != 0) {
                                    oddRatio = true;
                                    break;
                                }
                            }

                            if (oddRatio)
                                continue;

                            nPossible.Add_N(
                                new PossibleNDivider(true, n, fid, possibleNDivider.N_Index,
                                possibleNDivider.Clocks));
                        }

                        bool failed = false;
                        // Every other group must fit the same Fvco, and the first one that cannot
                        // ends the check and drops the candidate.
                        for (int otherIndex = 0; otherIndex < Num_N_Dividers; otherIndex++) {
                            if (otherIndex != groupIndex) {
                                PossibleNDividerMultipleGroup other = combinations[otherIndex];

                                if (other.Clocks.Num_Unique_Frequencies() == 1) {
                                    try {
                                        NAndR otherNAndR = Calc_N_And_R(fvco, other.Clocks.First(), otherIndex);

                                        nPossible.Add_N(new PossibleNDivider(false, otherNAndR.N, fvco / otherNAndR.N, other.N_Index, other.Clocks));
                                    } catch {
                                        //If can't find R, then skip
                                        failed = true;
                                        break;
                                    }
                                } else {
                                    // N for a multi-frequency group is Fvco over its Fid and may
                                    // be fractional; it is kept only if N_Limits can store it.
                                    RationalFraction otherN = fvco / other.Fid;
                                    if (N_Limits.Can_Store(otherN, DividerLimitCheckMode.Allow_Fractional))
                                        nPossible.Add_N(new PossibleNDivider(false, otherN, other.Fid, other.N_Index, other.Clocks));
                                    else {
                                        failed = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (!failed) {
                            // Solution is shared between threads, so setting it, solving and
                            // adding to Solutions happen together under one lock; otherwise
                            // another group could replace the plan mid-solve.
                            lock (solutionLock) {
                                Solution = nPossible.Plan;
                                Solution.Fvco = fvco;
                                try {
                                    Solve_Fpfd();
                                    nPossible.Finish(this);
                                    Solutions.Add(nPossible);
                                } catch (Exception z) {
                                    OnDebugMessage("{0}", new object[] { z.Message });
                                }
                            }
                        }
                    }

                    multiplier++;
                }
            });
        }

        /// <summary>
        /// Any even R is accepted. R = 1 passes only with fast lock enabled and Fvco in range, and
        /// otherwise fails the even test, as does any odd R such as 3.
        /// </summary>
        private bool Is_Allowed_R_Divider(RationalFraction fvco, RationalFraction n, BigInteger r) {
            if (Allow_Fast_Frequency_Lock) {
                if (r == 1)
                    //R = 1 is only allowed for fast lock when Fvco is in range
                    if (Fvco_Is_In_Range(fvco))
                        return true;
            }
            return r % 2 == 0;
        }

        private IEnumerable<uint> Allowable_R_Divider_Values(RationalFraction fvco, RationalFraction frequency) {
            // Each R bound is fvco / (N × frequency) at an N limit, so N_Limits.Max gives the
            // lowest R. With fvco 100, frequency 5 and N limits 4 to 10, minR = 2 and maxR = 5,
            // and the method yields 2 and 4.
            RationalFraction minR = fvco / (N_Limits.Max * frequency);
            RationalFraction maxR = fvco / (N_Limits.Min * frequency);

            uint first = (uint)minR.Ceiling();
            uint last = (uint)maxR.Floor();

            uint r = first;
            // R = 1 is yielded whenever the rounded-up lower bound is 0 or 1, judged from first
            // alone.
            if (r == 0)
                r = 1;
            if (r == 1)
                yield return 1;

            //All other R dividers must be even
            if (r % 2 != 0)
                r += 1;

            for (; r <= last; r += 2)
                yield return r;
        }
    }
}
