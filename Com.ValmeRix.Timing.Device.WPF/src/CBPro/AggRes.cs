using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using A;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
	/// <summary>
	/// The part wizard engine's name for the background task manager (A.BTManager): tasks queued with a delay, a
	/// group of pending tasks resolved to one winner (Completed = BTManager.SelectTask).
	/// </summary>
	public class AggRes : BTManager
	{
		/// <summary>The queue policies under the engine's names.</summary>
		public static class ExecMode
		{
			public const QueuePolicy LatestWinsDelayed = QueuePolicy.Select;
			public const QueuePolicy RunAll = QueuePolicy.KeepCurrent;
		}

		/// <summary>A pending task as the Completed handlers see it.</summary>
		public class Item
		{
			public readonly BTask Task;
			public Item(BTask task) { Task = task; }
			public object Tag => Task.Tag;
			public ulong Sequence => Task.Id;
		}

		/// <summary>The pending tasks (BTManager's Pending) and the one the handler picks to run (Selected).</summary>
		public class CompletedEventArgs : EventArgs
		{
			readonly TaskSelectEventArgs args;
			public CompletedEventArgs(TaskSelectEventArgs args) { this.args = args; }
			public IEnumerable<Item> Group => args.Pending.Select(t => new Item(t));
			public Item Winner
			{
				get { return args.Selected == null ? null : new Item(args.Selected); }
				set { args.Selected = value?.Task; }
			}
		}

		public AggRes(string name, QueuePolicy mode, bool stop_when_idle, SynchronizationContext context)
			: base(name, mode, stop_when_idle, context)
		{
			SelectTask += (sender, e) => Completed?.Invoke(sender, new CompletedEventArgs(e));
		}

		public event EventHandler<CompletedEventArgs> Completed;

		public void Queue(TimeSpan delay, Action run, Action post) { Add(delay, run, post); }

		public void Queue(string description, object tag, TimeSpan delay, Action run, Action post) { Add(description, tag, delay, run, post); }
	}
}
