using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile
{
    /// <summary>
    /// None stays first at zero so an unset field never reads as a real function.
    /// </summary>
    [Serializable]
    public enum Si5332MultiprofileFunction
    {
        None = 0,           // Unset value
        Inputs,             // Input configuration
        Output_Frequencies, // Output frequency configuration
        Output_Drivers,     // Output driver configuration
        Output_Skew,        // Output skew configuration
        Output_Enable,      // Output enable/disable
        Host_Interface,     // Address and strap configuration in multiprofile
        // The multiprofile pin functions the views name (the pins whose scope they select): values of their own.
        X2,
        C0,
        OE,
        Sel0,
        Sel1,
        Sel2,
        // The functions the multiprofile group boxes name (values of their own).
        PLL_Clocks,
        Tx_Clocks,
        Outputs,
        Si534x_and_Port_Configuration_Mask,
        Spread_Spectrum,
    }
}
