/*
 * Device grades; A is the only one and is also the zero default.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    [Serializable()]
    public enum Si55xxDeviceGrade
    {
        A,
    }
}
