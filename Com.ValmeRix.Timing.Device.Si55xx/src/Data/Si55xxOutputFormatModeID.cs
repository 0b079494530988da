using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    /// <summary>
    /// Identifier for output formatting mode
    /// </summary>
    [Serializable()]
    public enum Si55xxOutputFormatModeID
    {
        /// <summary>
        /// LVPECL AC-coupled
        /// </summary>
        LVPECL_AC_Coupled, 

        /// <summary>
        /// LVDS
        /// </summary>
        LVDS, 

        /// <summary>
        /// Subset of LVDS
        /// </summary>
        S_LVDS, 
        
        /// <summary>
        /// Dual single-ended LVCMOS
        /// </summary>
        LVCMOS, 

        /// <summary>
        /// Source-reverse-terminated LVCMOS
        /// </summary>
        SRL_LVCMOS
    }
}
