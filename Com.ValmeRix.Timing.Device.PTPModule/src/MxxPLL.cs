/*
 * Names the DSPLLs an Mxx device can use; there is no B member.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum MxxPLL
    {
        [Display(Name = "DSPLL A")]
        DSPLLA,
        [Display(Name = "DSPLL C")]
        DSPLLC,
        [Display(Name = "DSPLL D")]
        DSPLLD
    }
}
