/*
 * Closes the generic frequency-planner property override over the Si5332 property ID type, adding
 * no members of its own.
 */
namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    using System;

    [Serializable]
    public class Si5332FreqPlannerPropertyOverride : Com.ValmeRix.Timing.Device.FrequencyPlan.FreqPlannerPropertyOverride<Si5332FreqPlannerPropertyID>
    {
    }
}
