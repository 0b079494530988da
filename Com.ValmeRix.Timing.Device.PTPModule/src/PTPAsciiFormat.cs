/*
 * Chooses UTC or local time for ASCII time output.
 */
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPAsciiFormat
    {
        UTC,
        Local
    }
}
