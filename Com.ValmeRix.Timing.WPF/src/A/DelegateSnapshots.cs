namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;

	/// <summary>
	/// Delegate snapshots for the memory-leak checks: which handlers the watched objects' delegate fields
	/// hold, and which of them grew between two snapshots (a handler that keeps being added keeps its
	/// target alive).
	/// </summary>
	public static class DelegateSnapshots
	{
		/// <summary>
		/// A snapshot: for each delegate field ("Owner.Field"), how many times each target type and method is held.
		/// </summary>
		public class Snapshot
		{
			internal readonly Dictionary<string, Dictionary<Tuple<string, string>, int>> Fields = new Dictionary<string, Dictionary<Tuple<string, string>, int>>();

			public DateTime Taken { get; } = DateTime.Now;

			/// <summary>Every handler this snapshot holds, as growth from nothing.</summary>
			public List<Delta> Diff()
			{
				return Compare(new Snapshot(), this).Deltas().ToList();
			}

			public Snapshot()
			{
			}

			/// <param name="include">Given a target's type name, whether to count it.</param>
			/// <param name="objects">The objects whose delegate fields are read.</param>
			public Snapshot(Func<string, bool> include, IEnumerable<object> objects)
			{
				foreach (object o in objects)
				{
					if (o == null) continue;
					for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
					{
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
							var d = f.GetValue(o) as Delegate;
							if (d == null) continue;
							string key = t.FullName + "." + f.Name;
							foreach (Delegate entry in d.GetInvocationList())
							{
								string target = entry.Target != null ? entry.Target.GetType().FullName : entry.Method.DeclaringType?.FullName ?? "";
								if (include != null && !include(target)) continue;
								if (!Fields.TryGetValue(key, out var counts)) Fields[key] = counts = new Dictionary<Tuple<string, string>, int>();
								var tm = Tuple.Create(target, entry.Method.Name);
								counts.TryGetValue(tm, out int n);
								counts[tm] = n + 1;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// One delegate field whose handlers grew: the targets and methods added, their counts now and the growth.
		/// </summary>
		public class Delta
		{
			public string Event { get; set; }
			public List<string> Additional_Targets { get; } = new List<string>();
			public List<string> Additional_Methods { get; } = new List<string>();
			public List<int> Count { get; } = new List<int>();
			public List<int> Count_Deltas { get; set; } = new List<int>();

			public override string ToString()
			{
				return Event + ": " + string.Join(", ", Additional_Targets.Select((t, i) => t + "." + Additional_Methods[i] + " x" + Count[i]));
			}
		}

		/// <summary>The comparison of two snapshots.</summary>
		public class SnapshotDiff
		{
			readonly Snapshot Before, After;

			internal SnapshotDiff(Snapshot before, Snapshot after)
			{
				Before = before;
				After = after;
			}

			/// <summary>The delegate fields whose handlers grew from the first snapshot to the second.</summary>
			public IEnumerable<Delta> Deltas()
			{
				foreach (var field in After.Fields)
				{
					Before.Fields.TryGetValue(field.Key, out var old_counts);
					var delta = new Delta { Event = field.Key };
					foreach (var tm in field.Value)
					{
						int old = 0;
						old_counts?.TryGetValue(tm.Key, out old);
						if (tm.Value <= old) continue;
						delta.Additional_Targets.Add(tm.Key.Item1);
						delta.Additional_Methods.Add(tm.Key.Item2);
						delta.Count.Add(tm.Value);
						delta.Count_Deltas.Add(tm.Value - old);
					}
					if (delta.Count.Count > 0) yield return delta;
				}
			}
		}

		public static SnapshotDiff Compare(Snapshot before, Snapshot after)
		{
			return new SnapshotDiff(before, after);
		}
	}
}
