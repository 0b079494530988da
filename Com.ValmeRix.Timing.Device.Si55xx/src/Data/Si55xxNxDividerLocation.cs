/*
 * Places an Nx divider outside or inside, or marks it as unused.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxNxDividerLocation
    {
        Outside,
        Inside,
        Unused
    }
}
