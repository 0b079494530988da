using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MiscSupport
{
    /// <summary>
    /// A dictionary that tells its listeners when an entry is set through the indexer.
    /// </summary>
    [Serializable]
    public class NotifyDictionary<TKey, TValue> : Dictionary<TKey, TValue>, INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public NotifyDictionary() { }

        protected NotifyDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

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
