/*
 * Register map revisions A and B; A is the zero default.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    [Serializable()]
    public enum Si55xxRegmapRevision
    {
        A,
        B,
    }
}
