/*
 * Lists die revisions; only A0 exists, which every design reports.
 */
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    [Serializable]
    public enum SiMock1DieRevision
    {
        A0 = 0,
    }
}
