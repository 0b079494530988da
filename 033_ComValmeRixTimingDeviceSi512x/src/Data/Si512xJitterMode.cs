using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    /// <summary>
    /// Three jitter modes are defined, Low, Mid and High.
    /// </summary>
    [Serializable]
    public enum Si512xJitterMode
    {
        Low,
        Mid,
        High,
        // The jitter editor's names (013): as the planner reads the modes, Low keeps only the fast (high)
        // phase-detector plans, Mid adds the medium ones and High allows the slow ones too.
        Fast = Low,
        Medium = Mid,
        Slow = High
    }
}
