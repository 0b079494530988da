/*
 * Collects a header row and body rows of cells, each with text, a foreground colour and a bold
 * flag, and renders them on request. HTML output goes through LineOutput and keeps the body cells'
 * colour and bold. Text and CSV output go through TextTable and keep only the text. Rows come out
 * in the order they were added.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A table of cells (each with its own colour and weight) that the table window shows and saves:
    /// HTML keeps the cells' colours and bold, text and CSV keep their text.
    /// </summary>
    public class HTMLTableBuilder : ISimpleTable
    {
        public class Cell
        {
            public Color Color = Color.Black;
            public bool Bold;
            public string Text;
        }

        public class Row : List<Cell>
        {
            /// <summary>
            /// A null argument becomes an empty cell; anything else is shown by its ToString.
            /// </summary>
            public void Add_Cells(params object[] texts)
            {
                foreach (var text in texts)
                    Add(new Cell { Text = text == null ? "" : text.ToString() });
            }
        }

        private readonly Row header = new Row();
        private readonly List<Row> rows = new List<Row>();

        public void Add_Header(params object[] texts) { header.Add_Cells(texts); }

        public void Add_Row(Row row) { rows.Add(row); }

        public void Add(params object[] texts)
        {
            var row = new Row();
            row.Add_Cells(texts);
            rows.Add(row);
        }

        public string GenerateOutput(TableUtils.TableWriter2.OutputFormat format)
        {
            if (format == TableUtils.TableWriter2.OutputFormat.HTML)
            {
                var html = new LineOutput(LineOutputFormat.HTML) { AddRuleOnClose = false };
                // Header cells pass only their text, so a header cell's colour or bold has no
                // effect in any format.
                html.Add_Header(header.Select(c => (object)c.Text).ToArray());
                foreach (var row in rows)
                    html.WriteCells(row.Select(c => new ExtendedListLogger.Cell { ForeColor = c.Color, Bold = c.Bold, Text = c.Text }).ToList());
                html.Finish();
                return html.ToString();
            }

            var table = new TextTable();
            table.Add_Header(header.Select(c => c.Text));
            foreach (var row in rows)
                table.Add(row.Select(c => c.Text));
            // Every format other than HTML and CSV is rendered as plain text.
            return table.Format(format == TableUtils.TableWriter2.OutputFormat.CSV ? TextTable.OutputFormat.CSV : TextTable.OutputFormat.Text);
        }

        public override string ToString() { return GenerateOutput(TableUtils.TableWriter2.OutputFormat.HTML); }
    }
}
