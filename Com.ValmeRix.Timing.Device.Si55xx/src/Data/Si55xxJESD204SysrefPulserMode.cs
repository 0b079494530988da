/*
 * Either continuous output or a burst of 1, 2, 4, 8, 16 or 32 pulses.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxJESD204SysrefPulserMode
    {
        Continuous,
        Pulse1, Pulse2, Pulse4, Pulse8, Pulse16, Pulse32,
    }
}
