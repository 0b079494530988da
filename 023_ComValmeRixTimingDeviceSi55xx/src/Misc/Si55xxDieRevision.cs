using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    [Serializable()]
    public enum Si55xxDieRevision
    {
        /// <summary>
        /// Unknown is -1; real revisions count up from 0.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// A0 - maps to A2X
        /// </summary>
        A0 = 0,

        /// <summary>
        /// A1 - maps to A3A
        /// </summary>
        A1 = 1,

        /// <summary>
        /// B0
        /// </summary>
        B0 = 2
    }
}
