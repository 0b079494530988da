using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A list that reports changes of its items as well as of itself (A.JV).</summary>
    public class ObservableItemList<T> : A.JV<T>
    {
        public ObservableItemList() { }
        public ObservableItemList(int count) : base(count) { }
    }

    /// <summary>A table of values looked up by key.</summary>
    public class KeyedTable<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
