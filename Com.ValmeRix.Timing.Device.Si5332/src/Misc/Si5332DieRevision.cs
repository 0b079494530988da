/*
 * Die revisions numbered upward from A0 at 0, so B0 takes 4.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    [Serializable]
    public enum Si5332DieRevision
    {
        A0 = 0x00,
        A1,
        A2,
        A3,
        B0          // Hex 04, binary 000000100
    }
}
