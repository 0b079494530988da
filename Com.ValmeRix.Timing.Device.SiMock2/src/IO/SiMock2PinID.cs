/*
 * Enumerates the named SiMock2 pin IDs; values count from 0 in declaration order, so inserting a
 * member shifts every member after it.
 */
using System;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    [Serializable]
    public enum SiMock2PinID
    {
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
        SYNC
    }
}
