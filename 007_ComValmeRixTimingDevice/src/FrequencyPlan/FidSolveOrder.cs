namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    /// <summary>
    /// Which common multiple the planner tries first when groups tie on clock count: the highest
    /// (Max) or the lowest (Min).
    /// </summary>
    public enum FidSolveOrder
    {
        Min,
        Max
    }

    /// <summary>
    /// Planner property IDs of a family without a planner: there are none.
    /// </summary>
    public enum DummyPyFreqPlannerPropertyID
    {
        None
    }
}
