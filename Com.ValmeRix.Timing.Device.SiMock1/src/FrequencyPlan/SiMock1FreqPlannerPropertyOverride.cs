using Com.ValmeRix.Timing.Device.FrequencyPlan;
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
    /// <summary>
    /// A set of property overrides for SiMock1 devices.
    /// </summary>
    [Serializable]
    public class SiMock1FreqPlannerPropertyOverride : FreqPlannerPropertyOverride<SiMock1FreqPlannerPropertyID>
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SiMock1FreqPlannerPropertyOverride()
            : base()
        {            
        }
    }
}
