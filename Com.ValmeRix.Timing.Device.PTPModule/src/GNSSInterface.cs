/*
 * Lists where a GNSS signal can enter, each with a readable display name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum GNSSInterface
    {
        [Display(Name = "Add-on board")]
        AddOnBoard,
        [Display(Name = "ITU-T G.703")]
        ITUT_G_703,
        [Display(Name = "PPSIN SMA")]
        PPSIN_SMA
    }
}
