using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>The action run on each item, in order.</summary>
	public static class EnumerableUtils
	{
		public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
		{
			foreach (T item in items)
				action(item);
		}
	}

	/// <summary>The items' texts joined with the separator.</summary>
	public static class ListUtils
	{
		public static string Join<T>(IEnumerable<T> items, string separator)
		{
			return string.Join(separator, items.Select(i => Convert.ToString(i)));
		}

		/// <summary>Every way of taking one item from each list, in the lists' order (one empty set for no lists).</summary>
		public static List<List<T>> Cartesian_Product<T>(IEnumerable<IList<T>> lists)
		{
			var sets = new List<List<T>> { new List<T>() };
			foreach (var list in lists)
				sets = sets.SelectMany(set => list.Select(item => new List<T>(set) { item })).ToList();
			return sets;
		}
	}

	/// <summary>Every line of the text set in by the indent.</summary>
	public static partial class TextUtils
	{
		public static string Wrap(string text, string indent)
		{
			string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
			return string.Join(Environment.NewLine, lines.Select(l => indent + l));
		}
	}

	/// <summary>Board events written to the program's log (Log.Info, Log.Debug).</summary>
	public static class EventLogger
	{
		public static void Log(string format, params object[] args) { Misc.Log.Info(format, args); }
		public static void Log_Debug(string format, params object[] args) { Misc.Log.Debug(format, args); }
		public static void Warning(Exception ex, string format, params object[] args) { Misc.Log.Warning("{0}: {1}", string.Format(format, args), ex.Message); }
		public static void Log_Error(Exception ex, string format, params object[] args) { Misc.Log.Error(ex, format, args); }
	}
}
