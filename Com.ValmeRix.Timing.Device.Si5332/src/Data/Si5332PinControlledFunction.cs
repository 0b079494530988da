using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Backed by long because LOS sits above bit 31 and would not fit an int.
    /// </summary>
    [Serializable]
    [Flags]
    public enum Si5332PinControlledFunction : long
    {
        /// <summary>
        /// Each function owns one bit, so several pin functions combine with bitwise OR.
        /// </summary>
        None = 0x0000000,
        // OEB Functions
        OEB_OUT0A = 0x00000001,
        OEB_OUT1A = 0x00000002,
        OEB_OUT1B = 0x00000004,
        OEB_OUT2A = 0x00000008,
        OEB_OUT2B = 0x00000010,
        OEB_OUT2C = 0x00000020,
        OEB_OUT3A = 0x00000040,
        OEB_OUT3B = 0x00000080,
        OEB_OUT3C = 0x00000100,
        OEB_OUT4A = 0x00000200,
        OEB_OUT5A = 0x00000400,
        OEB_OUT5B = 0x00000800,
        // Spread Spectrum Functions
        Spread_Spectrum_N0 = 0x00001000,
        Spread_Spectrum_N1 = 0x00002000,
        // Frequency Select Functions
        Frequency_Select_N0 = 0x00004000,
        Frequency_Select_N1 = 0x00008000,
        Frequency_Select_O0 = 0x00010000,
        Frequency_Select_O1 = 0x00020000,
        Frequency_Select_O2 = 0x00040000,
        Frequency_Select_O3 = 0x00080000,
        Frequency_Select_O4 = 0x00100000,
        // Input Select Functions
        Input_Select_0 = 0x00200000,
        Input_Select_1 = 0x00400000,
        // I2C Select
        I2C_Address_Select = 0x00800000,
        // Reset
        Reset = 0x80000000,
        #region 5339C
        // LOS
        LOS = 0x100000000,
        #endregion
        #region 5357 Specific
        // Multiprofile shift register loaded by 6 pins for 5357
        Multiprofile_Sel_0 = 0x1000000,
        Multiprofile_Sel_1 = 0x2000000,
        Multiprofile_Sel_2 = 0x4000000,
        Multiprofile_Sel_3 = 0x8000000,
        Multiprofile_Sel_4 = 0x10000000,
        Multiprofile_Sel_5 = 0x20000000,
        Multiprofile_Sel_6 = 0x40000000,
        #endregion
        // The clock input pins the input panel names (values of their own).
        CKIN1P = 0x200000000,
        CKIN2P = 0x400000000,
    }
}
