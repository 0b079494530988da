/*
 * Gives read-only summaries of a frequency plan: the count of N dividers in use, the plan grade,
 * and whether synthesis is integer or fractional. Every property reads the wrapped plan each time
 * it is called and caches nothing.
 */
using System.Linq;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Data;

namespace Com.ValmeRix.Timing.Device.Si52200.FrequencyPlan
{

   // A read-only connection to selected information within Si52200FreqPlan
   public partial class Si52200FreqPlanMeta
   {
      private Si52200FreqPlan plan;

      public Si52200FreqPlanMeta(Si52200FreqPlan plan)
      {
         this.plan = plan;
      }

      private Si52200Design Design
      {
         get { return plan.Design; }
      }

      public int Num_N_Dividers
      {
         get { return plan.N.Num_Used; }
      }

      public PlanGrade Grade
      {
         // Takes the last entry of Supported_Grades; Enumerable.Last throws
         // InvalidOperationException if that sequence is empty.
         get { return Supported_Grades().Last(); }
      }

      public SynthesisMode Synthesis_Mode
      {
         get
         {
            // Unused dividers are ignored. One used divider whose value fails IZ() makes the plan
            // Fractional, and a plan with no used dividers is Integer.
            if (plan.N.Count(n => (n.Is_Used && !n.Value.IZ())) > 0)
               return SynthesisMode.Fractional;
            else
               return SynthesisMode.Integer;
         }
      }
   }
}
