/*
 * Lists the two ESMC frequency options; each display name carries the frequency figures shown to
 * the user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Com.ValmeRix.Timing.Misc;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.PTPModule.Data;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum ESMCFrequencyOption
    {
        [Display(Name = "OPT-1 (10 Hz, 100 Hz fastlock)")]
        OPT1,
        [Display(Name = "OPT-2 (10 mHz, 10 Hz fastlock)")]
        OPT2
    }
}
