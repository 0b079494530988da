namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
    /// <summary>
    /// Data-contract member names of the Si533x plans.
    /// </summary>
    internal static class Tag
    {
        public const string Si5335_FREQ_PLAN_CONFIGS = "Si5335_FREQ_PLAN_CONFIGS";
    }
}
