using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    public partial class Si538xFreqPlanMeta
    {
        /// <summary>
        /// The plan grades that can hold this plan, the most specific last: every plan fits the
        /// fractional high-frequency grade, a plan whose used N dividers are all integer fits the
        /// integer grade too.
        /// </summary>
        public PlanGrade[] Supported_Grades()
        {
            var grades = new List<PlanGrade> { PlanGrade.FracHighFreq };
            if (Num_Frac_N_Dividers == 0) grades.Add(PlanGrade.IntHighFreq);
            return grades.ToArray();
        }
    }
}
