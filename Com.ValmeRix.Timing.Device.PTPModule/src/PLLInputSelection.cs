/*
 * Says how a PLL input is chosen: not at all, by hand or automatically.
 */
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PLLInputSelection
    {
        None,
        Manual,
        Auto
    }
}
