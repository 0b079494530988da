/*
 * Empty property-override type bound to the dummy planner's property ID type.
 */
namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    public class DummyFreqPlannerPropertyOverride : FreqPlannerPropertyOverride<DummyPyFreqPlannerPropertyID>
    {
    }
}
