/*
 * Specializes the generic frequency-planner property override for the Si52200 by fixing its
 * property identifier type to Si52200FreqPlannerPropertyID, adding no members of its own.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'variable'

using System;

namespace Com.ValmeRix.Timing.Device
{
    namespace Si52200.FrequencyPlan
    {
        [Serializable]
        public class Si52200FreqPlannerPropertyOverride : Timing.Device.FrequencyPlan.FreqPlannerPropertyOverride<Si52200FreqPlannerPropertyID>
        {
            /// <summary>
            /// Empty public parameterless constructor.
            /// </summary>
            public Si52200FreqPlannerPropertyOverride()
            {
            }
        }
    }
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'variable'
