using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// Associates a Si55xx PLL ID with a generic value.
    /// </summary>
    /// <typeparam name="TValue">i.e. Si55xxPLLResult</typeparam>
    public class Si55xxPLLIDKeyDictionary<TValue> : Dictionary<Si55xxPLLID, TValue> { }
}
