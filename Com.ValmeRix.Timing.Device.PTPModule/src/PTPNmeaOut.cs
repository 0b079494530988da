/*
 * Says in which clock state NMEA output is sent, if ever.
 */
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPNmeaOut
    {
        Never,
        Free,
        Holdover
    }
}
