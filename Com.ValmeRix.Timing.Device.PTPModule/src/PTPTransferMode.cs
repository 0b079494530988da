using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPTransferMode
    {
        /// <summary>
        /// Unicast direction choices or multicast.
        /// </summary>
        [Display(Name = "Unicast (master)")]
        UnicastMaster,
        [Display(Name = "Unicast (slave)")]
        UnicastSlave,
        [Display(Name = "Unicast (master & slave)")]
        UnicastBoth,
        [Display(Name = "Multicast")]
        Multicast
    }
}
