namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.Threading;

    /// <summary>
    /// A machine-wide lock named after the application: the first process that takes it keeps it until
    /// it exits (or disposes the lock), so a second instance can tell that one is already running.
    /// </summary>
    public sealed class SingleInstanceLock : IDisposable
    {
        readonly Mutex mutex;
        bool held;

        public SingleInstanceLock(string unique_id)
        {
            mutex = new Mutex(false, @"Global\" + unique_id.Replace('\\', '_'));
        }

        public bool Try_Lock(int timeout_ms)
        {
            return Try_Lock(TimeSpan.FromMilliseconds(timeout_ms));
        }

        public bool Try_Lock(TimeSpan timeout)
        {
            if (held) return true;
            try
            {
                held = mutex.WaitOne(timeout);
            }
            catch (AbandonedMutexException)
            {
                // The earlier owner exited without releasing; the lock is now this process's.
                held = true;
            }
            return held;
        }

        public void Dispose()
        {
            if (held) mutex.ReleaseMutex();
            held = false;
            mutex.Dispose();
        }
    }
}
