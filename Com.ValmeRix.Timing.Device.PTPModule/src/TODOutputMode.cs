using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public enum TODOutputMode
    {
        /// <summary>
        /// When time-of-day output is sent.
        /// </summary>
        Sync,
        Holdover,
        Always
    }
}
