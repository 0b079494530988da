/*
 * Names the three output signalling standards an Mxx output can use.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum MxxOutputType
    {
        LVCMOS,
        LVDS,
        LVPECL
    }
}
