using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    /// <summary>
    /// Provides enums for each possible controllable pin.  Note that only those that oscillator designs
    /// read & control are to be found in this enum.
    /// </summary>
    [Serializable]
    public enum SiMock1PinID
    {
        /// <summary>
        /// These are ordinal values with no fixed numbers, so inserting a member moves every later
        /// value and any stored number then means a different pin.
        /// </summary>
        A1_SDO,
        A0_CS,
        FDEC,
        FINC,
        I2C_SEL,
        INTR,
        IN_SEL0,
        IN_SEL1,
        LOL,
        LOL_A,
        LOL_B,
        LOL_C,
        LOL_D,
        LOL_T0,
        LOL_T4,
        OE,
        OE_0,
        OE_1,
        OE_2,
        OE_3,
        PDN,
        RST,
        S0,
        S1,
        S2,
        S3,
        S4,
        S5,
        SCLK,
        SDA_SDIO,
        SYNC,
    }
}
