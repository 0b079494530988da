/*
 * Firmware release types with explicit codes; the values jump from 4 to 15 for Development, and
 * Unknown is -1.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// Firmware Release Type
    /// </summary>
    [Serializable()]
    public enum Si55xxFirmwareType
    {
        Production = 0,
        Hotfix = 1,
        CustomerSpecial = 2,
        PreRelease = 3,
        Experimental = 4,
        Development = 15,
        Unknown = -1
    }
}
