/*
 * Adapts the generic output-divider planner to Si533x parts, where every available output divider
 * is an N divider. The overrides answer the base with the design's N dividers, the solver's N and
 * R limits and VCO bounds, and each output's fixed divider. They also supply messages built around
 * the part name.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using Si533x_FreqPlanSolver = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Si533xFreqPlanSolver;
using Si533x_Design = Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign;
using Si533x_ClockOutputConfig = Com.ValmeRix.Timing.Device.Si533x.Data.Si533xClockOutputConfig;
using A;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
  public class Si533xFreqPlannerForOutputDividers : FreqPlannerForOutputDividers<Si533x_Design, Si533x_FreqPlanSolver, Si533x_ClockOutputConfig>
  {
    public Si533xFreqPlannerForOutputDividers(Si533x_Design design, Si533x_FreqPlanSolver solver, IEnumerable<Si533x_ClockOutputConfig> outputs)
      : base(design, solver, outputs)
    {
    }

    protected override string No_More_Dividers_Explain(RationalFraction divider_value)
    {
      // Both messages embed the part name and end with the same suffix; the IZ test on the divider
      // value only picks which prefix is used.
      if (divider_value.IZ())
        return KSA.ZZ(22070) + this.Design.Part_Name + KSA.ZZ(22185);
      return KSA.ZZ(22204) + this.Design.Part_Name + KSA.ZZ(22185);
    }

    protected override IEnumerable<OutputDivider<Si533x_Design, Si533x_ClockOutputConfig>> Create_Available_Dividers()
    {
      int i;
      // Lazily yields one NDivider per index from 0 to Max_Num_N_Dividers minus one, so a maximum
      // of 4 gives dividers 0 to 3 and a maximum of 0 gives none.
      for (i = 0; i < this.Design.Meta.Max_Num_N_Dividers; ++i)
      {
        yield return (OutputDivider<Si533x_Design, Si533x_ClockOutputConfig>) new NDivider(this.Design, i);
      }
    }

    protected override IDividerLimits Limits_For_Divider(string divider_base_name)
    {
      // Only this one base name is recognized; any other name throws ArgumentException instead of
      // returning limits.
      if (divider_base_name == KSA.ZZ(8236))
        return (IDividerLimits) this.Solver.N_Limits;
      throw new ArgumentException(KSA.ZZ(22293));
    }

    protected override FidSolveOrder Fid_Solve_Order()
    {
      return FidSolveOrder.AZ;
    }

    protected override DividerName? Fixed_Divider_For_Output(Si533x_ClockOutputConfig output)
    {
      return output.Divider;
    }

    protected override RationalFraction Fvco_Min()
    {
      return this.Solver.Fvco_Min;
    }

    protected override RationalFraction Fvco_Max()
    {
      return this.Solver.Fvco_Max;
    }

    protected override IntegerRDividerLimits Get_R_Limits()
    {
      return this.Solver.R_Limits;
    }

    protected override string Ran_Out_Of_Dividers_Explanation()
    {
      return string.Format(KSA.ZZ(22334), (object) this.Design.Part_Name);
    }
  }
}
