/*
 * A serializable list of rational-fraction divider values that can also be indexed by a clock
 * config, using that clock's Index as the position in the list.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    [Serializable]
    [DSG_SERIALIZE_AS_INST]
    public class DividerList : RationalFractionList
    {
        public DividerList() { }

        public DividerList(int count) : base(count) { }

        /// <summary>
        /// Only the number of clocks is passed on to the base constructor; the clock objects
        /// themselves are not kept.
        /// </summary>
        public DividerList(IEnumerable<IClockIndexedConfig> clocks)
            : base(clocks.Count()) { }

        /// <summary>
        /// Reads and writes by clock.Index, so two clocks with the same Index share one entry.
        /// </summary>
        public RationalFraction this[IClockIndexedConfig clock]
        {
            get { return this[clock.Index]; }
            set { this[clock.Index] = value; }
        }
    }
}
