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
        // The spread spectrum views' names: OFF is None; INT9143_C and INT9143_D are values of their own.
        OFF = None,
        INT9143_C = 3,
        INT9143_D = 4,
    }
}
