using System;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
    /// <summary>
    /// The device pins an evaluation board reads and drives.
    /// </summary>
    [Serializable]
    public enum Si533xPinID
    {
        A1_SDO,
        A0_CS,
        I2C_SEL,
        OE_0,
        OE_1,
        OE_2,
        OE_3,
        SCLK,
        SDA_SDIO,
    }
}
