using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    /// <summary>
    /// The comments give the 2-bit register code for each type. The display text comes from
    /// Modulation_Type_To_String.
    /// </summary>
    [Serializable]
    public enum Si512xSpreadSpectrumModulationType
    {
        Center_Spread_Low, //00b = Power spectrum modulation. 
        Center_Spread_Mid, // 01b = Center spread
        Center_Spread_High // 10b = Down spread
    }
}
