/*
 * Declares IO-layer enums: the firmware image kind, the NVM bank choice, and the pin IDs that the
 * board's pin-control calls take.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public enum FirmwareVersionCategory
    {
        Program = default(int),
        Bootloader
    }

    [Serializable]
    public enum NVMBankID
    {
        Bank0 = 0,
        Bank1 = 1,
        Bank2 = 2,
        /// <summary>
        /// None is -1, outside the 0 to 2 bank values.
        /// </summary>
        None = -1
    }

    [Serializable]
    public enum Si538xPinID
    {
        /// <summary>
        /// The values follow declaration order from zero, so inserting a member shifts every later
        /// value.
        /// </summary>
        A1_SDO = default(int),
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
        DSPLL_SEL0,
        DSPLL_SEL1,
        LOS_0,
        LOS_1,
        LOS_2,
        LOS_3,
        LOS_XAXB,
        BOOTLOADER,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        CCLK,
    }
}
