/*
 * Register map revisions; A, coded 0, is the only one listed.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    [Serializable]
    public enum Si5332RegmapRevision
    {
        A = 0x00
    }
}
