using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    /// <summary>
    /// Speed grade of a plan, from the highest output frequency band to the lowest; the grade
    /// letters are read in this order.
    /// </summary>
    [Serializable]
    public enum Si533xPlanGrade
    {
        HighFreq,
        MidFreq,
        LowFreq,
    }
}
