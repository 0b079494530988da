using System;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    /// <summary>
    /// The name Si512xIOPinList gives the list stored in design files (SerializableCollection).
    /// </summary>
    [Serializable]
    public class ItemList<T> : SerializableCollection<T>
    {
    }
}
