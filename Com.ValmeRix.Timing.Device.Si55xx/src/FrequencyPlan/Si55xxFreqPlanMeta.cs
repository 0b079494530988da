/*
 * Wraps a frequency plan so that metadata about it can be read without touching the plan itself.
 * The class is partial, and the grade it reports is the last entry of the supported-grade
 * sequence.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan
{
    public partial class Si55xxFreqPlanMeta
    {
        private Si55xxFreqPlan Plan;

        public Si55xxFreqPlanMeta(Si55xxFreqPlan plan)
        {
            Plan = plan;
        }

	    /// <summary>
	    /// Last() takes the final element of Supported_Grades(), and LINQ throws
	    /// InvalidOperationException if that sequence is empty.
	    /// </summary>
	    public PlanGrade Grade 
	    {
		    get
		    {
			    return Supported_Grades().Last(); 
		    }
	    }

        private Si55xxDesign Design
        {
            get
            {
                return Plan.Design;
            }
        }

    }
}
