/*
 * A single serializable register-map revision, A.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
    [Serializable]
    public enum Si512xRegmapRevision
    {
        A
    }
}
