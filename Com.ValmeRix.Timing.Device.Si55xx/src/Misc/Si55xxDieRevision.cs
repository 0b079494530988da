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
        B0 = 2,

        // Later dies that the code compares against, named by the revision they ship as; none is
        // in the revision table yet, so each counts after B0.
        E = 3,
        Revision_E3 = 4,
        N = 5,
    }
}
