using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan
{
    public partial class Si55xxFreqPlanMeta
    {
        /// <summary>
        /// The part has the one device grade (Si55xxDeviceGrade.A).
        /// </summary>
        public PlanGrade[] Supported_Grades()
        {
            return new[] { PlanGrade.A };
        }
    }
}
