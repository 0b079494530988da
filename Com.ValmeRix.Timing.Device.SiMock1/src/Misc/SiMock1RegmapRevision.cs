/*
 * Lists register-map revisions; A, value zero, is the only one.
 */
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    [Serializable]
    public enum SiMock1RegmapRevision
    {
        A = 0,
    }
}
