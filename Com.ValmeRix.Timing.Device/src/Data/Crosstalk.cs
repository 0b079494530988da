/*
 * Scores how strongly clock outputs interfere with each other by frequency, and uses those scores
 * to rank placements. Every pairwise check goes through Compute_Crosstalk_Internal.
 * Compute_Crosstalk weights pair results by how far apart two clocks sit in the context sequence.
 * Weigh_Crosstalk_Potential sums them unweighted. Choose_Best_Occupant compares candidates against
 * fixed neighbours. The score table is filled once, by the static constructor, from attributes on
 * the CrosstalkState values.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Attributes;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
    public static class Crosstalk
    {
        public static double MAX_POSSIBLE_CROSSTALK_SCORE;
        public static double MAX_POSSIBLE_HARMONIC_CROSSTALK_SCORE;

        /// <summary>
        /// Maps each CrosstalkState value that carries a CrosstalkScoreAttribute to its score.
        /// Values without the attribute get no entry, so an indexer lookup of such a value throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly SortedDictionary<CrosstalkState, double> Crosstalk_State_To_Score;

        static Crosstalk()
        {
            Crosstalk_State_To_Score = new SortedDictionary<CrosstalkState, double>();

            foreach (CrosstalkState state in UZ.List_Enum_Items<CrosstalkState>())
            {
                CrosstalkScoreAttribute score_attr = state.Attribute<CrosstalkScoreAttribute>();

                if (score_attr != null)
                {
                    Crosstalk_State_To_Score[state] = score_attr.Score;
                }
            }
        }

        /// <summary>
        /// A null descriptor counts as no crosstalk. Otherwise the result is true when the state
        /// shares any bit with Fundamental, and likewise with Harmonic_Any in the method below.
        /// </summary>
        public static bool Has_Fundamental_Crosstalk(this ICrosstalkState descriptor)
        {
            return ((descriptor == null) ? false : ((descriptor.Crosstalk_State & CrosstalkState.Fundamental) != 0));
        }

        public static bool Has_Harmonic_Crosstalk(this ICrosstalkState descriptor)
        {
            return ((descriptor == null) ? false : ((descriptor.Crosstalk_State & CrosstalkState.Harmonic_Any) != 0));

        }

        /// <summary>
        /// Yields a harmonic number for each harmonic flag set in the descriptor's state. The
        /// counter starts at 2 and advances for every state visited, set or not. So the first state
        /// visited maps to 2 and the next to 3, and a state with only the second visited flag set
        /// yields just 3. A null descriptor yields nothing.
        /// </summary>
        public static IEnumerable<uint> List_Crosstalk_Harmonics(this ICrosstalkState descriptor)
        {
            if (descriptor == null) yield break;

            uint harmonic = 2;

            foreach (CrosstalkState state in CrosstalkState.Harmonic_Second.Flag_States(CrosstalkState.Harmonic_Any, false))
            {
                if ((state & descriptor.Crosstalk_State) != 0)
                {
                    yield return harmonic;
                }

                harmonic++;
            }
            yield break;
        }

        /// <summary>
        /// An LVCMOS output and a neighbour it couples with: the pair raises the LVCMOS multiplier.
        /// </summary>
        public static bool Is_LVCMOS_Pair<T>(T a, T b) where T : class, IDesignCrosstalkativeClockOutputConfig
        {
            // Both directions are tested because a pair check is directional: only the first
            // argument's Describe_Crosstalk runs.
            return (a.Is_LVCMOS || b.Is_LVCMOS) && (Any_Crosstalk(a, b) || Any_Crosstalk(b, a));
        }

        /// <summary>
        /// Ignores the score, so any state other than None counts, even one that scores 0.
        /// </summary>
        public static bool Any_Crosstalk<T>(T a, T b) where T : class, IDesignCrosstalkativeClockOutputConfig
        {
            Crosstalk.CrosstalkDescriptor descr = Compute_Crosstalk_Internal<T>(a, b);

            return (descr.Crosstalk_State != CrosstalkState.None);
        }

        public static double Compute_Overall_Crosstalk_Score<T>(this IEnumerable<T> context) where T : class, IDesignCrosstalkativeClockOutputConfig
        {
            double overall_score = 0;

            if (context != null)
            {
                // Materialised once so every Compute_Crosstalk call sees the same order, which
                // fixes each member's position-based weighting.
                T[] context_array = context.ToArray();

                // Each member is scored in turn as the victim of all the others, with no
                // collector. A null context gives 0.
                overall_score = context_array.Sum(PF => Compute_Crosstalk<T>(PF, context_array, null).Total_Score);
            }

            return overall_score;
        }
        /// <summary>
        /// Totals the crosstalk the victim receives from the rest of the context. The result is a
        /// None rollup with score 0 if the context is null, or if the victim is null, outside the
        /// frequency plan, or has an invalid frequency. When caller_collector is given, it receives
        /// each descriptor that added score.
        /// </summary>
        public static CrosstalkRollup Compute_Crosstalk<T>(this T victim, IEnumerable<T> context, List<CrosstalkDescriptor> caller_collector) where T : class, IDesignCrosstalkativeClockOutputConfig
        {
            List<CrosstalkDescriptor> all_crosstalks = new List<CrosstalkDescriptor>();
            CrosstalkState summary_state = CrosstalkState.None;
            double summary_score = 0;
            double penalty_multiplier = 1;

            if (context != null)
            {
                if ((victim != null) && victim.Include_In_Freq_Plan && victim.Is_Freq_Valid)
                {
                    // This is the victim's position in the context; its gap to each aggressor's
                    // position, taken modulo 4, becomes neighbor_quadrant.
                    int my_nth = context.Index_of(victim);

                    foreach (T aggressor in context.Except(victim))
                    {
                        CrosstalkDescriptor descriptor = null;
                        // For example, with the victim at position 1, an aggressor at position 2
                        // gives quadrant 1 and an aggressor at position 3 gives quadrant 2.
                        uint neighbor_quadrant = ((context.Index_of(aggressor) - my_nth) + 0).Mod(0x4);

                        if (neighbor_quadrant <= 3)
                        {
                            // The aggressor goes in as the first argument, so its
                            // Describe_Crosstalk judges the pair.
                            descriptor = Compute_Crosstalk_Internal(aggressor, victim);

                            // Only quadrants 0 and 1 add to the score. Pairs in quadrants 2 and 3
                            // add nothing here but can still raise the LVCMOS multiplier below.
                            double conflict_factor = ((neighbor_quadrant <= 1) ? 1.0 : 0.0);

                            double conflictive_score = conflict_factor * descriptor.Score;
                            
                            // Descriptors whose weighted score is zero are not collected and leave
                            // summary_state unchanged.
                            if (conflictive_score > 0)
                            {
                                if (caller_collector != null) caller_collector.Add(descriptor);

                                all_crosstalks.Add(descriptor);

                                summary_score += conflictive_score;
                                summary_state |= descriptor.Crosstalk_State;
                            }

                            // Each LVCMOS aggressor with any crosstalk state multiplies the
                            // penalty: by 4 in quadrant 1, by 2 in quadrant 2, by 1.5 in quadrant
                            // 3, and not at all in quadrant 0. The factors compound, so two LVCMOS
                            // aggressors in quadrant 1 give 16.
                            if (aggressor.Is_LVCMOS)
                            {
                                if (descriptor.Crosstalk_State != CrosstalkState.None)
                                {
                                    switch (neighbor_quadrant)
                                    {
                                        case 1:
                                            penalty_multiplier *= 4;
                                            break;
                                        case 2:
                                            penalty_multiplier *= 2;
                                            break;
                                        case 3:
                                            penalty_multiplier *= 1.5;
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // The multiplier is applied once to the whole sum. A summed score of 3 with
                    // one quadrant-1 and one quadrant-3 LVCMOS aggressor becomes 3 × 4 × 1.5 = 18,
                    // and a zero sum stays zero whatever the multiplier.
                    summary_score = summary_score * penalty_multiplier;
                }
            }

            return new CrosstalkRollup(victim, summary_state, summary_score);
        }
        
        /// <summary>
        /// Picks a candidate to place beside existing_neighbors. If there are no non-default
        /// neighbours, it returns the first candidate, or default when there are none. Otherwise it
        /// scores each candidate that is not already a neighbour by the crosstalk every neighbour
        /// inflicts on it. It keeps the lowest total, with the earliest winning a tie because the
        /// comparison is strict, and records each candidate whose total is exactly 0.
        /// </summary>
        public static T Choose_Best_Occupant<T>(IEnumerable<T> sorted_candidates, IEnumerable<T> existing_neighbors) where T : class, IDesignCrosstalkativeClockOutputConfig
        {
            T best = default(T);
            IEnumerable<T> incompatible_neighbors = Enumerable.Empty<T>();

            if (existing_neighbors != null)
            {
                // Default entries are dropped, and the result is materialised so the repeated
                // loops below see a fixed set.
                incompatible_neighbors = existing_neighbors.Except(default(T)).ToArray();
            }

            if (sorted_candidates != null)
            {
                best = sorted_candidates.FirstOrDefault();

                if (incompatible_neighbors.Any())
                {
                    // This evaluates in order the list of user-defined-and-valid candidates, and returns
                    // the first one that has no crosstalk with any design neighbors.

                    double best_total = double.MaxValue;
                    List<T> all_ties = new List<T>();
                    
                    foreach (T candidate in sorted_candidates.Except(incompatible_neighbors))
                    {
                        double total = 0;

                        foreach (T neighbor in incompatible_neighbors)
                        {
                            CrosstalkDescriptor descriptor = Compute_Crosstalk_Internal(neighbor, candidate);

                            total += descriptor.Score;
                        }

                        if (total == 0)
                        {
                            all_ties.Add(candidate);
                        }

                        if (total < best_total)
                        {
                            best_total = total;
                            best = candidate;
                        }
                    }

                    // With one zero-score candidate, the lowest-total pick above stands. With
                    // several, the following steps break the tie in order, each running only when
                    // the previous one found nothing.
                    if (all_ties.Count > 1)
                    {
                        T[] unused_clocks = all_ties.Where(PZ => PZ.Mode == ClockConfigMode.Unused).ToArray();

                        // First choice: a tied candidate whose frequency has an integer ratio to
                        // every neighbour's frequency.
                        best = all_ties.FirstOrDefault(PZ => incompatible_neighbors.All(PN => Are_Fundamental_Harmonically_Related(PN, PZ)));

                        if (best == null)
                        {
                            // Second choice: drop Unused ties and any tie with an integer ratio to
                            // some other non-Unused candidate, then take the first tie left.
                            List<T> filtered_all_ties = all_ties.Except(unused_clocks).ToList();

                            foreach (T tie in filtered_all_ties.ToArray())
                            {
                                foreach (T other in sorted_candidates.Except(unused_clocks).Except(tie))
                                {
                                    if (Are_Fundamental_Harmonically_Related(other, tie))
                                    {
                                        filtered_all_ties.Remove(tie);

                                        break;
                                    }
                                }
                            }

                            best = filtered_all_ties.FirstOrDefault();
                        }

                        if (best == null)
                        {
                            // Third choice: the first Unused tie, but only when no neighbour is
                            // itself Unused.
                            if (!incompatible_neighbors.Any(PZ => PZ.Mode == ClockConfigMode.Unused))
                            {
                                best = unused_clocks.FirstOrDefault();
                            }
                        }

                        if (best == null)
                        {
                            // Last resort: the earliest tie.
                            best = all_ties[0];
                        }
                    }
                }
            }

            return best;
        }

        /// <summary>
        /// Sums the crosstalk the aggressor inflicts on the rest of the context, with no positional
        /// weighting or LVCMOS multiplier. Returns null, not an empty rollup, when the aggressor or
        /// the context is null.
        /// </summary>
        public static CrosstalkRollup Weigh_Crosstalk_Potential<T>(T aggressor, IEnumerable<T> context) where T : class, IDesignCrosstalkativeClockOutputConfig
        {
            CrosstalkRollup crosstalk = null;

            if (aggressor != null)
            {
                if (context != null)
                {
                    CrosstalkState summary_state = CrosstalkState.None;
                    double summary_score = 0;

                    foreach (T victim in context.Except(aggressor))
                    {
                        CrosstalkDescriptor cd = Compute_Crosstalk_Internal<T>(aggressor, victim);

                        summary_state |= cd.Crosstalk_State;
                        summary_score += cd.Score;
                    }

                    crosstalk = new CrosstalkRollup(aggressor, summary_state, summary_score);
                }
            }

            return crosstalk;
        }
        
        /// <summary>
        /// True only when both clocks are in the frequency plan with non-null, non-zero
        /// frequencies, and the ratio a/b has numerator or denominator 1. So ratios like 4/1 or 1/3
        /// count and 4/3 does not.
        /// </summary>
        internal static bool Are_Fundamental_Harmonically_Related(IClockConfig a, IClockConfig b)
        {
            bool fundamentally_related = false;

            if ((a != null) && (b != null))
            {
                if (a.Include_In_Freq_Plan && b.Include_In_Freq_Plan)
                {
                    if ((a.Frequency != null) && (b.Frequency != null))
                    {
                        if (!a.Frequency.ZERO() && !b.Frequency.ZERO())
                        {
                            RationalFraction ratio = a.Frequency / b.Frequency;

                            fundamentally_related = ((ratio.N == 1) || (ratio.D == 1));
                        }
                    }
                }
            }

            return fundamentally_related;
        }
        
        /// <summary>
        /// The outcome for one clock: the OR of the crosstalk states found and the score total, as
        /// built by Compute_Crosstalk and Weigh_Crosstalk_Potential.
        /// </summary>
        public class CrosstalkRollup : ICrosstalkState
        {
            public readonly IDesignCrosstalkativeClockOutputConfig Focus;
            public readonly double Total_Score;
            
            private CrosstalkState m_CrosstalkState;
            public CrosstalkState Crosstalk_State  { get { return m_CrosstalkState; } private set { m_CrosstalkState = value; }}

            public CrosstalkRollup(IDesignCrosstalkativeClockOutputConfig focus, CrosstalkState state, double total_score)
            {
                this.Focus = focus;
                this.Crosstalk_State = state;
                this.Total_Score = total_score;
            }
        }

        /// <summary>
        /// The result of one directional pair check, holding both ends, the state flags and the
        /// score.
        /// </summary>
        public class CrosstalkDescriptor : ICrosstalkState
        {
            public readonly IDesignCrosstalkativeClockOutputConfig Aggressor;
            public readonly IDesignCrosstalkativeClockOutputConfig Victim;
            public readonly double Score;

            private CrosstalkState m_CrosstalkState;
            public  CrosstalkState Crosstalk_State { get { return m_CrosstalkState; } private set { m_CrosstalkState = value; }}

            public CrosstalkDescriptor(IDesignCrosstalkativeClockOutputConfig aggressor, IDesignCrosstalkativeClockOutputConfig victim, CrosstalkState state, double score)
            {
                this.Aggressor = aggressor;
                this.Victim = victim;
                this.Crosstalk_State = state;
                this.Score = score;
            }

            public override string ToString()
            {
                // Falls back to the base text when either end is null.
                string str = base.ToString();

                if (Aggressor != null && Victim != null)
                {
                    string label = "CLK{0} violates CLK{1}";

                    if (((Crosstalk_State & CrosstalkState.Harmonic_Any) != 0))
                    {
                        label = "CLK{0} fundamentally violates CLK{1}";
                    }
                    if (((Crosstalk_State & CrosstalkState.Fundamental) != 0))
                    {
                        label = "CLK{0} fundamentally violates CLK{1}";
                    }
                    
                    // Aggressor fills the first slot and Victim the second.
                    str = string.Format(label, Aggressor.Name, Victim.Name);
                }

                return str;
            }
        }











        /// <summary>
        /// Returns a None descriptor with score 0 unless both clocks have a frequency, are included
        /// in the frequency plan and have a valid frequency. Otherwise the first argument's
        /// Describe_Crosstalk builds the descriptor, receiving both arguments in the same order.
        /// </summary>
        private static CrosstalkDescriptor Compute_Crosstalk_Internal<T>(T victim, T aggressor) where T : class, IDesignCrosstalkativeClockOutputConfig
        {
            if ((victim?.Frequency != null) && (aggressor?.Frequency != null))
            {
                if (victim.Include_In_Freq_Plan && victim.Is_Freq_Valid)
                {
                    if (aggressor.Include_In_Freq_Plan && aggressor.Is_Freq_Valid)
                    {
                        return victim.Describe_Crosstalk(victim, aggressor);
                    }
                }
            }

            return new CrosstalkDescriptor(victim, aggressor, CrosstalkState.None, 0);
        }
    }

    /// <summary>
    /// Keys of crosstalk pairs: one number per (focus, other, state).
    /// </summary>
    public static class CrosstalkMisc
    {
        /// <summary>
        /// Packs the triple as ((focus × 1024) + other) × 64 + state, so keys stay distinct only
        /// while other.Index is below 1024 and the state value is below 64. For focus 2, other 5
        /// and state 3: (2048 + 5) × 64 + 3 = 131395. A focus index of 32767 with maximal other and
        /// state reaches exactly int.MaxValue.
        /// </summary>
        public static int To_Int(IDesignClockOutputConfig focus, IDesignClockOutputConfig other, CrosstalkState state)
        {
            return ((focus.Index * 1024) + other.Index) * 64 + (int)state;
        }
    }
}
