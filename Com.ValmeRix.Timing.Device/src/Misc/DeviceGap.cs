/*
 * Pairs two clocks and records a count of VDD combinations for them in Num_Corners and a related
 * set of clocks in Clocks; Clocks starts empty and is set by callers, and ToString summarizes
 * both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc {
    public class DeviceGap<TClock> where TClock : Data.IClock {
        public readonly TClock Clock1;
        public readonly TClock Clock2;
        public int Num_Corners;
        public IEnumerable<TClock> Clocks;
        public DeviceGap(TClock clock1, TClock clock2) {
            this.Clock1 = clock1;
            this.Clock2 = clock2;
            this.Clocks = Enumerable.Empty<TClock>();
        }
        /// <summary>
        /// Counted by enumerating Clocks on each read, so a lazy query assigned to Clocks runs
        /// again every time.
        /// </summary>
        public int Num_Clocks { get { return this.Clocks.Count(); } }
        public override string ToString() {
            var sclk = this.Clocks.Select(clk => clk.Name).Live_Join(", ");
            return string.Format("{0}x{1}: {2} VDD combos, {3} clocks {{{4}}}",
                this.Clock1.Name, this.Clock2.Name, this.Num_Corners, this.Num_Clocks, sclk);
        }
    }
}
