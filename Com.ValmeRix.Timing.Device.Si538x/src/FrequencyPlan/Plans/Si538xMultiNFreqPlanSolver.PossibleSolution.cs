/*
 * Nested types for a multi-N frequency plan search. A PossibleSolution collects proposed N
 * dividers through Add_N. Finish then writes them into the plan's N dividers, has the solver
 * compute N and R, counts the integer dividers and estimates the output tones. The ranking keys
 * are read from that state afterwards. PossibleNDivider carries one proposed divider,
 * PossibleNDividerMultipleGroup wraps a MultipleGroup with an optional pinned index, and
 * PossibleNDividerCombinationsList hands out divider combinations as Solution_Group_FVCO. Plan
 * must be set and Finish called before Tones or any tone-based key is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Estimator;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Nodes;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    public abstract partial class Si538xMultiNFreqPlanSolver : Si538xFreqPlanSolver
    {
        protected class PossibleSolution
        {
            #region Public Fields

            public int Simple_Order0;
            public int Simple_Order1;
            public int Simple_Order2;
            public int Simple_Order3;
            public int Simple_Order4;

            #endregion Public Fields

            #region Private Fields

            /// <summary>
            /// Candidates from Add_N, consumed by Finish and then set to null, so all Add_N calls
            /// must come before Finish.
            /// </summary>
            private List<PossibleNDivider> possible_n_list;

            #endregion Private Fields

            #region Public Constructors

            public PossibleSolution()
            {
                possible_n_list = new List<PossibleNDivider>();
            }

            #endregion Public Constructors

            #region Public Properties

            public int Number { get; set; }
            public Si538xMultiNFreqPlan Plan { get; set; }

            public Si538xFreqPlan.OutputToneResults Tones { get; private set; }

            public int Num_Integer_P { get; private set; }
            public int Num_Integer_N { get; private set; }
            public int Num_Integer_N_Outputs { get; private set; }
            public int Num_Integer_M_Outer { get; private set; }
            // The solution ranking's name for Num_Integer_N_Outputs.
            public int NumIntegerNOutputs => Num_Integer_N_Outputs;

            /// <summary>
            /// High penalty if we have a USED prime N Divider that is non-integer-frequency
            /// </summary>
            public int N_Tiebreak { 
                get {
                    // Only the first used, automatically assigned divider in Plan.N order counts.
                    // Example: N0 is manually assigned and integer, N1 is automatic and
                    // fractional, so the result is 1. With no such divider the result is also 1.
                    var uses = Plan.N.Where (x => x != null && x.Is_Used && !x.Is_Manually_Assigned);
                    if (uses.Any()) {
                        if (!uses.First().Value.Is_Integer_Frequency())
                            return 1;
                        else
                            return 0;
                    } else {
                        return 1;
                    }
                }
            }


            public int All_Integer_N_Selector { get {
                    // 1 when any used divider is non-integer. All is true on an empty set, so no
                    // used dividers gives 0.
                    if (!Plan.N.Where (x => x != null && x.Is_Used).All (y => y.Value.Is_Integer_Frequency()))
                        return 1;
                    else
                        return 0;
                } }

            public int Integer_N0_Selector {
                get {
                    // 0 only when the divider whose Index is 0 is used and integer; otherwise 1.
                    if (!Plan.N.Any (x => x != null && x.Is_Used && x.Index == 0 && x.Value.Is_Integer_Frequency ()))
                        return 1;
                    else
                        return 0;
                }
            }

            public int Max_Num_Outputs_On_An_Integer_N
            {
                get
                {
                    // Returns the largest output count among used integer dividers. Example:
                    // outputs 3 and 1 give 3; no integer divider gives 0.
                    var res = Plan.N.Where(x => x != null && x.Is_Used && x.Value.Is_Integer_Frequency());
                    if (!res.Any())
                        return 0;

                    return res.Max(x => x.Outputs.Count);
                }
            }

            // The ranking's keys (Solve_Frequency_Plan), from the plan and its tone estimate.
            public RationalFraction Fvco => Plan.Fvco;
            /// <summary>
            /// Fvco divided by 1e9. Example: 13.5e9 becomes 13.5.
            /// </summary>
            public double FvcoScaled => Plan.Fvco.ToDouble() / 1e9;
            public double ScaledMaxSpur => Tones.Max_Output_Tone_Score;
            // The prioritized output's tone score (0 without one).
            public double ScaledMaxSpurOutput => Prioritized_Output_Tones.Select(t => t.Tone_Score).DefaultIfEmpty(0d).Max();
            // The prioritized output's tone score, else the highest one.
            public double ScaledMaxSpurMagnitude => Prioritized_Output_Tones.Any() ? ScaledMaxSpurOutput : ScaledMaxSpur;
            // The tone estimate gives no spur widths: they rank every solution the same.
            public double ScaledMaxSpurWidth => 0d;
            public double ScaledCatenatedMaxSpurWidth => 0d;
            /// <summary>
            /// The tone estimate's M_Inner score, which is also printed by ToString.
            /// </summary>
            public double Convergence_Artifact_Metric => Tones.M_Inner_Score;
            // Outputs whose tone score is at least 20 (dB) below the highest.
            public int NumSpurLess20dBFromMax => Tones.Outputs.Count(t => t.Tone_Score <= ScaledMaxSpur - 20d);
            // N dividers whose intermediate frequency is also an input frequency.
            public int NumSharingInputOutputNDiv => solver == null ? 0 : Plan.N.Non_Null().Count(n => n.Is_Used && solver.Inputs.Any(i => RationalFraction.KA(i.Frequency, n.Fid)));
            // Fvco in the lower half of the VCO range, far from its maximum.
            public bool Large_Fvco_To_Max_Distance => solver != null && Plan.Fvco < (solver.Fvco_Min + solver.Fvco_Max) / 2;

            /// <summary>
            /// Set by Finish. Until then it is null, and the solver-dependent keys fall back to 0,
            /// false or an empty sequence.
            /// </summary>
            private Si538xMultiNFreqPlanSolver solver;
            /// <summary>
            /// Tone results of outputs whose clock name matches the solver's prioritized name. The
            /// sequence is empty when no solver is set or the name is empty.
            /// </summary>
            private IEnumerable<Si538xFreqPlan.ToneResultForOutput> Prioritized_Output_Tones =>
                string.IsNullOrEmpty(solver?.Precedence_Prioritied_Output_Name) ? Enumerable.Empty<Si538xFreqPlan.ToneResultForOutput>()
                    : Tones.Outputs.Where(t => t.Clock.Name == solver.Precedence_Prioritied_Output_Name);

            #endregion Public Properties

            #region Public Methods

            public void Add_N(PossibleNDivider possible_n)
            {

                possible_n_list.Add(possible_n);
            }

            public void Finish(Si538xMultiNFreqPlanSolver solver )
            {
                // Stored first so that the ranking properties can read the solver's inputs, VCO
                // range and prioritized output.
                this.solver = solver;

                // rebuild the netlist here
                foreach (var n_divider in Plan.N.Non_Null ())
                {
                    // Local copy captured by the Find predicate below.
                    var n_divider_clone = n_divider;
                    // Outputs are rebuilt only from candidates. A divider that gets no candidate
                    // ends with no outputs and keeps its old Value.
                    n_divider.Outputs.Clear();
                    // A candidate pinned to this divider's Index wins. Otherwise the first
                    // unpinned candidate in Add_N order is taken. Example: candidates [unpinned A,
                    // pinned-to-2 B] give N0 = A, N1 = none and N2 = B.
                    var n = possible_n_list.Find(x => x.N_Index == n_divider_clone.Index);

                    if (n == null)
                    {
                        n = possible_n_list.Find(x => x.N_Index == null);
                    }

                    if (n != null)
                    {
                        // Pinned candidates mark the divider as manually assigned, which excludes
                        // it from N_Tiebreak.
                        n_divider.Is_Manually_Assigned = n.N_Index != null;
                        n_divider.Value = n.Value;

                        n.Clocks.ForAll(x => n_divider.Outputs.Add((Si538xClockOutputConfig)x));
                        n_divider.Fid = n.Fid;

                        // The solver derives the final N and per-output R from Fvco, the proposed
                        // value and the outputs. Fid is then recomputed as Fvco / N, replacing the
                        // candidate's Fid.
                        var res = solver.Calculate_N_And_R(Plan.Design, Plan.Fvco, n_divider.Value, n_divider.Outputs);
                        n_divider.Value = res.N;
                        n_divider.Fid = RationalFraction.Divide(Plan.Fvco, res.N);

                        foreach (var clk in n_divider.Outputs)
                        {
                            // R is indexed by each output's Index. Only outputs on this divider
                            // are updated.
                            Plan.R[clk.Index] = RationalFraction.Approximate(res.R[clk.Index]);
                        }
                        // Removed so that each candidate is assigned to at most one divider.
                        possible_n_list.Remove(n);
                    }
                }
                // Dropped once the plan is rebuilt; any candidates left over are discarded.
                possible_n_list = null;

                foreach (var item in Plan.N.Non_Null())
                {
                    // Dividers with no value are skipped. The integer counts are recomputed from
                    // the rebuilt plan, not from the candidates.
                    if (RationalFraction.Not_Equals(item.Value, null))
                    {
                        if (item.Value.Is_Integer_Frequency())
                        {
                            ++Num_Integer_N;
                            Num_Integer_N_Outputs += item.Outputs.Count;
                        }
                    }
                }

                // Estimated only after N, Fid and R are final, since the tones depend on them.
                Tones = Plan.Estimate_Output_Tones(false);
                Num_Integer_P = Plan.P.Count(x => RationalFraction.Not_Equals(x, null) && x.Is_Integer_Frequency());
                // Entries that are null or zero are excluded from the integer M_Outer count.
                Num_Integer_M_Outer = Plan.M_Outer.Count(x => RationalFraction.Not_Equals(x, null) && RationalFraction.Not_Equals(x, 0)
                                                                && x.Is_Integer_Frequency());
            }

            public override string ToString()
            {
                // One-line summary from the string table: Fvco, the first Fpfd, the tone scores,
                // the M dividers and the integer counts.
                string s = CoreStrings.STRTABLE.GetFormattedString(310132,
                    Plan.Fvco.ToFreqString(),
                    Plan.Fpfd[0].ToFreqString(),
                    Tones.M_Inner_Score,
                    Tones.Max_Output_Tone_Score,
                    Plan.M_Inner.ToDividerString(),
                    Plan.M_Outer[0].ToDividerString(),
                    Num_Integer_N,
                    Num_Integer_P
                    );

                // Add in the PLLA and PLLBCD scores if they exist
                if (Plan.Design.Meta.Num_PLLs_Avail > 1)
                {
                    // Devices with more than one PLL append the per-PLL maximum tone scores.
                    s = s + CoreStrings.STRTABLE.GetFormattedString(310342, Tones.Max_Output_Tone_Score_PLLB, Tones.Max_Output_Tone_Score_PLLACD);

                }

                return s;
            }

            #endregion Public Methods
        }

        /// <summary>
        /// One proposed N divider: its Value, its intermediate frequency Fid and the clocks it
        /// would drive.
        /// </summary>
        public class PossibleNDivider
        {

            #region Public Constructors

            public PossibleNDivider(bool is_prime_n, RationalFraction value,
                 RationalFraction fid, int? n_index, IList<IClockConfig> clocks)
            {
                this.Is_Prime_N = is_prime_n;
                this.Value = value;
                this.Fid = fid;
                this.N_Index = n_index;
                this.Clocks = clocks;
            }

            // A divider value for one clock.
            public PossibleNDivider(bool is_prime_n, RationalFraction value,
                 RationalFraction fid, int? n_index, IClockConfig clock)
                : this(is_prime_n, value, fid, n_index, new List<IClockConfig> { clock })
            {
            }

            #endregion Public Constructors

            #region Public Fields

            public RationalFraction Value;
            public RationalFraction Fid;
            public IList<IClockConfig> Clocks;

            public bool Is_Prime_N;
            /// <summary>
            /// A value pins the proposal to that N divider index; null lets Finish give it to any
            /// divider without a pinned match.
            /// </summary>
            public int? N_Index;

            #endregion Public Fields


        }

        /// <summary>
        /// A MultipleGroup of clocks offered as one N divider, optionally pinned to an index.
        /// </summary>
        protected class PossibleNDividerMultipleGroup
        {
            #region Public Constructors

            public PossibleNDividerMultipleGroup()
            {
            }

            #endregion Public Constructors
            #region Public Fields

            public MultipleGroup Fid_CMG;
            public int? N_Index;
            #endregion Public Fields
            #region Public Properties

            /// <summary>
            /// Both properties read through Fid_CMG, which must be set before they are used.
            /// </summary>
            public RationalFraction Fid { get { return Fid_CMG.Multiple; } }
            public ClockConfigList Clocks { get { return Fid_CMG.Clocks; } }

            #endregion Public Properties
        }

        /// <summary>
        /// Each entry is one combination of divider groups. The indexer wraps the stored list with
        /// its index.
        /// </summary>
        protected class PossibleNDividerCombinationsList : List<IList<PossibleNDividerMultipleGroup>>
        {
            #region Public Constructors

            public PossibleNDividerCombinationsList()
            {
            }

            // A combination as the Fvco range search takes it (Solve_For_Fvco_Range).
            public new Solution_Group_FVCO this[int index] { get { return new Solution_Group_FVCO(index, base[index]); } }

            /// <summary>
            /// Shared by all instances and used under a lock.
            /// </summary>
            private static readonly Random Random = new Random();

            /// <summary>Any one of the combinations, at random (null when there is none).</summary>
            public Solution_Group_FVCO Random_Divider_Combination()
            {
                // An empty list yields null rather than calling Next(0).
                if (Count == 0) return null;
                int index;
                // Random is not thread-safe, so calls to Next are serialized. The index is then
                // read through the wrapping indexer.
                lock (Random) index = Random.Next(Count);
                return this[index];
            }

            #endregion Public Constructors
        }

    }
}
