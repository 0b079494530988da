namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    /// <summary>
    /// Switches of the frequency planner.
    /// </summary>
    public static class FrequencyPlanner
    {
        /// <summary>
        /// Off: the planner settings window lists only the enabled overrides; on (a debugging aid),
        /// all the part's overrides.
        /// </summary>
        public const bool ENABLE_SHOW_ALL_OVERRIDES = false;
    }
}
