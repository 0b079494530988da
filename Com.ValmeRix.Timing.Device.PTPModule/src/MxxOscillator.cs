/*
 * Lists the oscillator sources; the three evaluation-board choices carry display names, while
 * Custom has no Display attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum MxxOscillator
    {
        [Display(Name = "EVB Add-On OCXO Board")]
        AddOnOCXO,
        [Display(Name = "EVB Onboard TCXO")]
        OnboardTCXO,
        [Display(Name = "EVB Onboard TCVCXO (P60 Only)")]
        OnboardTCVCX,
        Custom,
    }
}
