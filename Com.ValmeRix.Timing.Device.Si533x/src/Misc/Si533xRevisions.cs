using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// Stored as serialized data, so keep existing members and their order.
    /// </summary>
    [Serializable]
    public enum Si533xDeviceRevision
    {
        A,
        B,
    }

    [Serializable]
    public enum Si533xDieRevision
    {
        A0,
    }

    [Serializable]
    public enum Si533xRegmapRevision
    {
        A,
    }
}
