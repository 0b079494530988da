using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    /// <summary>
    /// Output mode identifier
    /// </summary>
    [Serializable()]
    public enum Si55xxOutputGroupModeID
    {
        /// <summary>
        /// Off
        /// </summary>
        Off,

        /// <summary>
        /// Operating as +1.8V output
        /// </summary>
        V1P80,

        /// <summary>
        /// Operating as +2.5V output
        /// </summary>
        V2P50,

        /// <summary>
        /// Operating as +3.3V output
        /// </summary>
        V3P30,

        // The output-supply view's names, by output format (values of their own).
        LVPECL,
        CML,
        LVDS,
        HCSL
    }
}
