/*
 * Lists the PLL frequency plans; each display name gives the frequency that plan uses.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PLLFrequencyPlan
    {
        [Display(Name = "1G SyncE / GPS (1 GHz)")]
        OneG,
        [Display(Name = "10G SyncE (1.25 GHz)")]
        TenG,
        [Display(Name = "PDH (790.528 MHz)")]
        PDH,
        [Display(Name = "SDH (933.12 MHz)")]
        SDH
    }
}
