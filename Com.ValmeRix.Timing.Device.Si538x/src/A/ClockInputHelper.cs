/*
 * Works out, for one input clock, which PLLs of the design use it, by looking up this clock's name
 * in each PLL's input table. PLL_Config does the single lookup. PLLs_Assigned_To scans every
 * available PLL index through it, and the name list and the parameterless assignment check build
 * on that scan.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;
using System.Linq;

namespace A
{
    internal class ClockInputHelper : ISi538xClockInputHelper
    {
        public ISi538xInputPortClock Clock;

        internal ClockInputHelper(ISi538xInputPortClock clock)
        {
            this.Clock = clock;
        }

        public Si538xDesign Design => this.Clock.Design2;

        public Si538xClockInputPLLConfig PLL_Config(int pll_index)
        {
            // An index past the end of the configured PLL list gives null rather than an
            // exception.
            if (pll_index >= Design.Config.PLLs.Count)
            {
                return null;
            }

            Si538xPLLConfig pllConfig = Design.Config.PLLs[pll_index];
            if (pllConfig == null)
            {
                return null;
            }

            // The entry is keyed by this clock's Name.
            return pllConfig.Inputs[this.Clock.Name];
        }

        public MultiLineText PLLs_Assigned_To_Names()
        {
            MultiLineText names = new MultiLineText();
            foreach (Si538xPLLConfig pll in this.PLLs_Assigned_To())
            {
                ((PelsaRel<string>)names).Add(new[] { pll.Name });
            }

            return names;
        }

        public System.Collections.Generic.List<Si538xPLLConfig> PLLs_Assigned_To()
        {
            System.Collections.Generic.List<Si538xPLLConfig> plls =
                new System.Collections.Generic.List<Si538xPLLConfig>();
            // The loop bound is Num_PLLs_Avail, which can be larger than Config.PLLs.Count;
            // PLL_Config returns null for those extra indices, so they are skipped.
            for (int i = 0;
                 i < this.Design.Meta.Num_PLLs_Avail;
                 i++)
            {
                if (this.PLL_Config(i) != null &&
                    this.PLL_Config(i).Assigned)
                {
                    // Adds the PLL's own config, not this clock's input entry within it.
                    plls.Add(Design.Config.PLLs[i]);
                }
            }

            return plls;
        }

        public bool Is_Assigned_To_PLL(int pll_i)
        {
            Si538xClockInputPLLConfig inputConfig = this.PLL_Config(pll_i);
            if (inputConfig != null)
            {
                return inputConfig.Assigned;
            }

            return false;
        }

        public bool Is_Assigned_To_PLL()
        {
            // True when at least one PLL has this clock marked as Assigned.
            return this.PLLs_Assigned_To_Names().Length > 0;
        }
    }
}
