/*
 * Names the three PLL bandwidth options.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum MxxPLLBandwidth
    {
        Opt1,
        Opt2,
        T4
    }
}
