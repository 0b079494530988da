/*
 * A list of clock configurations that can be built with unused or zero-frequency entries dropped.
 * It reports which clock has the highest or lowest frequency, how many distinct frequencies occur,
 * and a formatted listing of its clocks.
 */
using System.Linq;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
    public class ClockConfigList<TClockConfig> : List<TClockConfig> where TClockConfig : IClockConfig
    {
        public ClockConfigList() { }
        public ClockConfigList(IEnumerable<TClockConfig> items) : base(items) { }
        /// <summary>
        /// Each clock through item_format, joined with separator.
        /// </summary>
        public string Format(string item_format, string separator)
        {
            return string.Join(separator, this.Select(c => string.Format(item_format, c)));
        }
        /// <summary>
        /// With skip_unused false every item is copied. With true, items in Unused mode and items
        /// with a zero frequency are skipped.
        /// </summary>
        public ClockConfigList(bool skip_unused, IEnumerable<TClockConfig> items)
        {
            foreach (TClockConfig config in items)
            {
                if (skip_unused && config.Mode == ClockConfigMode.Unused) continue;
                if (skip_unused && config.Frequency.ZERO()) continue;
                Add(config);
            }
        }
                
        public TClockConfig Max_Frequency_Clock()
        {
            // An empty list gives default. Among equal maxima the earliest entry wins, because the
            // sort is stable.
            return ((Count == 0) ? default(TClockConfig) : this.OrderByDescending(PZ => PZ.Frequency).First());
        }
        
        public TClockConfig Min_Frequency_Clock()
        {
            return ((Count == 0) ? default(TClockConfig) : this.OrderBy(PZ => PZ.Frequency).First());
        }

        public int Num_Unique_Frequencies()
        {
            return this.Cast<IClock>().Num_Unique_Frequencies();
        }
    }
}
