using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    // The list types that the Si538x configuration classes derive from, under the names they use.

    /// <summary>An observable collection, as Si538xInputObservableCollection extends it.</summary>
    [Serializable]
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        public ExtendedObservableCollection() { }
    }

    /// <summary>An observable list of configuration entries.</summary>
    [Serializable]
    public class ObservableList<T> : ObservableCollection<T>
    {
        public ObservableList() { }
    }

    /// <summary>A list of configuration entries, indexed by PLL.</summary>
    [Serializable]
    public class SiCollection<T> : List<T>
    {
        public SiCollection() { }

        // The entries under the name the monitor lists and the design importer use.
        public List<T> Items { get { return this; } }
    }

    /// <summary>A list of configuration entries, one per clock.</summary>
    [Serializable]
    public class GenePool<T> : List<T>
    {
        public GenePool() { }
    }
}
