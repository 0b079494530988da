using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>The cells of one row of a ColumnaryText.</summary>
    public class OutputColumns : List<string>
    {
        public OutputColumns() { }
        public OutputColumns(IEnumerable<string> cells) : base(cells) { }

        public void Add(params string[] cells) { AddRange(cells); }
    }

    /// <summary>
    /// Rows of text cells written out in a line format: comma separated for CSV, tab separated for
    /// the tab formats, and, for the columnar and text formats, each column padded to its widest
    /// cell (Pad_Export_Rows) and separated by spaces. Pad_Export_Rows writes the rows to
    /// String_Builder.
    /// </summary>
    public class ColumnaryText
    {
        public enum TextMode
        {
            Default,
        }

        private readonly List<OutputColumns> rows = new List<OutputColumns>();
        private readonly List<OutputColumns> header = new List<OutputColumns>();

        public TextMode Mode { get; private set; }
        public LineOutputFormat Format { get; private set; }
        public StringBuilder String_Builder { get; private set; }

        /// <summary>Whether the header rows are written with the rows.</summary>
        public bool Is_For_Header { get; set; }

        public ColumnaryText(TextMode mode, LineOutputFormat format)
        {
            Mode = mode;
            Format = format;
            String_Builder = new StringBuilder();
        }

        public void Add_Header_Row(OutputColumns cols) { header.Add(new OutputColumns(cols)); }
        public void Add_Row(OutputColumns cols) { rows.Add(new OutputColumns(cols)); }

        public void Pad_Export_Rows()
        {
            if (Is_For_Header) { rows.InsertRange(0, header); }
            header.Clear();
            bool padded = Format == LineOutputFormat.Columnar || Format == LineOutputFormat.Text;
            string separator = Format == LineOutputFormat.CSV ? "," : padded ? "  " : "\t";
            int num_cols = rows.Count == 0 ? 0 : rows.Max(r => r.Count);
            var widths = new int[num_cols];
            if (padded)
            {
                foreach (var row in rows)
                    for (int i = 0; i < row.Count; i++)
                        widths[i] = Math.Max(widths[i], (row[i] ?? "").Length);
            }
            foreach (var row in rows)
            {
                var cells = row.Select((c, i) => padded && i < row.Count - 1 ? (c ?? "").PadRight(widths[i]) : Format == LineOutputFormat.CSV ? Csv(c) : (c ?? ""));
                String_Builder.AppendLine(string.Join(separator, cells));
            }
            rows.Clear();
        }

        private static string Csv(string cell)
        {
            cell = cell ?? "";
            return cell.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? cell : "\"" + cell.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>A text builder whose lines may be strings or other builders.</summary>
    public class SiStringBuilder
    {
        private readonly StringBuilder sb = new StringBuilder();

        public void Append_Line(string line) { sb.AppendLine(line); }
        public void Append_Line(StringBuilder text) { sb.Append(text.ToString()); }

        public override string ToString() { return sb.ToString(); }
    }

    public static class CheckBoxTextExtensions
    {
        /// <summary>A check box's state as a file header shows it.</summary>
        public static string To_CB_Text(this bool value) { return value ? "Checked" : "Unchecked"; }
    }
}
