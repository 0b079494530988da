using System;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    /// <summary>The PLL calculations' selectors over the inputs a PLL is assigned.</summary>
    public static class PLLEngine
    {
        // An input's frequency (the lowest input is the worst case of the bandwidth checks).
        public static readonly Func<ISi538xRefOrInputConfig, RationalFraction> PLLWFreqListFn = input => input.Frequency;
    }
}
