using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// Enum structure used to distinguish various Si533x chips
    /// </summary>
    public enum ChipTypeOption
    {
        /// <summary>
        /// Chip types of the legacy evaluation-board planner; Si533xall and Si533x are group
        /// entries.
        /// </summary>
        Si533xall,
        Si533x,
        Si5330,
        Si5334,
        Si5356,
        Si5356B,
        Si5335,
        SI5332,
        SI5333,
    }
}
