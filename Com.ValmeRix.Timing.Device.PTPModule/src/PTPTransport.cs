using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPTransport
    {
        /// <summary>
        /// ETH is labeled Ethernet.
        /// </summary>
        [Display(Name = "Ethernet")]
        ETH,
        IPv4,
        IPv6
    }
}
