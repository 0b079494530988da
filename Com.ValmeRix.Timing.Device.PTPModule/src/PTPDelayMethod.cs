/*
 * Chooses end-to-end or peer-to-peer delay measurement, or turns it off.
 */
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPDelayMethod
    {
        E2E,
        P2P,
        Disable
    }
}
