namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    /// <summary>
    /// Planner property IDs of a family without a planner: there are none.
    /// </summary>
    public enum DummyPyFreqPlannerPropertyID
    {
        None
    }
}

namespace A
{
    /// <summary>
    /// Order in which the planner takes candidate multiples and quotients: when
    /// groups tie on clock count, Descending (Max) tries the highest multiple first, any other
    /// order the lowest. IGNORE leaves quotients in the order they were found.
    /// </summary>
    public enum FidSolveOrder
    {
        Increasing,
        Descending,
        IGNORE,
        AZ,
        Min = Increasing,
        Max = Descending,
        Back_to_Front = Descending,
        // The multiple searches' and quotient enumerations' names for the same orders.
        FindLeastCommonMultiple = Increasing,
        FilterAndSort = FindLeastCommonMultiple,
        Ascending = Increasing,
        Default = IGNORE,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        ONLY_POLL = AZ + 1,
    }
}
