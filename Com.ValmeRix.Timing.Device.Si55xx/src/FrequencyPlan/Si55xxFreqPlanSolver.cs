/*
 * Binds the generic planner solver to the Si55xx design, power-estimate and plan types, and hands
 * the design straight to the base constructor.
 */
using System.Numerics;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;

namespace Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan
{
    public class Si55xxFreqPlanSolver : PyFreqPlanSolver<Si55xxDesign, Si55xxEstimatedPowerSet, Si55xxFreqPlan>
    {
        public Si55xxFreqPlanSolver( Si55xxDesign design )
            : base( design )
        {
        }
    }
}
