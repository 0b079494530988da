using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    // The design's members the frequency planners call under these names.
    public partial class Si538xDesign
    {
        /// <summary>The outputs that are the device clock (DCLK) of a JESD204 pair.</summary>
        public IEnumerable<Si538xClockOutputConfig> DCLKs()
        {
            return Config.Outputs.Items.Where(o => o.JESD204 != null && o.JESD204.Is_DCLK);
        }

        /// <summary>The pair's DCLK and SYSREF outputs, with the pair's own clock when include_self is set.</summary>
        public List<Si538xClockOutputConfig> Related_Clocks(Si538xClockPairConfig pair, bool include_self)
        {
            var clocks = new List<Si538xClockOutputConfig>();
            if (pair == null) return clocks;
            if (include_self && pair.Clock != null) clocks.Add(pair.Clock);
            if (pair.DCLK != null && !clocks.Contains(pair.DCLK)) clocks.Add(pair.DCLK);
            clocks.AddRange(pair.SYSREFs.Where(s => s != null && !clocks.Contains(s)));
            return clocks;
        }

        // The static delays computed by the plan are the ones programmed; the design keeps no
        // separate maximum-delay approximation to switch from.
        public void ProgramEstimatedEnhancedPhaseDelayWithIODelay() { }
    }

    public partial class Si538xDesignMeta
    {
        public string To_String(int n_index) { return N_Divider_Name(n_index); }
    }
}
