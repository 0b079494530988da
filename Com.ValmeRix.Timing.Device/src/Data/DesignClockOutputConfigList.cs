/*
 * Keeps a design's output clock configurations in a positional list and adds crosstalk handling on
 * top of the base clock list. Minimize_Crosstalk ranks the clocks by crosstalk score and builds a
 * new order: clocks that cannot be relocated keep their slot, and the other slots are filled
 * alternately from both ends. Unless previewing, Minimize_Crosstalk passes that order to Reorder.
 * Reorder refills the list, calls Reidentify_All, rewrites user frequency expressions that name
 * moved clocks, re-evaluates frequencies and recomputes crosstalk. Both entry points throw unless
 * the device meta supports the crosstalk optimizer, while Check and Post_Deserialize also call
 * each clock's Compute_Crosstalk.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Data
{
	/// <summary>
	/// Generic base for output clock lists whose clock and design types are fixed by subclasses; it
	/// serves the untyped IDesignClockOutputConfigList by casting to and from TClock.
	/// </summary>
	[Serializable]
	public abstract class DesignClockOutputConfigList<TClock, TDesign> : DesignClockConfigList<TClock, TDesign>, IDesignClockOutputConfigList
		where TClock : class, IDesignClockOutputConfig
		where TDesign : class, ISingleDeviceDesignWithPlan
	{
		public DesignClockOutputConfigList() : base()
		{
		}

		public DesignClockOutputConfigList(TDesign design) : base(design, ((ISingleDeviceDesign)design).Part.Outputs.Names)
		{
		}

		#region Validate Members
		/// <summary>
		/// Uses the minimum and maximum of the part's Freq_Out_Ranges as the bounds for the base
		/// Validate overload.
		/// </summary>
		public MessageList Validate()
		{
			return this.Validate(((ISingleDeviceDesign)this.Design).Part.Freq_Out_Ranges.Min, ((ISingleDeviceDesign)this.Design).Part.Freq_Out_Ranges.Max);
		}
		#endregion // Validate Members

		#region Reorder Members
		/// <summary>
		/// Returns true only when the order actually changes; the same clocks in the same order
		/// return false and nothing is touched. Throws ArgumentException when the set of clocks
		/// differs from the current one.
		/// </summary>
		public bool Reorder(IEnumerable<TClock> new_order)
		{
			if (((ISingleDeviceDesign)this.Design).Meta.Supports_Crosstalk_Optimizer == false)
				throw new Exception("This method should not be called when device definition does not support crosstalk optimizer feature");

			if (new_order == null || this.Has_Same_Items(new_order, false) == false)
				throw new ArgumentException("New order must not be null and must contain the same elements as the current collection");

			bool reordered = false;
			if (this.Has_Same_Items(new_order, true) == false)
			{
				// Captured before Clear, so each slot's earlier name can be compared with the name
				// of the clock that now occupies it.
				List<string> names_before = base.Items.Select(x => x.Name).ToList();
				Trace.Log("Clock Order before reorder: {0} {1}", Environment.NewLine, names_before.Join(Environment.NewLine));

				base.Clear();
				foreach (TClock clock in new_order)
					base.Add(clock);
				
				// Read before Reidentify_All runs, so these are the clocks' earlier names, listed
				// in their new order.
				var names_after = new_order.Select(x => x.Name).ToList();
				Trace.Log("Clock Order after reorder : {0} {1}", Environment.NewLine, names_after.Join(Environment.NewLine));

				base.Reidentify_All();

				// Maps the earlier name of the clock now in slot n to the name slot n had before.
				// For example, moving A,B to B,A records B to A and A to B, and slots that did not
				// change are left out.
				var changed = new Dictionary<string, string>();
				Trace.Log("Clocks with name changes:");
				for (int n = 0; n < names_after.Count; n++)
				{
					string after = names_after[n];
					string before = names_before[n];
					if (after != before)
					{
						Trace.Log("\t{0,15} --> {1,-15}", after, before);
						changed[after] = before;
					}
				}

				// User frequency expressions can refer to other clocks by name, so each clock's
				// expression is rewritten with the names gathered above.
				foreach (var clock in this)
				{
					foreach (var old_clock_name in changed.Keys)
					{
						string new_clock_name = changed[old_clock_name];
						if (string.IsNullOrEmpty(clock.Frequency_User) == false)
						{
							// Replaces only whole-word, case-insensitive matches, so a name that
							// is a prefix of another name is not touched. The names go into the
							// pattern unescaped, so names are assumed to hold no regex
							// metacharacters. All changed names are replaced in a single pass.
							string freq_after = Regex.Replace(clock.Frequency_User, @"\b(" + string.Join("|", changed.Keys) + @")\b", m => changed.First(p => string.Equals(p.Key, m.Value, StringComparison.OrdinalIgnoreCase)).Value, RegexOptions.IgnoreCase);
							if (freq_after != clock.Frequency_User)
							{
								Trace.Log("reindexing clock {0} : user frequency '{1}' changes to '{2}'", clock.Name, clock.Frequency_User, freq_after);
								((IClockFrequency)clock).Frequency_User = freq_after;
								// Every matching name was rewritten in the single pass above.
								// Replacing again would turn names already swapped back into other
								// names, for example A->B followed by B->A.
								break; // out of the inner foreach loop
							}
						}
					}
				}

				// Re-evaluates frequencies after the rewrite; the step is skipped when the design
				// has no evaluator.
				this.Design.Freq_Expression_Evaluator?.Calculate_With_Catch("Clock index change");

				// Runs after re-evaluation, so a subclass sees the rewritten expressions along
				// with the same name map.
				this.Custom_Name_Change_Handler(changed);

				// Clocks that are not crosstalk-capable are skipped by the null-conditional call;
				// the others recompute their figures for the new positions.
				foreach (var clock in this)
					(clock as IDesignCrosstalkativeClockOutputConfig)?.Compute_Crosstalk(null, true);

				reordered = true;
			}
			return reordered;
		}

		/// <summary>
		/// A null sequence makes Cast throw ArgumentNullException here, before Reorder's own check
		/// runs. An element that is not a TClock fails when the sequence is first enumerated.
		/// </summary>
		bool IDesignClockOutputConfigList.Reorder(IEnumerable<IDesignClockOutputConfig> new_order)
		{
			return this.Reorder(new_order.Cast<TClock>());
		}
		#endregion // Reorder Members

		#region Crosstalk Members
		public void Do_Validate() { }
		#endregion // Crosstalk Members

		#region Check Members
		public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			var result = base.Check(ignore_incomplete_data_entry);

			// Keyed per clock pair, so Check adds at most one warning set for each pair.
			var all = new Dictionary<int, Crosstalk.CrosstalkDescriptor>();
			foreach (var clock in this)
			{
				var victim = clock as IDesignCrosstalkativeClockOutputConfig;
				if (victim != null)
				{
					var descriptors = new List<Crosstalk.CrosstalkDescriptor>();
					var rollup = victim.Compute_Crosstalk(descriptors, false);

					foreach (var desc in descriptors)
					{
						var focus = desc.Aggressor;
						var other = desc.Victim;
						// The pair is ordered so that focus has the higher Index, which lets a
						// pair reported by either clock produce the same key. The later descriptor
						// replaces the earlier one. The key is always built with Fundamental, so
						// descriptors for one pair that differ only in state also share an entry.
						if (other.Index > focus.Index)
						{
							focus = desc.Victim;
							other = desc.Aggressor;
						}
						int index = CrosstalkMisc.To_Int(focus, other, CrosstalkState.Fundamental);
						all[index] = desc;
					}
				}
			}

			foreach (var pair in all)
			{
				var desc = pair.Value;
				var focus = desc.Aggressor;
				var other = desc.Victim;

				// Passes the descriptor's own aggressor and victim, not the ordered pair used for
				// the key.
				this.Add_Crosstalk_Warning(result, focus, other, desc.Crosstalk_State);
			}
			
			return result;
		}

		/// <summary>
		/// Returns the proposed order. When no clock scores above zero, it returns a copy of the
		/// current order and changes nothing.
		/// </summary>
		public IEnumerable<TClock> Minimize_Crosstalk(bool preview_only)
		{
			if (((ISingleDeviceDesign)this.Design).Meta.Supports_Crosstalk_Optimizer == false)
				throw new Exception("This method should not be called when device definition does not support crosstalk optimizer feature");

			var rollup_infos = DesignClockOutputConfigList<TClock, TDesign>.Rank_By_Crosstalk(base.Items.Cast<IDesignCrosstalkativeClockOutputConfig>());

			// If any clock has crosstalk, we will reorder the clocks to reduce the crosstalk
			if (rollup_infos.Any(x => x.Total_Score > 0))
			{
				// One slot per clock, where null marks a slot that is still free.
				var results = new IDesignCrosstalkativeClockOutputConfig[this.Count];
				var remaining = rollup_infos.Select(x => x.Focus).ToList();

				// Clocks that cannot be relocated, remain where they are...
				var no_moving = new List<IDesignCrosstalkativeClockOutputConfig>();
				int offset = 0;
				// The offset follows each clock's current position, so a fixed clock keeps exactly
				// its slot.
				foreach (var clock in this)
				{
					var xtalk = (IDesignCrosstalkativeClockOutputConfig)clock;
					if (xtalk.Is_Relocatable_Output == false)
					{
						results[offset] = xtalk;
						no_moving.Add(xtalk);
						remaining.Remove(xtalk);
					}
					offset++;
				}

				// We need at least one relocatable clock to seed the process. Use the first remaining clock.
				int dir = 1;
				// With no fixed clock, the highest-ranked clock seeds slot 0 and the direction
				// flips, so the first loop pass starts from the high end.
				if (no_moving.Any() == false)
				{
					var ctr = remaining[0];
					results[0] = ctr;
					no_moving.Add(ctr);
					bool removed = remaining.Remove(ctr);
					dir *= -1;
				}

				// Move remaining lvcmos clocks towards the back, to reduce fundamental crosstalk
				if (no_moving.Any())
				{
					// Re-ranks the remaining clocks and then sorts them stably. Clocks forming an
					// LVCMOS pair with any placed clock go last, because false orders before true;
					// the rest keep their ranking.
					remaining = DesignClockOutputConfigList<TClock, TDesign>.Rank_By_Crosstalk(remaining)
						.Select(x => x.Focus)
						.OrderBy(x => no_moving.Any(y => Crosstalk.Is_LVCMOS_Pair(x, y)))
						.ToList();
				}

				// Free slots are filled alternately from the low and high ends of this range. For
				// example, with four clocks and none fixed, the seed takes slot 0, and the first
				// pass fills slot 3, judged against slot 2 and a null beyond the end.
				var etr = new Range<int>(0, results.Length - 1);
				while (remaining.Count > 0)
				{
					int middle = dir > 0 ? etr.Min : etr.Max;

					// If possible, find a middle position that has nothing in it
					while (results[middle] != null && etr.Contains(middle))
						middle += dir;

					// ElementAtOrDefault yields null for an index outside the array, so a slot at
					// either end has a null neighbour.
					var before = results.ElementAtOrDefault(middle - dir);
					var after = results.ElementAtOrDefault(middle + dir);
					var victim = Crosstalk.Choose_Best_Occupant(remaining, new[] { before, after });
					results[middle] = victim;
					bool removed = remaining.Remove(victim);
					etr.Shrink(middle + dir, dir < 0);
					dir *= -1;
				}

				if (preview_only == false)
					this.Reorder(results.Cast<TClock>());

				return results.Cast<TClock>();
			}
			else
				return new List<TClock>(this);
		}

		/// <summary>
		/// Weighs each clock against the whole collection and sorts by total score, highest first,
		/// with LVCMOS clocks placed first on ties. A null input returns null rather than an empty
		/// list.
		/// </summary>
		private static List<Crosstalk.CrosstalkRollup> Rank_By_Crosstalk<T>(IEnumerable<T> clocks) where T : class, IDesignCrosstalkativeClockOutputConfig
		{
			List<Crosstalk.CrosstalkRollup> result = null;
			if (clocks != null)
			{
				result =
					clocks
					.Select(x => Crosstalk.Weigh_Crosstalk_Potential(x, clocks))
					.OrderByDescending(x => x.Total_Score)
					.ThenByDescending(x => x.Focus.Is_LVCMOS)
					.ToList();
			}
			return result;
		}
		#endregion // Crosstalk Members

		#region Check Members
		/// <summary>
		/// Adds a warning for each message whose flag is set in state, with both frequencies
		/// formatted as decimal MHz. Each warning carries the design's crosstalk footnote.
		/// </summary>
		private void Add_Crosstalk_Warning(DesignCheckResult result, IDesignCrosstalkativeClockOutputConfig focus, IDesignCrosstalkativeClockOutputConfig other, CrosstalkState state)
		{
			var to_message = new Dictionary<CrosstalkState, string>();
			to_message[CrosstalkState.Fundamental] = "Clock {0} {1} is too close to clock {2} {3} (potential crosstalk).";
			to_message[CrosstalkState.Harmonic_Any] = "Clock {0} {1} is too close to clock {2} {3} (potential crosstalk).";

			foreach (var pair in to_message)
			{
				if ((state & pair.Key) != 0)
				{
					var warning = result.Add_Warning(
						PlanCalc.Allow
						, pair.Value
						, focus.Name, focus.Frequency.ToFreqString(RationalFraction.FormatMode.Decimal, RationalFraction.FreqUnit.MHz, 6)
						, other.Name, other.Frequency.ToFreqString(RationalFraction.FormatMode.Decimal, RationalFraction.FreqUnit.MHz, 6)
						, pair.Value
					);
					warning.Footnote = this.Design.Crosstalk_DRC_Footnote();
				}
			}
		}
		#endregion // Check Members

		#region Serialization Members
		/// <summary>
		/// After the base restores the design link, crosstalk figures are recomputed for every
		/// clock, but only when the device supports the crosstalk optimizer.
		/// </summary>
		public override void Post_Deserialize(TDesign design)
		{
			base.Post_Deserialize(design);

			if (((ISingleDeviceDesign)this.Design).Meta.Supports_Crosstalk_Optimizer)
			{
				foreach (var item in this)
					((IDesignCrosstalkativeClockOutputConfig)item).Compute_Crosstalk(null, true);
			}
		}
		#endregion // Serialization Members

		#region IDesignClockOutputConfigList Members
		IDesignClockOutputConfig IDesignClockOutputConfigList.this[string clock_name]
		{
			get { return this[clock_name]; }
		}

		IDesignClockOutputConfig IDesignClockOutputConfigList.this[int i]
		{
			get { return this[i]; }
		}

		IEnumerator<IDesignClockOutputConfig> IEnumerable<IDesignClockOutputConfig>.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		IEnumerable<IDesignCrosstalkativeClockOutputConfig> IDesignClockOutputConfigList.Minimize_Crosstalk(bool preview_only)
		{
			return this.Minimize_Crosstalk(preview_only).Cast<IDesignCrosstalkativeClockOutputConfig>();
		}

		IEnumerable<IDesignClockOutputConfig> IDesignClockOutputConfigList.Find_Included_In_Freq_Plan()
		{
			return this.Find_Included_In_Freq_Plan();
		}
		#endregion // IDesignClockOutputConfigList Members

		#region Private Members
		/// <summary>
		/// Hook for subclasses that Reorder calls with the name map it builds; the base
		/// implementation does nothing.
		/// </summary>
		protected virtual void Custom_Name_Change_Handler(Dictionary<string, string> old_to_new_name)
		{ }
		#endregion // Private Members
	}
}
