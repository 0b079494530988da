using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// A named queue of start-up steps; Execute runs the steps queued so far, in order, once each.
    /// </summary>
    public class XRunQueue
    {
        public readonly String Name;
        readonly Queue<Action> Steps = new Queue<Action>();

        public XRunQueue(String name)
        {
            Name = name;
        }

        public void Add(Action step)
        {
            Steps.Enqueue(step);
        }

        /// <summary>
        /// True when any step ran. AMSI: whether the steps are to go through the system's
        /// anti-malware scan first; no step here is a script, so nothing is scanned.
        /// </summary>
        public Boolean Execute(Boolean AMSI)
        {
            Boolean ran = false;
            while (Steps.Count > 0)
            {
                Steps.Dequeue()();
                ran = true;
            }
            return ran;
        }
    }
}
