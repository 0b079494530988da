namespace System.Threading
{
	/// <summary>
	/// A named timer whose callback runs on the synchronization context it is given (the UI thread's,
	/// so the callback may touch controls), or on a pool thread without one. Schedule starts it (or
	/// starts it again): a one-shot timer fires once after the delay, a periodic one every delay,
	/// until the optional fixed stop time has passed or Cleanup ends it.
	/// </summary>
	internal sealed class _MonoTimer
	{
		public enum Mode { OneShot, Periodic }

		private readonly string name;
		private readonly Mode mode;
		private readonly SynchronizationContext context;
		private readonly object sync = new object();
		private Timer timer;
		private Action callback;
		private DateTime? stop_at;
		private bool discarded;

		public _MonoTimer(string name, Mode mode, bool auto_start, SynchronizationContext SynCtxt = null)
		{
			this.name = name;
			this.mode = mode;
			context = SynCtxt;
			// auto_start: there is nothing to run before Schedule gives the delay and the callback.
		}

		public string Name => name;

		/// <summary>(Re)starts the timer: fires after period (and every period when periodic), until stop_Fixed has passed.</summary>
		public void Schedule(TimeSpan period, TimeSpan? stop_Fixed, Action callback)
		{
			lock (sync)
			{
				if (discarded)
					return;
				this.callback = callback;
				stop_at = stop_Fixed.HasValue ? DateTime.UtcNow + stop_Fixed.Value : (DateTime?)null;
				TimeSpan repeat = mode == Mode.Periodic ? period : Timeout.InfiniteTimeSpan;
				if (timer == null)
					timer = new Timer(Fire, null, period, repeat);
				else
					timer.Change(period, repeat);
			}
		}

		private void Fire(object state)
		{
			Action cb;
			lock (sync)
			{
				if (discarded || callback == null)
					return;
				if (stop_at.HasValue && DateTime.UtcNow > stop_at.Value)
				{
					timer.Change(Timeout.Infinite, Timeout.Infinite);
					return;
				}
				cb = callback;
			}
			if (context != null)
				context.Post(_ => { if (!discarded) cb(); }, null);
			else
				cb();
		}

		/// <summary>Stops the timer for good; with block_until_terminated, waits until a callback running on the timer's thread has returned.</summary>
		public void Cleanup(bool wait_for_current_timer_callback_to_exit_if_we_are_that_thread, bool block_until_terminated_or_discarded)
		{
			Timer t;
			lock (sync)
			{
				discarded = true;
				t = timer;
				timer = null;
			}
			if (t == null)
				return;
			if (block_until_terminated_or_discarded)
			{
				using (var done = new ManualResetEvent(false))
				{
					if (t.Dispose(done))
						done.WaitOne();
				}
			}
			else
				t.Dispose();
		}
	}
}
