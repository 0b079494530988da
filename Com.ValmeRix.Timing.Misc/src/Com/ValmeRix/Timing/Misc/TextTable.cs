using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A table of text cells kept whole so that it can be written out in any format afterwards:
    /// a heading row and data rows, laid out by LineOutput (Text: columns padded to their widest
    /// cell, the heading underlined with dashes).
    /// </summary>
    public class TextTable
    {
        public enum TableStyle
        {
            Default,
            Underlined,
            // The FOTF report's style: a value of its own.
            SimpleBordered,
        }

        // The FOTF report's names: TTS its styles, AddHeader, AddRow, EndRow.
        public static class TTS { public const TableStyle SimpleBordered = TableStyle.SimpleBordered; }

        public enum OutputFormat
        {
            Text,
            Plain,
            CSV,
            Tab,
            HTML,
        }

        private List<string> header;
        private readonly List<List<string>> rows = new List<List<string>>();

        public TableStyle Style { get; private set; }
        public LineOutputFormat Line_Format { get; private set; }

        public TextTable() : this(TableStyle.Underlined, LineOutputFormat.Text) { }

        public TextTable(TableStyle style, LineOutputFormat format)
        {
            Style = style;
            Line_Format = format;
        }

        private static List<string> Cells(IEnumerable items)
        {
            return items.Cast<object>().Select(item => item == null ? "" : item.ToString()).ToList();
        }

        public void Heading(params object[] cells) { header = Cells(cells); }
        public void Set_Header(params object[] cells) { header = Cells(cells); }
        public void Set_Headers(params object[] cells) { header = Cells(cells); }
        public void Add_Header(IEnumerable<string> cells) { header = Cells(cells); }

        public void Row(params object[] cells) { rows.Add(Cells(cells)); }
        public void Add_Row(params object[] cells) { rows.Add(Cells(cells)); }
        public void Add(IEnumerable<string> cells) { rows.Add(Cells(cells)); }

        /// <summary>Ends the table: nothing more is added (the table is laid out when written).</summary>
        public void EndTable() { }

        public void AddHeader(params object[] cells) { Set_Header(cells); }
        public void AddRow(params object[] cells) { Row(cells); }
        public void EndRow() { EndTable(); }

        public string Format(OutputFormat format)
        {
            switch (format)
            {
                case OutputFormat.CSV: return Format(LineOutputFormat.CSV);
                case OutputFormat.Tab: return Format(LineOutputFormat.Tab);
                case OutputFormat.HTML: return Format(LineOutputFormat.HTML);
                default: return Format(LineOutputFormat.Text);
            }
        }

        public string ToString(OutputFormat format) { return Format(format); }
        public string To_String(OutputFormat format) { return Format(format); }

        public override string ToString() { return Format(Line_Format); }

        private string Format(LineOutputFormat format)
        {
            var output = new LineOutput(format);
            // A Text table needs a heading row with as many cells as the widest row.
            int columns = rows.Select(r => r.Count).Concat(new[] { header == null ? 0 : header.Count }).Max();
            var head = new List<string>(header ?? new List<string>());
            while (head.Count < columns) head.Add("");
            output.Add_Header(head.Cast<object>().ToArray());
            foreach (var row in rows)
            {
                var cells = new List<object>(row);
                while (cells.Count < columns) cells.Add("");
                output.Add(cells.ToArray());
            }
            output.Finish();
            return output.ToString();
        }
    }
}

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A text table (TextTable) under the base-part creator's name: the document begins with the
    /// heading row, each row follows, and the document ends; ToString writes it in its format.
    /// </summary>
    public class HtmlOut : TextTable
    {
        public HtmlOut(TableStyle style, LineOutputFormat format) : base(style, format) { }

        public void Do_Begin_Document(object[] heading) { Set_Header(heading); }
        public void Do_Row(object[] cells) { Row(cells); }
        public void Do_End_Document() { EndTable(); }
    }
}
