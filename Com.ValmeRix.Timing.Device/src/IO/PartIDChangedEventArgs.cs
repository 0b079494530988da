/*
 * Event data carrying an old and a new PartID value.
 */
using Com.ValmeRix.Timing.Device.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class PartIDChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both start at their default value until the event raiser assigns them.
        /// </summary>
        public PartID Old, New;
    }
}
