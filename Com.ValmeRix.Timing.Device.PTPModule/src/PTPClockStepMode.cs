/*
 * Chooses one-step or two-step PTP timestamping.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPClockStepMode
    {
        [Display(Name = "One-step")]
        OneStep,
        [Display(Name = "Two-step")]
        TwoStep
    }
}
