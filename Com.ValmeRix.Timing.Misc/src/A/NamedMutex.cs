/*
 * Wraps an operating-system-wide named mutex so separate processes can serialize work under a
 * shared name. The constructor strips the characters matched by a fixed pattern from the name. AZ
 * creates the mutex on its first call and then waits on it, and KZ releases it after it has been
 * acquired. FZ waits without a practical time limit and returns a JUK built around this instance.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace A
{
    public class NamedMutex
    {
        public string WZ;
        private Mutex mutex;

        public NamedMutex(string name)
        {
            this.WZ = Regex.Replace(name, IIL.ZZ(47085), "");
        }

        public bool AZ(int timeout = 0)
        {
            if (mutex == null)
            {
                // Created without initial ownership, so ownership is gained only through the
                // WaitOne below.
                mutex = new Mutex(false, this.WZ);
                // Grants full control to the world SID so processes running under other accounts
                // can open the same mutex.
                MutexAccessRule rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);
                MutexSecurity security = new MutexSecurity();
                security.AddAccessRule(rule);
                try
                {
                    mutex.SetAccessControl(security);
                }
                catch (PlatformNotSupportedException)
                {
                    // Mono keeps no access rules on named mutexes; the mutex serves as it is.
                }
            }
            try
            {
                return mutex.WaitOne(timeout, false);
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex means the previous owner ended without releasing it; WaitOne
                // still hands ownership to this thread, so the call counts as acquired.
                return true;
            }
        }

        public bool AZ(TimeSpan timeout)
        {
        // The millisecond total is rounded to an int; a span longer than int.MaxValue milliseconds
        // makes Convert.ToInt32 throw OverflowException.
        return AZ(Convert.ToInt32(timeout.TotalMilliseconds));
        }

       public JUK FZ()
        {
            bool RetVal = AZ(int.MaxValue);
            return new JUK(this);
        }

        /// <summary>
        /// ReleaseMutex throws unless the calling thread is the one that acquired the mutex.
        /// </summary>
        public void KZ()
        {
            if (mutex != null)
            {
                mutex.ReleaseMutex();
            }
        }
    }
}
