using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum TODMessageFormat
    {
        /// <summary>
        /// Time-of-day message format.
        /// </summary>
        Custom,
        NMEA,
        ASCII,
        CM
    }
}
