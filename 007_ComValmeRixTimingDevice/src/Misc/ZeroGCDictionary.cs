using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A dictionary that answers a missing key with the value type's default instead of throwing,
    /// for caches that are read far more often than written (register images, setting caches).
    /// </summary>
    [Serializable]
    public class ZeroGCDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public ZeroGCDictionary() { }

        protected ZeroGCDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public TValue Get_Or_Default(TKey key)
        {
            TValue value;
            return TryGetValue(key, out value) ? value : default(TValue);
        }
    }

    /// <summary>
    /// How Clone copies keys and values: by reference, or as copies of their own (for keys and
    /// values that are ICloneable).
    /// </summary>
    public enum IKeyClone
    {
        KeyReferenceCopy,
        KeyDeepCopy
    }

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
    /// One register write of a legacy NVM file.
    /// </summary>
    public class WriteRegisterAddressAndValue
    {
        public uint Address;
        public byte Value;
    }
}
