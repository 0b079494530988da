using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum
{
    /// <summary>
    /// None is zero, so a default value means no spread direction.
    /// </summary>
    [Serializable]
    public enum Si5332SpreadSpectrumDirection
    {
        None,
        Down_Spread,
        Center_Spread,
        // The spread spectrum views' names: OFF is None; the direction combo's INT9143_C and INT9143_D are
        // Center_Spread and Down_Spread, the two directions the DUT writer and the report test.
        OFF = None,
        INT9143_C = Center_Spread,
        INT9143_D = Down_Spread,
    }
}
