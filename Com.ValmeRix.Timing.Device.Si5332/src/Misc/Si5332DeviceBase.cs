using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    /// <summary>
    /// Each member covers a family of parts, as listed beside it, not a single part number.
    /// </summary>
    [Serializable]
    public enum Si5332DeviceBase
    {                                   // AKA: Module, Family    
        Si5332 = 0,                     // Si5332    
        Si5339C = 1,                    // Si534x    
        Si5331 = 2,                     // Si5330, Si5331
        Si5357 = 3,                     // Si5332, Si5357, Si5358, Si5359
    }
}
