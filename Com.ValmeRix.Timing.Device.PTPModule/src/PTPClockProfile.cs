/*
 * Lists the PTP clock profiles; the first six carry display names naming their standard, while the
 * later members have no Display attribute and appear under their member names.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPClockProfile
    {
        [Display(Name = "Default IEEE1588-2008")]
        Default,
        [Display(Name = "Power C37.238.2011")]
        PowerC37_238_2011,
        [Display(Name = "Power C37.238.2017")]
        PowerC37_238_2017,
        [Display(Name = "ITU-T G.8265.1")]
        ITUT_G_8265_1,
        [Display(Name = "ITU-T G.8275.1")]
        ITUT_G_8275_1,
        [Display(Name = "ITU-T G.8275.2")]
        ITUT_G_8275_2,
        // Members that the PTP module's profile page names, with values of their own.
        Owner_Master_only,
        Owner_Master_and_Slave,
        G8271d1_cc,
        G8271d1_PRTC_fully,
        G8271d1_PRTC_partial
    }
}
