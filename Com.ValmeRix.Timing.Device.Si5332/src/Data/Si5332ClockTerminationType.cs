using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// No explicit values, so members take 0 and 1 by declaration order and inserting one shifts
    /// the rest.
    /// </summary>
    [Serializable]
    public enum Si5332ClockTerminationType
    {
        Internal,
        External,
        // An output without termination (the LVDS off-chip power).
        Off,
        // The termination types the output group's combo names (values of their own).
        SelfBiased,
        VDD_Bias,
    }
}
