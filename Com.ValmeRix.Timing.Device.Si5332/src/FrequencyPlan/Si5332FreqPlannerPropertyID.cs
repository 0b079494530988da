/*
 * Fixed codes 1 to 6 naming frequency planner properties, such as the Fpfd and Fvco limits; None
 * is 0.
 */
using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    [Serializable]
    public enum Si5332FreqPlannerPropertyID
    {
        None = 0,
        Fpfd_Min = 1,
        Fpfd_Max = 2,
        Fvco_Min = 3,
        Fvco_Max = 4,
        Allow_Fout_Max = 5,
        Encap_XO_Target_Freq = 6
    }
}
