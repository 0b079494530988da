/*
 * Lists the output voltages; display names give the volts because member names cannot start with
 * digits.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum MxxOutputVoltage
    {
        [Display(Name = "1.8V")]
        OneP8,
        [Display(Name = "2.5V")]
        TwoP5,
        [Display(Name = "3.3V")]
        ThreeP3
    }
}
