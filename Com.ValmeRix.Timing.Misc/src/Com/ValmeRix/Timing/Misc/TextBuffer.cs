using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Text built line by line; Append takes a format and its arguments.
    /// </summary>
    public class TextBuffer
    {
        readonly StringBuilder text = new StringBuilder();

        public TextBuffer Append(string value)
        {
            text.Append(value);
            return this;
        }

        public TextBuffer Append(string format, params object[] args)
        {
            text.Append(args == null || args.Length == 0 ? format : string.Format(format, args));
            return this;
        }

        public TextBuffer AppendLine()
        {
            text.AppendLine();
            return this;
        }

        public TextBuffer AppendLine(string line)
        {
            text.AppendLine(line);
            return this;
        }

        public int Length { get { return text.Length; } }

        public override string ToString()
        {
            return text.ToString();
        }
    }

    /// <summary>
    /// One row of a text table: its cells as text.
    /// </summary>
    public class TextRow : List<string>
    {
        public TextRow() { }

        public TextRow(IList items)
        {
            foreach (object item in items)
                Add(item == null ? "" : item.ToString());
        }

        public void AddFormat(string format, params object[] args)
        {
            Add(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A dictionary whose indexer gives the default value for a missing key instead of throwing.
    /// </summary>
    [Serializable]
    public class SafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                return TryGetValue(key, out value) ? value : default(TValue);
            }
            set { base[key] = value; }
        }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>String helpers of the list logger, done by TextFunctions.</summary>
    public static class StringUtil
    {
        public static string Format(string format, params object[] args) { return A.TextFunctions.Format(format, args); }
        public static string Join(string separator, IEnumerable cells) { return A.TextFunctions.JoinValues(separator, cells); }
        public static string Repeat(string text, int count) { return A.TextFunctions.Repeat(text, count); }
        public static bool IsBlank(string text) { return string.IsNullOrWhiteSpace(text); }
        /// <summary>"2 warnings", "1 warning"; without the count, only the word.</summary>
        public static string Str_Plural(int count, string word, bool show_count) { return A.TextFunctions.Pluralize(count, word, show_count); }
    }

    /// <summary>CSV lines, done by CsvWriter.</summary>
    public static class CsvUtil
    {
        public static string Join(char separator, IList items) { return A.CsvWriter.PackLine(separator, items); }
    }

    /// <summary>Console messages go to the log.</summary>
    public static class ConsoleLog
    {
        public static void Warning(string format, params object[] args) { Log.Warning(format, args); }
    }

    public static class ColorExtensions
    {
        public static string ToHtml(this System.Drawing.Color color) { return System.Drawing.ColorTranslator.ToHtml(color); }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A change of a property of an item held in a collection: the item and the property.</summary>
    public class PropertyChangedEventArgs2 : System.ComponentModel.PropertyChangedEventArgs
    {
        public readonly object Item;
        public PropertyChangedEventArgs2(object item, string propertyName) : base(propertyName) { Item = item; }
    }

    /// <summary>What a started process reports: Text a note of the caller, Output and Error its lines.</summary>
    public enum ProcessNotifyEvent
    {
        Text,
        Output,
        Error,
    }

    public delegate void ProcessNotifyHandler(ProcessNotifyEvent kind, string text);

    /// <summary>Starts a process and waits for it (Free.Misc.ProcessRunner).</summary>
    public static class ProcessLauncher
    {
        public static Free.Misc.ProcessResult StartProcess(System.Diagnostics.ProcessStartInfo startInfo, ProcessNotifyHandler notify)
        {
            return Free.Misc.ProcessRunner.Run(startInfo, notify == null ? (Free.Misc.ProcessOutputCallback)null :
                (stream, data) => notify(stream == Free.Misc.ProcessOutputStream.WZ ? ProcessNotifyEvent.Output : ProcessNotifyEvent.Error, data));
        }
    }
}
