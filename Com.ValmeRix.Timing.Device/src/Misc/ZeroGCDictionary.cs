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
    /// One register write of a legacy NVM file.
    /// </summary>
    public class WriteRegisterAddressAndValue
    {
        public uint Address;
        public byte Value;
        /// <summary>The NVM field number of a legacy store line, which is its address.</summary>
        public uint Field { get { return Address; } }

        public static implicit operator WriteRegisterAddressAndValue(Com.ValmeRix.Timing.Device.IO.RegisterAddrValuePair register)
        {
            return register == null ? null : new WriteRegisterAddressAndValue { Address = register.Address, Value = register.Value };
        }
    }
}

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A dictionary keyed by an ID enum (the part family table).
    /// </summary>
    public class ZDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    /// <summary>
    /// A list stored in design files.
    /// </summary>
    [Serializable]
    public class CollectionOf<T> : System.Collections.ObjectModel.Collection<T>
    {
        public new IList<T> Items { get { return base.Items; } }

        public void ForEach(Action<T> action)
        {
            foreach (T item in this) action(item);
        }
    }

    /// <summary>
    /// A list stored in design files that copies itself item by item.
    /// </summary>
    [Serializable]
    public class SerializableCollection<T> : List<T>
    {
        public SerializableCollection() { }
        public SerializableCollection(IEnumerable<T> items) : base(items) { }
    }

    /// <summary>
    /// A list of text lines (file names, problems found) of the power batch comparison.
    /// </summary>
    public class XStringList : Com.ValmeRix.Timing.Misc.StringList
    {
    }

    /// <summary>
    /// A closed range of doubles, from Min to Max.
    /// </summary>
    public class MinMaxDoubleRange
    {
        public readonly double Min;
        public readonly double Max;

        public MinMaxDoubleRange(double min, double max) { Min = min; Max = max; }

        public bool Contains(double value) { return value >= Min && value <= Max; }

        public override string ToString() { return Min + " - " + Max; }
    }
}

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A dictionary read with a default for missing keys (the DUT's offline register image).
    /// </summary>
    [Serializable]
    public class DefaultDictionary<TKey, TValue> : ZeroGCDictionary<TKey, TValue>
    {
        public DefaultDictionary() { }

        protected DefaultDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public TValue Get_Value_Or_Default(TKey key, TValue default_value)
        {
            TValue value;
            return TryGetValue(key, out value) ? value : default_value;
        }
    }
}
