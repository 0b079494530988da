/*
 * VDDIO supply voltages; each A.DFL text gives the voltage, for example +1.8V for V1P80.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxVDDIOVoltageID
    {
        [A.DFL("+1.8V")]
        V1P80,

        [A.DFL("+2.5V")]
        V2P50,

        [A.DFL("+3.3V")]
        V3P30
    }
}
