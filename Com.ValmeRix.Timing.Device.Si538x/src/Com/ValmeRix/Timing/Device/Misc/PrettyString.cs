using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A table of text cells laid out in the report's line format (the settings comparer's option,
    /// input and settings tables): Text pads each column to its widest cell and underlines the
    /// header row, HTML writes a table (a cell's background as its colour), CSV and Tab join the
    /// cells. Update_Collapsed_Columns drops the columns that are empty in every row.
    /// </summary>
    internal class PrettyString
    {
        public class Cell
        {
            public string Value;
            public Color? Background;

            public Cell(string value)
            {
                Value = value ?? string.Empty;
            }
        }

        public class Row : List<Cell>
        {
            public void Add(params string[] values)
            {
                foreach (var value in values) Add_Cell(value);
            }

            public Cell Add_Cell(string value)
            {
                var cell = new Cell(value);
                base.Add(cell);
                return cell;
            }
        }

        private Row header;
        private readonly List<Row> rows = new List<Row>();
        private readonly HashSet<int> collapsed = new HashSet<int>();

        public LineOutputFormat Format { get; private set; }

        /// <summary>Whether the header row is marked as a header (underlined, or th cells); else it is a plain first row.</summary>
        public bool Header_Row = true;

        public PrettyString(LineOutputFormat Format = LineOutputFormat.Text)
        {
            this.Format = Format;
        }

        private static Row To_Row(IEnumerable<object> values)
        {
            var row = new Row();
            foreach (var value in values) row.Add_Cell(value == null ? string.Empty : value.ToString());
            return row;
        }

        public void Add_Header(params object[] values) { header = To_Row(values); }

        public void Add_Header(IEnumerable<string> values) { header = To_Row(values); }

        public void Add_Row(params object[] values) { rows.Add(To_Row(values)); }

        public void Add_Rows(params Row[] new_rows) { rows.AddRange(new_rows); }

        private IEnumerable<Row> All_Rows => (header == null ? Enumerable.Empty<Row>() : new[] { header }).Concat(rows);

        /// <summary>Hides the columns whose cells, the header's included, are all empty.</summary>
        public void Update_Collapsed_Columns()
        {
            collapsed.Clear();
            int columns = All_Rows.Select(r => r.Count).DefaultIfEmpty(0).Max();
            for (int i = 0; i < columns; i++)
            {
                if (All_Rows.All(r => i >= r.Count || string.IsNullOrEmpty(r[i].Value))) collapsed.Add(i);
            }
        }

        private List<Cell> Shown(Row row, int columns)
        {
            var cells = new List<Cell>();
            for (int i = 0; i < columns; i++)
            {
                if (!collapsed.Contains(i)) cells.Add(i < row.Count ? row[i] : new Cell(string.Empty));
            }
            return cells;
        }

        /// <summary>The table laid out in its format.</summary>
        public StringBuilder String_Builder
        {
            get
            {
                var sb = new StringBuilder();
                int columns = All_Rows.Select(r => r.Count).DefaultIfEmpty(0).Max();
                switch (Format)
                {
                    case LineOutputFormat.HTML:
                        sb.AppendLine("<table border=\"1\" cellspacing=\"0\" cellpadding=\"2\">");
                        foreach (var row in All_Rows)
                        {
                            string tag = row == header && Header_Row ? "th" : "td";
                            sb.Append("<tr>");
                            foreach (var cell in Shown(row, columns))
                            {
                                string style = cell.Background.HasValue ? " style=\"background-color:" + ColorTranslator.ToHtml(cell.Background.Value) + "\"" : "";
                                // Cells may carry their own markup (links), so they are written as they are.
                                sb.Append("<" + tag + style + ">" + cell.Value + "</" + tag + ">");
                            }
                            sb.AppendLine("</tr>");
                        }
                        sb.AppendLine("</table>");
                        break;
                    case LineOutputFormat.CSV:
                        foreach (var row in All_Rows)
                            sb.AppendLine(string.Join(",", Shown(row, columns).Select(c => c.Value.IndexOfAny(new[] { ',', '"', '\n' }) >= 0 ? "\"" + c.Value.Replace("\"", "\"\"") + "\"" : c.Value)));
                        break;
                    case LineOutputFormat.Tab:
                        foreach (var row in All_Rows)
                            sb.AppendLine(string.Join("\t", Shown(row, columns).Select(c => c.Value)));
                        break;
                    default:
                        var shown = All_Rows.Select(r => Shown(r, columns)).ToList();
                        int count = shown.Select(r => r.Count).DefaultIfEmpty(0).Max();
                        var widths = Enumerable.Range(0, count).Select(i => shown.Max(r => i < r.Count ? r[i].Value.Length : 0)).ToList();
                        for (int r = 0; r < shown.Count; r++)
                        {
                            sb.AppendLine(string.Join("  ", shown[r].Select((c, i) => c.Value.PadRight(widths[i]))).TrimEnd());
                            if (r == 0 && header != null && Header_Row)
                                sb.AppendLine(string.Join("  ", widths.Select(w => new string('-', w))));
                        }
                        break;
                }
                return sb;
            }
        }

        public override string ToString()
        {
            return String_Builder.ToString();
        }
    }
}
