using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Each member names the supply voltages it covers, with the widest range in the middle value.
    /// </summary>
    [Serializable]
    public enum Si5332OutputFormatStrength
    {
        Voltage_2p5_3p3 = 0,
        Voltage_1p8_2p5_3p3 = 1,
        Voltage_1p8 = 2,
        // The driver strengths the output group's combo names (values of their own).
        Low = 3,
        Normal = 4,
        High = 5
    }
}
