/*
 * Holds the parts of a legacy frequency plan as settable properties: plan components, output
 * drivers, phase adjustments, spread spectrum settings and a FlexClk DUT.
 */
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using A;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
  public class Si533xLegacyFreqPlan
  {
    public FreqPlanComponents Components { get; set; }

    public OutputDriverComponents[] Outputs { get; set; }

    public FreqPhaseAdjust[] Phase { get; set; }

    public SSComponents[] Spread_Spectrum { get; set; }

    public FlexClk DUT { get; set; }
  }
}
