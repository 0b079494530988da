/*
 * Identifies the minimum and maximum Fpfd and Fvco planner properties; None is zero.
 */
namespace Com.ValmeRix.Timing.Device.SiMock1.FrequencyPlan
{
    [System.Serializable]
    public enum SiMock1FreqPlannerPropertyID
    {
        None = 0,
        Fpfd_Min = 1, Fpfd_Max = 2,
        Fvco_Min = 3, Fvco_Max = 4,
    }
}
