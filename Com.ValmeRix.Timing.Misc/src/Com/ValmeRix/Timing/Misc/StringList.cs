using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A list of lines; ToString joins them with new lines.
    /// </summary>
    [Serializable]
    public class StringList : List<string>
    {
        public StringList() { }
        public StringList(params string[] items) : base(items ?? new string[0]) { }
        public StringList(IEnumerable<string> items) : base(items) { }

        public int Length { get { return Count; } }
        public string ToCommaList(string separator = ", ") { return string.Join(separator, this); }
        public string To_Delimited(string separator) { return string.Join(separator, this); }
        public void Add_Items(IEnumerable<string> items) { AddRange(items); }
        /// <summary>Adds each item's text (A.MultiLineText's name for the same job).</summary>
        public void AA(System.Collections.IEnumerable items)
        {
            if (items is string text) { Add(text); return; }
            foreach (object item in items) Add(item == null ? "" : item.ToString());
        }

        public void Add(params string[] items) { AddRange(items); }

        public void AddFormat(string format, params object[] args)
        {
            Add(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public string Join(string separator)
        {
            return string.Join(separator, this);
        }

        public override string ToString()
        {
            return Join(Environment.NewLine);
        }

        // The Si538x names: a formatted line, and the lines joined by a separator.
        public void Add_Format(string format, params object[] args) { AddFormat(format, args); }
        public string To_String(string separator) { return Join(separator); }
        public string Delimited(string separator) { return Join(separator); }
    }
}
