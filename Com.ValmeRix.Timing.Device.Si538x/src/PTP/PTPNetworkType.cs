using System;

namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
    /// <summary>
    /// Network type enumeration.
    /// </summary>
    [Serializable]
    public enum PTPNetworkType
    {
        /// <summary>
        /// Generic is 0, the default for an unset field.
        /// </summary>
        Generic = 0,
        Engineered,
        // The transports the PTP stack GUI offers (its network type combo box): values of their own.
        UDP,
        L2
    };
}
