/*
 * Names the three clock roles a PTP clock can take, with readable display names.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPClockRole
    {
        [Display(Name = "Grandmaster")]
        GM,
        [Display(Name = "Boundary clock")]
        BC,
        [Display(Name = "Ordinary clock (slave)")]
        OCSlave,
    }
}
