/*
 * Describes the packet network the clock runs over; only Generic carries a description, and
 * Engineered has no Display attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPNetworkEnvironment
    {
        [Display(Description = "A network with unknown or unspecified packet delay and delay variation or with delay distribution that may dramatically change its characteristics over the time.")]
        Generic,
        Engineered,
        [Display(Name = "Full on-path support")]
        FullPathSupport,
    }
}
