using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MiscSupport
{
    /// <summary>
    /// A dictionary that tells its listeners when an entry is set through the indexer; it saves
    /// with the design as XML (A.SerializableDictionary).
    /// </summary>
    [Serializable]
    public class NotifyDictionary<TKey, TValue> : A.SerializableDictionary<TKey, TValue>, INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public NotifyDictionary() { }

        public new TValue this[TKey key]
        {
            get { return base[key]; }
            set
            {
                base[key] = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            }
        }
    }
}
