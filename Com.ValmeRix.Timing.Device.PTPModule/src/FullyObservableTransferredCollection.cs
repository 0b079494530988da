using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    /// <summary>
    /// The item list behind a property-grid collection: an observable collection that the XML
    /// serializer reads and writes item by item.
    /// </summary>
    [Serializable]
    public class FullyObservableTransferredCollection<T> : ObservableCollection<T>
    {
        public FullyObservableTransferredCollection()
        {
        }

        /// <summary>The items, for the lists that query them (MxxPLLConfigList.Get_PLL).</summary>
        public new IList<T> Items { get { return base.Items; } }

        /// <summary>The first item that matches, or the default when none does (MxxPortConfigList.Get_Port).</summary>
        public T Find(Predicate<T> match)
        {
            foreach (T item in this)
            {
                if (match(item)) return item;
            }
            return default(T);
        }
    }
}
