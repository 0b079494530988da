/*
 * A serializable two-way choice between the jitter-attenuator role and the clock-generator role.
 */
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxDualReferenceModeID
    {
        JitterAttenuator, ClockGenerator
    }
}
