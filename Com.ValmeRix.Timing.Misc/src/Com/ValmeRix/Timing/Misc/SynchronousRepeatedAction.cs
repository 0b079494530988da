using System;
using System.Threading;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Runs an action on a synchronization context (the UI thread) once requests for it stop coming:
    /// each Do restarts the delay, so a burst of requests gives one run.
    /// </summary>
    public class SynchronousRepeatedAction
    {
        public enum RepeatMode
        {
            /// <summary>The action runs when no request has come for the delay.</summary>
            Delayed
        }

        private readonly string Name;
        private readonly RepeatMode Mode;
        /// <summary>Whether a request made while the action runs makes it run again afterwards.</summary>
        private readonly bool Should_Catch_Up;
        private readonly SynchronizationContext Context;
        private readonly object Sync = new object();
        private Timer Timer;
        private Action Pending;
        private bool Running;
        private bool Stopped;

        public SynchronousRepeatedAction(string name, RepeatMode mode, bool should_catch_up, SynchronizationContext context)
        {
            Name = name;
            Mode = mode;
            Should_Catch_Up = should_catch_up;
            Context = context;
        }

        /// <summary>
        /// on_request runs at once on the caller's thread; action runs on the context after the delay.
        /// </summary>
        public void Do(TimeSpan delay, Action on_request, Action action)
        {
            on_request();
            lock (Sync)
            {
                if (Stopped)
                    return;
                if (Running && !Should_Catch_Up)
                    return;
                Pending = action;
                if (Timer == null)
                    Timer = new Timer(Fire);
                Timer.Change(delay, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>
        /// No run starts after this. A scheduled run is dropped (cancel_pending) or, with run_pending,
        /// run at once on the caller's thread.
        /// </summary>
        public void Stop(bool cancel_pending, bool run_pending)
        {
            Action action;
            lock (Sync)
            {
                Stopped = true;
                action = Pending;
                Pending = null;
                if (Timer != null)
                {
                    Timer.Dispose();
                    Timer = null;
                }
            }
            if (action != null && !cancel_pending && run_pending)
                action();
        }

        private void Fire(object state)
        {
            Action action;
            lock (Sync)
            {
                action = Pending;
                Pending = null;
                if (action == null || Stopped)
                    return;
                Running = true;
            }
            if (Context != null)
                Context.Post(_ => Run(action), null);
            else
                Run(action);
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            finally
            {
                lock (Sync)
                {
                    Running = false;
                }
            }
        }
    }
}
