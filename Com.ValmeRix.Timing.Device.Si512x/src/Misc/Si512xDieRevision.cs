/*
 * A single serializable die revision, A0.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
    [Serializable]
    public enum Si512xDieRevision
    {
        A0
    }
}
