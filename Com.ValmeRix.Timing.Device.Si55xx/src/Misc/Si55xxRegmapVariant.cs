/*
 * Register map variants; Si5500 is declared first, so it is the default value.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    [Serializable()]
    public enum Si55xxRegmapVariant
    {
        Si5500,
        Si5400,
        Si5575,
    }
}
