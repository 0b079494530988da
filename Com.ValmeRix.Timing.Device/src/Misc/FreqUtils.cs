namespace Com.ValmeRix.Timing.Device.Misc {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;
    using System.Threading.Tasks;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Misc;
    using A;

    /// <summary>
    /// Some useful functions relating to frequencies
    /// </summary>
    public static class FreqUtils {
        /// <summary>
        /// Guards the shared result dictionary while the parallel range tasks merge their results
        /// into it.
        /// </summary>
        private static object sync_root = new object();

        public enum CommonMode {
            /// <summary>
            /// Must satisfy frequency plans of all supplied clocks
            /// </summary>
            MustSatisfyAllClocks = 0,

            /// <summary>
            /// May satisfy frequency plans of just 2 or more supplied clocks (but need not act on all clocks)
            /// </summary>
            MaySatisfyOnlyTwoPlusClocks,

            /// <summary>
            /// May satisfy frequency plans of just 1 or more supplied clocks (but need not act on all clocks, 
            /// and may have no impact whatsoever on the frequency plans of most of the supplied clocks)
            /// </summary>
            MaySatisfyOnlyOneClock,
            // Members that callers name, with values of their own.
            Fvco,
            GCD,
            HalfPlusDecimal,
            LCM,
            Multiple,
            None,
            Quotient,
            TARGET_FIDS_MODE

        }

        /// <summary>
        /// Given a list of clocks, builds a list of "common multiples" of those clocks. A "common multiple" 
        /// is the frequency by which each of the supplied frequencies could be multiplied to satisfy a timing goal.
        /// Each entry of the returned list holds a common multiple together with all clocks 
        /// within the supplied clock(s) that could be multiplied by that common multiple to satisfy a 
        /// timing goal. 
        /// </summary>
        /// <param name="mode">
        /// Value determining if every prospective entry of the returned list must act on every supplied clock, if 
        /// prospective common multiples that condition do not exist ...
        /// - <see cref="FreqUtils.CommonMode.MustSatisfyAllClocks">MustSatisfyAllClocks</see> requires ALL supplied 
        ///   clocks to be represented in each prospective entry, 
        /// - <see cref="FreqUtils.CommonMode.MaySatisfyOnlyTwoPlusClocks">MaySatisfyOnlyTwoPlusClocks</see> 
        ///   optionally allows prospective entries to NOT act on some of the supplied clocks BUT requires 
        ///   two or more supplied clocks in each prospective entry, and, 
        /// - <see cref="FreqUtils.CommonMode.MaySatisfyOnlyOneClock">MaySatisfyOnlyOneClock</see> optionally 
        ///   allows prospective entries to NOT act on some (or most) of the supplied clocks AND will allow 
        ///   ==> entries with only ONE clock.
        /// </param>
        /// <param name="clocks">The clocks for which to find common multiples.</param>
        /// <param name="min_common_multiple">
        /// The minimum common multiple is the minimum (infimum) frequency by which all the 
        /// clocks' frequencies can be multiplied to reach some destination (upper) 
        /// frequency.
        /// </param>
        /// <param name="max_common_multiple">The maximum (supremum) common multiple.</param>
        /// <param name="clock_multiplier">
        /// The present multiplier for the clocks; each clock frequency is multiplied by 
        /// this value before common multiples are searched.
        /// </param>
        /// <param name="multiple_modulo">
        /// The modulo value for the common multiple. This is used to tune the resolution 
        /// of this function's output.
        /// </param>
        /// <param name="max_num_multiples">
        /// The maximum number of common multiples to return. If left at its default, the search 
        /// will return ALL prospective common multiples that fit within the 
        /// other parameters.
        /// </param>
        /// <param name="filter_and_sort_mode">
        /// Should the returned list be filtered/sorted ? If searching for a least common multiple, 
        /// the multiples are sorted in ascending order of frequency, otherwise in descending order. 
        /// </param>
        /// <param name="multiple_ok_test"></param>
        /// <returns>A list of common multiple groups.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="clocks"/> was a null reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="clocks"/> was empty.
        /// </exception>
        public static MultipleGroupList Find_Common_Multiple_Groups(
            FreqUtils.CommonMode mode,
            IEnumerable<IClockConfig> clocks,
            RationalFraction min_common_multiple,
            RationalFraction max_common_multiple,
            ulong clock_multiplier = 1,
            ulong multiple_modulo = 1,
            int max_num_multiples = -1,
            FidSolveOrder filter_and_sort_mode = FidSolveOrder.FindLeastCommonMultiple,
            DevDsg_MultipleOKTestDelegate multiple_ok_test = null)
        {
            if (clocks == null) throw new ArgumentNullException("clocks");
            // Counts clocks, not distinct frequencies; MustSatisfyAllClocks later compares each
            // group's size against this count.
            int num_with_freq = clocks.Count();
            if (num_with_freq == 0)
                throw new ArgumentException(Strings.Exceptions.Cannot_Accept_Empty_List);
            // Duplicate frequencies collapse here, so two clocks at the same frequency form one
            // range endpoint, not a pair of their own.
            List<RationalFraction> freqs = clocks.Select(c => c.Frequency).Distinct().ToList();
            var r = new Dictionary<RationalFraction, MultipleGroup>();

            // Range search needs at least two distinct frequencies; with a single frequency only
            // the per-frequency pass below fills the result.
            if (freqs.Count > 1) {
                IEnumerable<Tuple<RationalFraction, RationalFraction>> frange_freq_ranges = freqs.Make_Freq_Ranges();
                List<Task> range_workers = new List<Task>();
                foreach (Tuple<RationalFraction, RationalFraction> pair in frange_freq_ranges) {
                    // Copies the pair into locals so each task captures its own endpoints rather
                    // than the shared loop variable.
                    RationalFraction start_f = pair.Item1, end_f = pair.Item2;
                    Task task = Task.Factory.StartNew(() => {
                        var scaled_start = start_f * (RationalFraction)clock_multiplier;
                        var scaled_end = end_f * (RationalFraction)clock_multiplier;
                        IEnumerable<MultipleFinder.RangeMultiple> results = MultipleFinder.Find_Range_Multiples(
                            scaled_start, scaled_end,
                            min_common_multiple, max_common_multiple,
                            multiple_modulo,
                            max_num_multiples,
                            filter_and_sort_mode,
                            multiple_ok_test);
                        // The search runs outside the lock; only merging into the dictionary and
                        // groups is serialized.
                        lock (sync_root)
                            foreach (var item in results) {
                                MultipleFinder.Check_Abort();
                                if (!r.ContainsKey(item.Multiple))
                                    r[item.Multiple] = new MultipleGroup(item.Multiple);
                                MultipleGroup rr = r[item.Multiple];
                                foreach (var clock in clocks) {
                                    MultipleFinder.Check_Abort();
                                    // Only clocks whose frequency is one of this range's two
                                    // endpoints join the group; other clocks are handled by their
                                    // own ranges.
                                    if (clock.Frequency != start_f && clock.Frequency != end_f) continue;
                                    rr.Add(clock);
                                }
                            }
                    }); //End In_Range_Task
                    range_workers.Add(task);
                } //End range support thread spawner
                // All range tasks must finish before the supply-group pruning reads the
                // dictionary.
                Task.WaitAll(range_workers.ToArray());
            }
            List<IDesignClockOutputConfig> designed_outputs = clocks.OfType<IDesignClockOutputConfig>().ToList();
            // Supply pruning applies only when designed outputs are present; plain clocks skip it
            // and keep single-clock groups.
            if (designed_outputs.Count > 0) {
                //Find all of the supply groups amongst designed outputs
                List<DesignClockOutputCommonSupplyGroup<IDesignClockOutputConfig>> common_supply_groups = 
                    Common_Supply_Groups(designed_outputs)
                        .Where(supply_group => supply_group.Count > 1)
                        .ToList();
                //Look for multiple groups which include any member of a supply group. 
                foreach (RationalFraction multiple in r.Keys.ToList()) {
                    MultipleGroup items = r[multiple];
                    List<IDesignClockOutputConfig> designed_items = 
                        items.Clocks.OfType<IDesignClockOutputConfig>().ToList();
                    foreach (IDesignClockOutputConfig designed_item in designed_items) {
                        DesignClockOutputCommonSupplyGroup<IDesignClockOutputConfig> related_supply_group =
                            common_supply_groups
                                .FirstOrDefault(supply_group => supply_group.Outputs.Contains(designed_item));
                        // A designed output stays only if every member of its supply group is in
                        // the same multiple group. For example, with a supply group of 3 outputs
                        // and only 2 of them here, each of those 2 is removed.
                        if (
                            related_supply_group != null 
                            && designed_items.Count(item => item.Supply_Index == related_supply_group.Supply_Index) 
                            != related_supply_group.Count
                        ) {
                            //If any member of the multiple group is part of a supply group, but the item's 
                            //related supply group is not in the multiple group, the multiple group cannot 
                            //be considered feasible. 
                            items.Remove(designed_item);
                        }
                    }
                }
                //Get rid of all multiples with only one clock. 
                foreach (MultipleGroup items in r.Values.ToList()) {
                    if (items.Clocks.Count <= 1)
                        r.Remove(items.Multiple);
                }
            }
            // Adds multiples for each distinct frequency on its own, so clocks sharing a frequency
            // can still be grouped without a partner frequency.
            foreach (RationalFraction freq in freqs) {
                MultipleFinder.Check_Abort();
                List<IClockConfig> same_clocks = 
                    clocks.Where(clock => clock.Frequency == freq).ToList();
                // A frequency held by one clock is skipped when other frequencies exist, unless
                // MaySatisfyOnlyOneClock allows single-clock groups.
                if (same_clocks.Count <= 1 && freqs.Count != 1 && mode != FreqUtils.CommonMode.MaySatisfyOnlyOneClock) 
                    continue;
                // Searches using the first clock only; the others at the same frequency would give
                // identical multiples.
                MultipleGroupList rs = Find_Common_Multiple_Groups(
                    same_clocks[0],
                    min_common_multiple, max_common_multiple, clock_multiplier, multiple_modulo, max_num_multiples,
                    filter_and_sort_mode);
                foreach (MultipleGroup items in rs) {
                    MultipleFinder.Check_Abort();
                    // Multiples already found by the range search are kept as they are; only new
                    // multiples are added from this pass.
                    if (!r.ContainsKey(items.Multiple)) {
                        r[items.Multiple] = items;
                        foreach (IClockConfig same_clock in same_clocks) {
                            MultipleFinder.Check_Abort();
                            // The first clock is already in the group from the single-clock
                            // search.
                            if (same_clock == same_clocks[0]) continue;
                            if (!(same_clock.Frequency == same_clocks[0].Frequency)) continue;
                            items.Add(same_clock);
                        }
                    }
                }
            }
            // In MustSatisfyAllClocks mode a group qualifies only when it holds as many clocks as
            // were supplied, duplicates of a frequency included.
            IEnumerable<MultipleGroup> satisified_multiples =
                mode == FreqUtils.CommonMode.MustSatisfyAllClocks
                    ? r.Values.Where(items => items.Clocks.Count == num_with_freq)
                    : r.Values;
            // Least-common-multiple searches sort ascending, all others descending; this reorders
            // whatever order the merge produced.
            satisified_multiples = filter_and_sort_mode == FidSolveOrder.FindLeastCommonMultiple
                ? satisified_multiples.OrderBy(items => items.Multiple)
                : satisified_multiples.OrderByDescending(items => items.Multiple);
            return new MultipleGroupList(satisified_multiples);
        }

        /// <summary>
        /// A convenience wrapper to <see cref="FreqUtils.Find_Common_Multiple_Groups(
        /// FreqUtils.CommonMode, IEnumerable{IClockConfig}, RationalFraction, RationalFraction, ulong, ulong, int, 
        /// FidSolveOrder, DevDsg_MultipleOKTestDelegate)" /> that takes a single clock instead of a clock list.
        /// </summary>
        /// <param name="clock">Above.</param>
        /// <param name="min_common_multiple">Above.</param>
        /// <param name="max_common_multiple">Above.</param>
        /// <param name="clock_multiplier">Above.</param>
        /// <param name="multiple_modulo">Above.</param>
        /// <param name="max_num_multiples">Above.</param>
        /// <param name="filter_and_sort_mode">Above.</param>
        /// <returns>Above.</returns>
        /// <summary>The groups of clocks sharing a multiple in the range, at most max_groups, in the preferred order.</summary>
        public static MultipleGroupList Find_Common_Multiple_Groups(
            FreqUtils.CommonMode mode,
            IEnumerable<IClockConfig> clocks,
            RationalFraction min_common_multiple,
            RationalFraction max_common_multiple,
            int max_groups,
            FidSolveOrder preferred_mult)
        {
            return Find_Common_Multiple_Groups(mode, clocks, min_common_multiple, max_common_multiple, 1, 1, max_groups, preferred_mult);
        }

        // The quotient orders by the bound taken first.
        public static class Bound
        {
            public const FidSolveOrder Min = FidSolveOrder.Min;
            public const FidSolveOrder Max = FidSolveOrder.Max;
        }

        public static MultipleGroupList Find_Common_Multiple_Groups(
            IClockConfig clock, 
            RationalFraction min_common_multiple, 
            RationalFraction max_common_multiple, 
            ulong clock_multiplier = 1, 
            ulong multiple_modulo = 1, 
            int max_num_multiples = -1,
            FidSolveOrder filter_and_sort_mode = FidSolveOrder.FindLeastCommonMultiple)
        {
            var r = new MultipleGroupList();
            var results = MultipleFinder.Find_Multiples(
                clock.Frequency * (RationalFraction)clock_multiplier,
                min_common_multiple, max_common_multiple,
                multiple_modulo
            );
            // Zero, negative or Int32.MaxValue mean no limit on the number of groups returned.
            bool have_max_count = max_num_multiples > 0 && max_num_multiples != Int32.MaxValue;
            foreach (BigInteger not_yet_modulo_normalized_multiple in (
                    filter_and_sort_mode == FidSolveOrder.FindLeastCommonMultiple
                        ? results.Ascending(multiple_modulo)
                        : results.Descending(multiple_modulo))
            ) {
                MultipleFinder.Check_Abort();
                // The search ran on the frequency scaled by clock_multiplier, and the group's
                // multiple is taken from that scaled frequency times each candidate.
                RationalFraction multiple = clock.Frequency * (RationalFraction)clock_multiplier * (RationalFraction)not_yet_modulo_normalized_multiple;
                // Candidates outside the inclusive min and max bounds are skipped, not treated as
                // the end of the sequence.
                if (multiple < min_common_multiple) continue;
                if (multiple > max_common_multiple) continue;
                var group = new MultipleGroup(multiple);
                group.Add(clock);
                r.Add(group);
                // Stops as soon as the limit is reached, so the ordering above decides which
                // multiples are kept.
                if (have_max_count && r.Count == max_num_multiples) break;
            }
            return r;
        }

        /// <summary>
        /// Produces a ClockCommonQuotients object which will store (cache) common quotients of 
        /// supplied output clocks. Common quotients are frequency multiplication factors → divisors of references that will satisfy the timing 
        /// goals of all supplied clocks at the same time. Two or more clocks need not have the same 
        /// frequency configuration (frequency fraction * clock multiplier) to be able to produce their 
        /// frequencies via the same set of common quotients. 
        /// </summary>
        /// <param name="clocks">Above.</param>
        /// <param name="min_common_quotient">Minimum common quotient.</param>
        /// <param name="max_common_quotient">Maximum common quotient.</param>
        /// <returns>Above described object object.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="clocks"/> was a null reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="clocks"/> was empty.
        /// </exception>
        public static ClockCommonQuotients Common_Quotients(this IEnumerable<IClockConfig> clocks, RationalFraction min_common_quotient, RationalFraction max_common_quotient) {
            if (clocks == null) throw new ArgumentNullException("clocks");
            // Unlike the multiples search, duplicate frequencies are kept here and passed on as
            // they are.
            var frequencies = clocks.Select(c => c.Frequency).ToList();
            if (frequencies.Count == 0)
                throw new ArgumentException(Strings.Exceptions.Cannot_Accept_Empty_List);
            var quotients = MultipleFinder.Find_Common_Quotients(frequencies, min_common_quotient, max_common_quotient);
            return new ClockCommonQuotients(clocks, quotients);
        }

        /// <summary>
        /// Returns the frequency nearest at or above min_fvco that is fout times a whole ratio
        /// divisible by divider_modulo. For example, min_fvco 100 with fout 30 and modulo 2 gives
        /// ratio 3.33, ceiling 4, result 120.
        /// </summary>
        public static RationalFraction Calc_Vco(RationalFraction min_fvco, RationalFraction fout, int divider_modulo = 1) {
            RationalFraction result = min_fvco / fout;
            // When min_fvco is already an exact multiple that meets the modulo, it is returned
            // unchanged.
            if (result.Is_Whole() && (result % (RationalFraction)divider_modulo) == (RationalFraction)0)
                return min_fvco;
            result = result.Ceiling();
            // Steps up one at a time until the ratio is divisible by divider_modulo; a modulo of
            // zero never ends this loop.
            while ((result % (RationalFraction)divider_modulo) != (RationalFraction)0)
                result++;
            return fout * result;
        }
        
        /// <summary>
        /// Iterates the supplied outputs into groups which share a common supply. If there is 
        /// only one group that is returned, then all supplied outputs share a common supply. 
        /// </summary>
        /// <typeparam name="TOutput">The type of <paramref name="outputs"/>.</typeparam>
        /// <param name="outputs">
        /// A list of designed output clocks for which to assess supply sharing/sufficiency. 
        /// </param>
        /// <returns>groups of outputs which post-design share common supplies.</returns>
        public static IEnumerable<DesignClockOutputCommonSupplyGroup<TOutput>> Common_Supply_Groups<TOutput>(
            this IEnumerable<TOutput> outputs
        ) where TOutput : IDesignClockOutputConfig {
            // Yields one group per distinct supply index in order of first appearance; outputs is
            // enumerated again for each group.
            foreach (int key in outputs.Select(output => output.Supply_Index).Distinct()) {
                IEnumerable<TOutput> with_common_key = 
                    outputs.Where(output => output.Supply_Index == key);
                yield return new DesignClockOutputCommonSupplyGroup<TOutput>(with_common_key);
            }
        }
        
        /// <summary>
        /// Removes computed expressions from the frequencies of the supplied clocks.
        /// Since these are normally consumed by clock designer to produce numerical 
        /// values, there is no point in letting computations with large numerators and 
        /// denominators clutter up the stored configurations. 
        /// </summary>
        /// <param name="clocks">Above.</param>
        public static void Remove_Frequency_Expressions(IEnumerable<IClock> clocks) {
            // Null frequencies stay null because of the null-conditional operator; a null clocks
            // list throws on enumeration.
            foreach (IClock clock in clocks)
                clock.Frequency = clock.Frequency?.Normal_Supplemented_With_Expression_Preserved();
        }
        
    }
}
