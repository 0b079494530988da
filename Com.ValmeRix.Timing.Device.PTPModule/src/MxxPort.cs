/*
 * Names the ports; the numeric values equal the port numbers, and None is 0 with no display name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum MxxPort
    {
        None = 0,
        [Display(Name = "Port 1")]
        Port1 = 1,
        [Display(Name = "Port 2")]
        Port2 = 2,
    }
}
