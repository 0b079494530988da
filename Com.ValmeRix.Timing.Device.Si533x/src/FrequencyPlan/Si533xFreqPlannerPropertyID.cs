/*
 * Identifies a frequency-planner property: none, Fpfd or Fvco minimum and maximum, or
 * Fout_LVCMOS_Max.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
    [Serializable]
    public enum Si533xFreqPlannerPropertyID
    {
        None,
        Fpfd_Min,
        Fpfd_Max,
        Fvco_Min,
        Fvco_Max,
        Fout_LVCMOS_Max
    }
}
