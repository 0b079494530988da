using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    [Serializable()]
    public enum Si55xxPLLID
    {
        /// <summary>
        /// R is the RF PLL; A and B are the two DSPLLs.
        /// </summary>
        [A.DFL("RFPLL")]
        R, 

        [A.DFL("DSPLL A")]
        A, 

        [A.DFL("DSPLL B")]
        B,

        // The config views' names: the first PLL and the second.
        PLL0 = R,
        PLL_0 = R,
        PLL_1 = A,
    }
}
