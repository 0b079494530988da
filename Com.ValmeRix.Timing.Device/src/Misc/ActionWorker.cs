using System;
using System.Threading;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Runs noted actions on a timer thread after their delay. In Latest mode a new note replaces
    /// the one still waiting, so a burst of notes runs the action once, after the last of them;
    /// in Every mode each note runs.
    /// </summary>
    public class ActionWorker
    {
        public enum Mode
        {
            Latest,
            Every,
        }

        private readonly object sync = new object();
        private Timer pending;

        public string Name { get; private set; }
        public Mode Worker_Mode { get; private set; }
        public bool Is_Background { get; private set; }
        public object Context { get; private set; }

        public ActionWorker(string name, Mode mode, bool is_background, object context)
        {
            Name = name;
            Worker_Mode = mode;
            Is_Background = is_background;
            Context = context;
        }

        /// <summary>
        /// Notes an action to run after the delay; description names it in the trace.
        /// </summary>
        public void Note(string description, object state, TimeSpan delay, Action action)
        {
            lock (sync)
            {
                if (Worker_Mode == Mode.Latest && pending != null)
                {
                    pending.Dispose();
                    pending = null;
                }
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    lock (sync)
                    {
                        if (Worker_Mode == Mode.Latest && pending != timer) { return; }
                        if (pending == timer) { pending = null; }
                    }
                    timer.Dispose();
                    try { action(); }
                    catch (Exception ex) { Com.ValmeRix.Timing.Misc.Log.Error(ex, "{0}: {1}", Name, description); }
                }, state, Timeout.Infinite, Timeout.Infinite);
                if (Worker_Mode == Mode.Latest) { pending = timer; }
                timer.Change(delay, TimeSpan.FromMilliseconds(-1));
            }
        }
    }
}
