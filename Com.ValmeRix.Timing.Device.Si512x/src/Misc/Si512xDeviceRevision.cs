/*
 * Serializable device revisions A and B.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
    [Serializable]
    public enum Si512xDeviceRevision
    {
        A,
        B
    }
}
