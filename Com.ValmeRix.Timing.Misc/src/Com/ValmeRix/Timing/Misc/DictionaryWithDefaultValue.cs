namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A dictionary that saves in XML and reads a missing key as the value type's default (null
    /// for a class) instead of throwing.
    /// </summary>
    public class DictionaryWithDefaultValue<TKey, TValue> : A.SerializableDictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get { TValue value; return TryGetValue(key, out value) ? value : default(TValue); }
            set { base[key] = value; }
        }
    }
}
