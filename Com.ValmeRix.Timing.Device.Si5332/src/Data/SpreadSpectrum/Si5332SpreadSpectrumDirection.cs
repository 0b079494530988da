/*
 * Spread spectrum directions with implicit codes: None 0, Down_Spread 1, Center_Spread 2.
 */
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum
{
    [Serializable]
    public enum Si5332SpreadSpectrumDirection
    {
        None,
        Down_Spread,
        Center_Spread
    }
}
