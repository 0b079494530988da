/*
 * Lists the two serial baud rates, shown as plain numbers.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPBaudRate
    {
        [Display(Name = "4800")]
        B4800,
        [Display(Name = "9600")]
        B9600
    }
}
