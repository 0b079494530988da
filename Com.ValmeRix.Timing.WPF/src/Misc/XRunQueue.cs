using System;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// A named queue of start-up steps that Execute runs. Nothing in the program queues a step, so
    /// Execute finds none and answers that no bootstrap was required.
    /// </summary>
    public class XRunQueue
    {
        public readonly String Name;

        public XRunQueue(String name)
        {
            Name = name;
        }

        /// <summary>True when a step ran. AMSI: whether steps go through the system's anti-malware scan first.</summary>
        public Boolean Execute(Boolean AMSI)
        {
            return false;
        }
    }
}
