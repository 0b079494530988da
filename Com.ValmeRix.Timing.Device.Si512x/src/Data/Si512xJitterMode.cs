/*
 * Three serializable jitter levels, ordered Low, Mid, High.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    [Serializable]
    public enum Si512xJitterMode
    {
        Low,
        Mid,
        High
    }
}
