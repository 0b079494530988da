using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A list that reports changes of its items as well as of itself (A.JV).</summary>
    public class ObservableItemList<T> : A.JV<T>
    {
        public ObservableItemList() { }
        public ObservableItemList(int count) : base(count) { }

        /// <summary>JV.H (an item's property changed) under the name the device lists override.</summary>
        protected override void H(object item, string propertyName) { OnItemPropertyChanged(item, propertyName); }
        protected virtual void OnItemPropertyChanged(object item, string property_name) { base.H(item, property_name); }
    }

    /// <summary>A table of values looked up by key.</summary>
    public class KeyedTable<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Lines of an export file (StringList): AddLine adds a line, WRITE a piece of text that holds its own lines.</summary>
    public class MultiLineString : StringList
    {
        public void AddLine() { Add(""); }
        public void AddLine(string line) { Add(line); }
        public void WRITE(string text) { Add(text); }
        // The Si5332 family's formatted form.
        public void AddLine(string format, params object[] args) { Add(string.Format(format, args)); }
        // The Si538x DCO report's form: a formatted line; with no arguments the text as it is.
        public void Add(string format, params object[] args) { base.Add(args == null || args.Length == 0 ? format : string.Format(format, args)); }
    }

    /// <summary>Lines of generated C# code (StringList): Add_Format adds a formatted line.</summary>
    public class CS_StringList : StringList
    {
        public void Add_Format(string format, params object[] args) { AddFormat(format, args); }
    }
}
