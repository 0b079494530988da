using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A dictionary that saves as XML (SerializableDictionary) and clones itself; derived
    /// dictionaries return their own type from Clone.
    /// </summary>
    [Serializable]
    public class CloneableDictionary<TKey, TValue> : A.SerializableDictionary<TKey, TValue>
    {
        public CloneableDictionary() { }

        public virtual IDictionary<TKey, TValue> Clone(IKeyClone key_clone_mode, IKeyClone value_clone_mode)
        {
            var clone = (CloneableDictionary<TKey, TValue>)Activator.CreateInstance(GetType());
            foreach (var kv in this)
                clone[Copy(kv.Key, key_clone_mode)] = Copy(kv.Value, value_clone_mode);
            return clone;
        }

        static T Copy<T>(T item, IKeyClone mode)
        {
            var c = item as ICloneable;
            return mode == IKeyClone.KeyDeepCopy && c != null ? (T)c.Clone() : item;
        }
    }

    /// <summary>
    /// A dictionary stored in design files (the profiles of a multiprofile design).
    /// </summary>
    [Serializable]
    public class SiDictionary<TKey, TValue> : A.SerializableDictionary<TKey, TValue>
    {
    }

    /// <summary>
    /// Per function of a multiprofile design: whether it is set once for all profiles (Global)
    /// or per profile.
    /// </summary>
    [Serializable]
    public class MultiprofileScopeDictionary<TFunction> : A.SerializableDictionary<TFunction, Data.MultiprofileFunctionScope>, System.Collections.Specialized.INotifyCollectionChanged
    {
        [field: NonSerialized]
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Setting a function's scope tells the profiles, which resync their designs.
        /// </summary>
        public new Data.MultiprofileFunctionScope this[TFunction function]
        {
            get { return base[function]; }
            set
            {
                Data.MultiprofileFunctionScope old;
                bool had = TryGetValue(function, out old);
                base[function] = value;
                var handler = CollectionChanged;
                if (handler == null) return;
                var item = new KeyValuePair<TFunction, Data.MultiprofileFunctionScope>(function, value);
                handler(this, had
                    ? new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, item, new KeyValuePair<TFunction, Data.MultiprofileFunctionScope>(function, old))
                    : new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, item));
            }
        }
    }
}
