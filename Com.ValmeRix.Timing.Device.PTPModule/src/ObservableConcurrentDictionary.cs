using System.Collections.Concurrent;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// The validator's error table: a concurrent dictionary that the property-grid pages subscribe to for changes.
    /// </summary>
    public class ObservableConcurrentDictionary<TKey, TValue> : ConcurrentDictionary<TKey, TValue>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
