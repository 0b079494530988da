using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    /// <summary>
    /// Freq_Select, Out_Enable, Power_Down and SS_On are input roles. Out_Clk and Ref_Clk are
    /// output roles.
    /// </summary>
    [Serializable]
    public enum Si512xIOPinMode
    {
        Unused,
        Freq_Select,
        Out_Enable,
        Power_Down,
        SS_On,
        Out_Clk,
        Ref_Clk,
        // The pin editors' names (013), each for the mode it sets: the unused pin; the spread-spectrum button
        // (hidden where the part has no spread spectrum, and with the other input roles on an output-only pin);
        // the output clock; the divided input passed through (FDC_Neg is the pad-2 half of the pad 2/9 pair).
        Disabled = Unused,
        Input = Unused,
        FSEL = Freq_Select,
        OE = Out_Enable,
        Output_Clock = SS_On,
        SSCLK = SS_On,
        FDC_Pos = Out_Clk,
        Output_Clock3 = Out_Clk,
        FDC_Neg = Ref_Clk,
        Input_FF_Detect_Reference_Divider_SingleEnded = Ref_Clk
    }
}
