using System;

namespace Com.ValmeRix.Timing.Device.Si538x.PTP
{
    /// <summary>
    /// Currently just used to select boundary clock mode or not.
    /// </summary>
    [Serializable]
    public enum PTPClockType
    {
        /// <summary>
        /// Grandmaster is pinned to 0, and Boundary and Slave follow as 1 and 2.
        /// </summary>
        Grandmaster = 0,
        Boundary,
        Slave
    };
}
