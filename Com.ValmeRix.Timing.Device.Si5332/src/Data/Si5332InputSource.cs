using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    /// Shared across families, so a member being valid here does not mean every device accepts it.
    /// </summary>
    [Serializable]
    public enum Si5332InputSource
    {
        // Every product family has specific combinations. This enumeration is the collective list.
        None,               // For 5332: No input source selected for PLL
        PLL,
        PLL_Input,          // For 5339C Busy bit
        IN1,
        IN2,
        // Members that callers name, with values of their own.
        Input,
        // The inputs the input source pickers name (In0, In3: values of their own).
        In0,
        In3,
        // The sources the output source popup names (values of their own).
        P,
        N,
        Xtal,
        Clock,
        Si5332InputSource_PAIR,
        // The sources the output input selection names (values of their own).
        In,
        Xo,
        // The source the output frequency control names for an output whose input the input select
        // pin chooses (a value of its own).
        Input_Sel_0 = 17,
        // The source the divider popup blocks an output on (a value of its own).
        Crystal = 18,
    }
}
