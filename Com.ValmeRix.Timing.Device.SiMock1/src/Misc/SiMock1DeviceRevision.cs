/*
 * Lists device revisions; only A exists, the design's default.
 */
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    [Serializable]
    public enum SiMock1DeviceRevision
    {
        A = 0,
    }
}
