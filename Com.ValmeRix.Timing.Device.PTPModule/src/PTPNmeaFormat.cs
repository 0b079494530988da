/*
 * Chooses RMC, ZDA or both NMEA sentences.
 */
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPNmeaFormat
    {
        RMC,
        ZDA,
        Both
    }
}
