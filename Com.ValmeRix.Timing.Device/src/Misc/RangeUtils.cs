using System;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Helpers for ranges of doubles (chart axes).
    /// </summary>
    public static class RangeUtils
    {
        /// <summary>
        /// The smallest range on whole multiples of interval that holds min to max.
        /// </summary>
        public static MinMaxDoubleRange Round_To_Interval(double min, double max, double interval)
        {
            return new MinMaxDoubleRange(Math.Floor(min / interval) * interval, Math.Ceiling(max / interval) * interval);
        }
    }
}
