/*
 * Answers PLL-assignment questions for a single input clock by looking up that clock's pairing, by
 * name, in the Inputs dictionary of each PLL in the clock's design.
 */
using System.Collections.Generic;
using System.Linq;
using CoreSupport;
using CoreSupport.Data;
using DeviceSupportCommon.Data;
using MiscSupport;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public class Si55xxInputHelper : ISi55xxInputHelper
    {
        internal Si55xxInputHelper(Si55xxInputConfig clock)
        {
            Clock = clock;
        }

        public readonly Si55xxInputConfig Clock = null;
        public Si55xxDesign Design => Clock.Design;

        public Si55xxInputClockPLLConfig PLL_Config(Si55xxPLLID pll_id)
        {
            // Yields null when the design has no PLL with this id; the clock name is then used
            // directly as the Inputs key.
            return A.ClassExtensions.GetValueOrDefault(Design.Config.PLLs, pll_id)?.Inputs[Clock.Name];
        }

        public A.MultiLineText PLLs_Assigned_To_Names()
        {
            A.MultiLineText names = new A.MultiLineText();

            foreach (Si55xxPLLConfig pll in (PLLs_Assigned_To()))
            {
                names.Add(pll.Name);
            }

            return names;
        }

        public List<Si55xxPLLConfig> PLLs_Assigned_To()
        {
            // Tests every PLL of the design, keeping the order in which the PLLs' Values
            // enumerate.
            return Design.Config.PLLs.Values.Where(pll => Is_Assigned_To_PLL(pll.ID)).ToList();
        }

        public bool Is_Assigned_To_PLL(Si55xxPLLID pll_id)
        {
            Si55xxInputClockPLLConfig clk = PLL_Config(pll_id);
            // A missing PLL counts as not assigned rather than raising an error.
            if (clk == null)
                return false;
            return clk.Assigned;
        }

        public bool Is_Assigned_To_PLL()
        {
            // Goes through the name list, so every PLL is checked rather than stopping at the
            // first assigned one.
            return PLLs_Assigned_To_Names().Length > 0;
        }
    }
}
