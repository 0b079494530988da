/*
 * Sets up the Si52200 frequency-planner settings: the four Fpfd and Fvco limits, each valid only
 * for PartID.Si52200. Solver requests are passed to the design, so they fail with
 * NotSupportedException.
 */
using System;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Data;

namespace Com.ValmeRix.Timing.Device.Si52200.FrequencyPlan
{
   [Serializable]
   public class Si52200FreqPlannerConfig : FreqPlannerConfig<Si52200Design, Si52200FreqPlannerPropertyID, Si52200FreqPlannerPropertyOverride, Si52200FreqPlannerConfig>
   {
      public Si52200FreqPlannerConfig() { }

      public Si52200FreqPlannerConfig(Si52200Design design) : base(design) { }

      protected override void Define_Properties()
      {
         // Each limit is registered through Define, which ties it to PartID.Si52200 alone.
         Define(Si52200FreqPlannerPropertyID.Fpfd_Min);
         Define(Si52200FreqPlannerPropertyID.Fpfd_Max);
         Define(Si52200FreqPlannerPropertyID.Fvco_Min);
         Define(Si52200FreqPlannerPropertyID.Fvco_Max);
      }

      private void Define(Si52200FreqPlannerPropertyID id)
      {
         // Uses the default data type for the property, with the same settings for all four
         // limits.
         base.Update(default(FreqPlannerPropertyDataType), id, "", new PartID[] { PartID.Si52200 });
      }

      protected override FreqPlannerConfig<Si52200Design, Si52200FreqPlannerPropertyID, Si52200FreqPlannerPropertyOverride, Si52200FreqPlannerConfig> Create(Si52200Design design)
      {
         // Builds a new planner config bound to the given design.
         return new Si52200FreqPlannerConfig(design);
      }

      protected override IFreqPlanSolver Create_Solver_For_Actual_Design(Si52200Design design)
      {
         // Si52200Design.Create_Freq_Plan_Solver always throws NotSupportedException, so this
         // throws too.
         return design.Create_Freq_Plan_Solver();
      }
   }
}
