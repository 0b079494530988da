using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// A text report: appended lines (Append, AppendLine with format arguments) followed by a
    /// table of rows under an optional header, one tab-separated line per row.
    /// </summary>
    public class Report
    {
        private readonly StringBuilder text = new StringBuilder();
        private readonly List<Row> header = new List<Row>();
        private readonly List<Row> rows = new List<Row>();

        public IList<Row> Rows { get { return rows; } }

        public Report Append(string value) { text.Append(value); return this; }
        public Report Append(string format, params object[] args) { text.AppendFormat(format, args); return this; }
        public Report AppendLine() { text.AppendLine(); return this; }
        public Report AppendLine(string value) { text.AppendLine(value); return this; }
        public Report AppendLine(string format, params object[] args) { text.AppendFormat(format, args).AppendLine(); return this; }

        /// <summary>Writes the formatted warning to the log (the boards' reports of a part they don't support).</summary>
        public static void WARNING(string format, params object[] args) { Com.ValmeRix.Timing.Misc.Log.Warning(format, args); }

        public void Add_Header(Row row) { header.Add(row); }
        public void Add(Row row) { rows.Add(row); }

        public override string ToString()
        {
            var sb = new StringBuilder(text.ToString());
            foreach (var row in header.Concat(rows))
            {
                sb.AppendLine(string.Join("\t", row));
            }
            return sb.ToString();
        }
    }

    /// <summary>One row of a Report: its cells as text.</summary>
    public class Row : List<string>
    {
        public Row() { }
        public Row(IEnumerable<string> cells) : base(cells) { }

        public void Add(string format, params object[] args) { base.Add(args == null || args.Length == 0 ? format : string.Format(format, args)); }
        public void Add(IEnumerable<string> cells) { AddRange(cells); }
    }
}
