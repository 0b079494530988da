/*
 * Two non-generic lists wrap ClockConfigList<T>, one holding IClockIndexedConfig items and one
 * holding IClockConfig items, and each constructor passes its arguments unchanged to the matching
 * base constructor.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// Thin subclasses that fix the element type for callers.
    /// </summary>
    public class ClockIndexedConfigList : ClockConfigList<IClockIndexedConfig>
    {
        public ClockIndexedConfigList() : base()
        {
        }
        public ClockIndexedConfigList(IEnumerable<IClockIndexedConfig> items) : base(items)
        {
        }

        /// <summary>
        /// Both skip_unused and items go to the base constructor as given; this class does no
        /// filtering of its own.
        /// </summary>
        public ClockIndexedConfigList(bool skip_unused, IEnumerable<IClockIndexedConfig> items) : base(skip_unused, items)
        {
        }
    }

    public class ClockConfigList : ClockConfigList<IClockConfig>
    {
        public ClockConfigList() : base()
        {
        }
        public ClockConfigList(IEnumerable<IClockConfig> items) : base(items)
        {
        }

        /// <summary>
        /// As in the indexed list, skip_unused is only forwarded.
        /// </summary>
        public ClockConfigList(bool skip_unused, IEnumerable<IClockConfig> items) : base(skip_unused, items)
        {
        }
    }
}
