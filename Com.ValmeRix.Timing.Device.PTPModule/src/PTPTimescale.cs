using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum PTPTimescale
    {
        /// <summary>
        /// PTP or arbitrary timescale.
        /// </summary>
        PTP,
        ARB
    }
}
