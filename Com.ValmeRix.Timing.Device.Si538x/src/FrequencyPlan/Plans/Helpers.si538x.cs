namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    /// <summary>
    /// The XML root names that Si5381FreqPlan's XmlRoot attribute reads: the plan's element
    /// and the design file's namespace (none, as the project's other XML roots).
    /// </summary>
    internal static class FreqPlanBaseXml
    {
        public const string XML_EL_FREQ_PLAN_ROOT = "FreqPlan";
    }

    internal static class DesignData
    {
        public const string XML_NS = "";
    }
}
