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
        // The packages the output pin status view names (values of their own).
        S10_QFN4_STANDARD_CLOCK_8_10 = 7,
        S10_QFN_RADIAL_CLOCK_8_10 = 8,
        // The packages the input pickers name (values of their own).
        Type_3x3 = 9,
        Type_4x4_QFN20 = 10,
        TSSOP20 = 11,
        BGA = 12,
        // The packages the input panel names (values of their own).
        G10887 = 13,
        GV4144 = 14,
        GV4139 = 15,
        GV4140 = 16,
    }
}
