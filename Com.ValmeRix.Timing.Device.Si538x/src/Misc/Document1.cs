using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// The Rev B divider offset report's table (Si538xRevBDividerBugOffsetReport): a header row and
    /// data rows laid out in a line format, as TextTable writes them.
    /// </summary>
    internal class Document1
    {
        public enum TableBorder
        {
            None,
        }

        private readonly TextTable table;

        public Document1(TableBorder border, LineOutputFormat format)
        {
            table = new TextTable(TextTable.TableStyle.Default, format);
        }

        public void Add_Table_Header(TableRow row) { table.Add_Header(row); }

        public void Add_Table_Row(TableRow row) { table.Add(row); }

        public void End_Table() { table.EndTable(); }

        public override string ToString() { return table.ToString(); }
    }

    /// <summary>A row of the report's table: its cells in order.</summary>
    internal class TableRow : List<string>
    {
        public TableRow(IEnumerable<string> cells) : base(cells) { }

        public void Add(params string[] cells) { AddRange(cells); }
    }
}
