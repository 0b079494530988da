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

        // The config views' names: PLL0 (the holdover PLL) is R, PLL_1 (the second PLL of the triple
        // loop) is A. A value's name (ToString) is one of its names, picked by a binary search over
        // them; the planner's, register and GPIO names are built from it, so R and A must stay the
        // names found: PLL_0 is a value of its own, as a third name for R would be the one found.
        PLL0 = R,
        PLL_1 = A,
        PLL_0 = 3,
    }
}
