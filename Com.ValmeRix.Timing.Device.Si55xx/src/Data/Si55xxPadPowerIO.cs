/*
 * A serializable choice of pad I/O supply, VddCore or V3P3.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxPadPowerIO
    {
        VddCore, V3P3
    }
}
