/*
 * Describes the frequency-planner settings for Si533x designs by plugging into the generic planner
 * configuration base. Define_Properties registers an LVCMOS output-frequency ceiling for every
 * part, and adds two VCO range bounds only for Si5338 parts, each through Define_Property.
 * Get_Default_Value supplies the ceiling's default and defers every other id. Create and
 * Create_Solver_For_Actual_Design give the base a new config, or a Si533x solver, for a given
 * design.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using Si533x_Design = Com.ValmeRix.Timing.Device.Si533x.Data.Si533xDesign;
using Si533x_FreqPlannerConfig = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Si533xFreqPlannerConfig;
using Si533x_FreqPlannerPropertyID = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Si533xFreqPlannerPropertyID;
using Si533x_FreqPlannerPropertyOverride = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Si533xFreqPlannerPropertyOverride;
using A;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
  [Serializable]
  [VT]
  public class Si533xFreqPlannerConfig : FreqPlannerConfig<Si533x_Design, Si533x_FreqPlannerPropertyID, Si533x_FreqPlannerPropertyOverride, Si533x_FreqPlannerConfig>
  {
    public Si533xFreqPlannerConfig()
    {
    }

    public Si533xFreqPlannerConfig(Si533x_Design design)
      : base(design)
    {
    }

    protected override void Define_Properties()
    {
      this.Define_Property(FreqPlannerPropertyDataType.Frequency, Si533x_FreqPlannerPropertyID.Fout_LVCMOS_Max, KSA.ZZ(21935));
      // Any part other than Si5338 or Si5338_R1 returns here, so its configuration holds only the
      // LVCMOS maximum and no Fvco_Min or Fvco_Max entries.
      if (this.Design.Part_ID != PartID.Si5338 && this.Design.Part_ID != PartID.Si5338_R1)
        return;
      this.Define_Property(FreqPlannerPropertyDataType.Frequency, Si533x_FreqPlannerPropertyID.Fvco_Min, KSA.ZZ(21984));
      this.Define_Property(FreqPlannerPropertyDataType.Frequency, Si533x_FreqPlannerPropertyID.Fvco_Max, KSA.ZZ(22027));
    }

    protected override Si533x_FreqPlannerConfig.GetDefaultValueResult Get_Default_Value(Si533x_FreqPlannerPropertyID id)
    {
      // Only Fout_LVCMOS_Max gets a local default, a ClockFrequency built from 216000000.0 with
      // Handled set; every other id falls through to the base default.
      if (id == Si533x_FreqPlannerPropertyID.Fout_LVCMOS_Max)
        return new Si533x_FreqPlannerConfig.GetDefaultValueResult()
        {
          Handled = true,
          Value = (object) new ClockFrequency()
          {
            Frequency = RationalFraction.OA(216000000.0)
          }
        };
      return base.Get_Default_Value(id);
    }

    private void Define_Property(FreqPlannerPropertyDataType data_type, Si533x_FreqPlannerPropertyID id, string description)
    {
      // The part list passed to Update is always the single entry Si5338, even when the design is
      // a Si5338_R1.
      this.Update(data_type, id, description, new PartID[1]{ PartID.Si5338 });
    }

    protected override FreqPlannerConfig<Si533x_Design, Si533x_FreqPlannerPropertyID, Si533x_FreqPlannerPropertyOverride, Si533x_FreqPlannerConfig> Create(Si533x_Design design)
    {
      return new Si533x_FreqPlannerConfig(design);
    }

    protected override IFreqPlanSolver Create_Solver_For_Actual_Design(Si533x_Design design)
    {
      return (IFreqPlanSolver) new Si533xFreqPlanSolver(design);
    }
  }
}
