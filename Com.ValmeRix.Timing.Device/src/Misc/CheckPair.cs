using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A titled list of lines for a design report section.
    /// </summary>
    public class CheckPair
    {
        public string Title;
        public List<string> Items = new List<string>();

        public CheckPair() { }

        public CheckPair(string title, IEnumerable<string> items)
        {
            Title = title;
            Items.AddRange(items);
        }
    }

    /// <summary>
    /// Which boards the phase noise simulator's reports are offered for.
    /// </summary>
    public enum ST_Board_Restrictions
    {
        None,
        Boards_With_Prg_Header_Only
    }
}

namespace Com.ValmeRix.Timing.Device
{
    /// <summary>
    /// A device-layer error whose message is formatted from a format string and its arguments.
    /// </summary>
    public class SiException : Exception
    {
        public SiException(string format, params object[] args)
            : base(args == null || args.Length == 0 ? format : string.Format(format, args))
        {
        }

        public SiException(Exception inner, string format, params object[] args)
            : base(args == null || args.Length == 0 ? format : string.Format(format, args), inner)
        {
        }
    }
}

namespace A
{
    /// <summary>
    /// The dictionary under a design's clock enable map (ClockEnableDictionary), which writes its
    /// own XML.
    /// </summary>
    public class NotifyingDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>Raised when an entry is set (the enables' popup editor shows the change).</summary>
        [field: NonSerialized]
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        public new TValue this[TKey key]
        {
            get { return base[key]; }
            set
            {
                base[key] = value;
                CollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
