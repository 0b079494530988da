/*
 * Indexes device pins from 0 to 20 without gaps: twelve DIGPADs, four GPIOs, four OUT*_GPI pins,
 * then RSTB.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    [Serializable()]
    public enum Si55xxPinID
    {
        // GPIOs

        DIGPAD0 = 0,
        DIGPAD3_I2C_SEL = 1,
        DIGPAD4 = 2,
        DIGPAD5 = 3,
        DIGPAD6 = 4,
        DIGPAD7 = 5,
        /// <summary>
        /// Values are indices, not pad numbers: DIGPAD10 is 6.
        /// </summary>
        DIGPAD10 = 6,
        DIGPAD11 = 7,
        DIGPAD12 = 8,
        DIGPAD13 = 9,
        DIGPAD16_RSTB = 10,
        DIGPAD17 = 11,

        GPIO0 = 12,
        GPIO1 = 13,
        GPIO2 = 14,
        GPIO3 = 15,

        OUT6b_GPI = 16,
        OUT6_GPI = 17,
        OUT11b_GPI = 18,
        OUT11_GPI = 19,

        RSTB = 20,
    }
}
