using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Declaration order differs from the numbers; code must use the values, not the member order.
    /// </summary>
    [Serializable]
    public enum Si5332PackageType
    {
        QFN_32_Automotive = 4,
        QFN_40_Automotive = 5,
        QFN_48_Automotive = 6,
        QFN_48 = 3,
        QFN_40 = 2,
        QFN_32 = 1,
        QFN_56 = 0,
    }
}
