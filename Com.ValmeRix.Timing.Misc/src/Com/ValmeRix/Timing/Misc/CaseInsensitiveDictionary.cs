using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A dictionary whose string keys disregard case, so that a name typed in another case finds the same entry.
    /// </summary>
    public class CaseInsensitiveDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public CaseInsensitiveDictionary() : base(Key_Comparer()) { }

        static IEqualityComparer<TKey> Key_Comparer()
        {
            return typeof(TKey) == typeof(string) ? (IEqualityComparer<TKey>)(object)StringComparer.OrdinalIgnoreCase : EqualityComparer<TKey>.Default;
        }
    }
}
