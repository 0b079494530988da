/*
 * Holds the Nx_NUM and Nx_DEN values and six boolean flags as public fields with no logic; the
 * empty constructor leaves them all zero or false, so the caller must assign each setting.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    public class MultiNDividerSettings
    {
        public ulong Nx_NUM;
        public ulong Nx_DEN;

        public bool ID_OID_PIBYP;
        public bool ID_OID_DIV15;
        public bool OIDx_KILL_CLK_EN;
        public bool ID_OID_EN_VDD;
        public bool ID_OID_CLKOUT_EN;
        public bool OID_CLK_DIS;

        public MultiNDividerSettings()
        {
            
        }


    }

}
