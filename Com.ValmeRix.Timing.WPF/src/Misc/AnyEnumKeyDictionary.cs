namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A dictionary keyed by any enum type, compared by the enum's numeric value (so keys of a generic
    /// parameter type need no boxing comparer).
    /// </summary>
    public class AnyEnumKeyDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public AnyEnumKeyDictionary() : base(new EnumKeyComparer())
        {
        }

        private class EnumKeyComparer : IEqualityComparer<TKey>
        {
            public bool Equals(TKey x, TKey y)
            {
                return Convert.ToInt64(x) == Convert.ToInt64(y);
            }

            public int GetHashCode(TKey obj)
            {
                return Convert.ToInt64(obj).GetHashCode();
            }
        }
    }
}
