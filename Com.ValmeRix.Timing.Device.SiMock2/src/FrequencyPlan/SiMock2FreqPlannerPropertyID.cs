using System;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Data;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Core.Extensions.ExceptionLocator;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    /// <summary>
    /// Frequency Plan properties that we expose to the Solver, but can NOT be set via register settings directly.
    /// </summary>
    [Serializable]
    public enum SiMock2FreqPlannerPropertyID
    {
        /// <summary>
        /// All frequency limits below are in MHz. None means no property is selected.
        /// </summary>
        None,
        Fpfd_Min,           //Minimum Mhz
        Fpfd_Max,           //Maximum Mhz
        Fvco_Min,           //Minimum Mhz
        Fvco_Max            //Maximum Mhz
    }
}
