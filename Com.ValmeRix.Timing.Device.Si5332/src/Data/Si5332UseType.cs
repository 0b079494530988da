using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Buffer_PLL equals PLL plus Buffer numerically, though the enum is not marked as flags.
    /// </summary>
    [Serializable]
    public enum Si5332UseType
    {
        None = 0,
        PLL = 1,
        Buffer = 2,
        Buffer_PLL = 3,
        // The input use editor's uses (values of their own).
        Dedicated = 4,
        NSync = 5,
        NSync_FanIn = 6
    }
}
