/*
 * Roles an IO pin can take; Out_Clk and Ref_Clk mark it as a clock output.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    [Serializable]
    public enum Si512xIOPinMode
    {
        Unused,
        Freq_Select,
        Out_Enable,
        Power_Down,
        SS_On,
        Out_Clk,
        Ref_Clk
    }
}
