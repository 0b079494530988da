/*
 * Specializes the generic frequency-planner property override for Si533x property IDs, adding no
 * members of its own.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
    /// <summary>
    /// Serializable marks instances as eligible for .NET runtime serialization.
    /// </summary>
    [System.Serializable]
    public class Si533xFreqPlannerPropertyOverride : Device.FrequencyPlan.FreqPlannerPropertyOverride<Si533xFreqPlannerPropertyID>
    { }
}
