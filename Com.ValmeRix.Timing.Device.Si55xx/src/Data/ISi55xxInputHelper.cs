/*
 * Queries an input's PLL assignments: one PLL's config, the assigned PLLs as configs or as text,
 * and assignment tests.
 */
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public interface ISi55xxInputHelper
    {
        Si55xxInputClockPLLConfig PLL_Config(Si55xxPLLID pll_id);
        A.MultiLineText PLLs_Assigned_To_Names();
        List<Si55xxPLLConfig> PLLs_Assigned_To();

        bool Is_Assigned_To_PLL(Si55xxPLLID pll_id);
        bool Is_Assigned_To_PLL();
    }
}
