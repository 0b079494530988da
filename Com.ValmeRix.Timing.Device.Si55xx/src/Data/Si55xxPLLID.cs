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

        // The config views' PLL_0 is a value of its own: the planner's, register and GPIO names are
        // built from a value's name (ToString), which a second name for R could replace.
        PLL_0 = 3,
    }
}
