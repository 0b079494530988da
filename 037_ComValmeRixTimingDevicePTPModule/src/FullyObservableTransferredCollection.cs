using System;
using System.Collections.ObjectModel;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// The item list behind a property-grid collection: an observable collection that the XML
    /// serializer reads and writes item by item.
    /// </summary>
    [Serializable]
    public class FullyObservableTransferredCollection<T> : ObservableCollection<T>
    {
        public FullyObservableTransferredCollection()
        {
        }
    }
}
