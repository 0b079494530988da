using System;
using System.Threading;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Runs an action a while after it is asked for, on the given synchronization context (the UI's,
    /// or a pool thread when none): with Throttle, requests that come while one waits are served by
    /// that one run (at most one run per wait); with Debounce, each request starts the wait again and
    /// only the last runs. An exception of the action goes to the error handler given with it, if
    /// any. After Dispose nothing more runs.
    /// </summary>
    public class TimedProcessingDelayed : IDisposable
    {
        public enum DurationFilter
        {
            Throttle,
            Debounce
        }

        public readonly string Name;
        readonly DurationFilter Filter;
        readonly bool Run_First_At_Once;
        readonly SynchronizationContext Context;
        readonly object Sync = new object();
        Timer Wait_Timer;
        Action Pending;
        Action<Exception> Pending_Error;
        DateTime Last_Run = DateTime.MinValue;
        bool Disposed;

        /// <param name="run_first_at_once">A request after a quiet period longer than its wait runs at once instead of after the wait.</param>
        public TimedProcessingDelayed(string name, DurationFilter filter, bool run_first_at_once, SynchronizationContext context)
        {
            Name = name;
            Filter = filter;
            Run_First_At_Once = run_first_at_once;
            Context = context;
        }

        /// <summary>Asks for the action to run after the delay.</summary>
        public void Do(TimeSpan delay, Action action, Action<Exception> on_error)
        {
            lock (Sync)
            {
                if (Disposed) return;
                bool waiting = Pending != null;
                Pending = action;
                Pending_Error = on_error;
                if (waiting && Filter == DurationFilter.Throttle) return;
                TimeSpan wait = delay;
                if (!waiting && Run_First_At_Once && DateTime.Now - Last_Run > delay) wait = TimeSpan.Zero;
                if (Wait_Timer == null) Wait_Timer = new Timer(_ => Fire(), null, wait, Timeout.InfiniteTimeSpan);
                else Wait_Timer.Change(wait, Timeout.InfiniteTimeSpan);
            }
        }

        void Fire()
        {
            Action action;
            Action<Exception> on_error;
            lock (Sync)
            {
                if (Disposed || Pending == null) return;
                action = Pending;
                on_error = Pending_Error;
                Pending = null;
                Pending_Error = null;
                Last_Run = DateTime.Now;
            }
            SendOrPostCallback run = _ =>
            {
                try { action(); }
                catch (Exception ex)
                {
                    if (on_error == null) throw;
                    on_error(ex);
                }
            };
            if (Context != null) Context.Post(run, null);
            else run(null);
        }

        public void Dispose()
        {
            lock (Sync)
            {
                Disposed = true;
                Pending = null;
                if (Wait_Timer != null) Wait_Timer.Dispose();
                Wait_Timer = null;
            }
        }
    }

    /// <summary>
    /// A synchronization context's delayed queue under the name the Python debug window gives it:
    /// TimedProcessingDelayed, throttled (a request made while one waits is served by that one).
    /// </summary>
    public class SyncContext : TimedProcessingDelayed
    {
        /// <summary>Where the queued actions run: on the given (UI) context, or on a pool thread.</summary>
        public enum ThreadingModels
        {
            UI,
            Pool
        }

        public SyncContext(string name, ThreadingModels model, bool run_first_at_once, SynchronizationContext context)
            : base(name, DurationFilter.Throttle, run_first_at_once, model == ThreadingModels.UI ? context : null)
        {
        }

        public void Invoke_Enqueue(TimeSpan delay, Action action, Action<Exception> on_error)
        {
            Do(delay, action, on_error);
        }
    }
}
