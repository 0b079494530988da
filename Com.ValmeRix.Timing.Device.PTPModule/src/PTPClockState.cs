/*
 * Names the four states a PTP clock can be in.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPClockState
    {
        Free,
        Syntonizing,
        Synchronizing,
        Holdover
    }
}
