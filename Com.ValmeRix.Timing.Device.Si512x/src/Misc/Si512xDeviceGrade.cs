/*
 * A single serializable device grade, A.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
    [Serializable]
    public enum Si512xDeviceGrade
    {
        A
    }
}
