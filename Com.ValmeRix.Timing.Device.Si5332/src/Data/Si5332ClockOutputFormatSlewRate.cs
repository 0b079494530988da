/*
 * Output slew rate settings, coded 0 to 3 from fastest edge to slowest.
 */
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    [Serializable]
    public enum Si5332ClockOutputFormatSlewRate
    {
        Fastest = 0,
        Slow = 1,
        Slower = 2,
        Slowest = 3
    }
}
