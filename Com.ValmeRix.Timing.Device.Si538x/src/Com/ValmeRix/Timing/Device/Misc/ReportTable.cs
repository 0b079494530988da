using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A named value of a report, one row of a ReportTable.
    /// </summary>
    public class ReportEntry
    {
        public string Name;
        public object Value;

        public ReportEntry() { }
        public ReportEntry(string name, object value) { Name = name; Value = value; }
    }

    /// <summary>
    /// One row of a ReportTable: its cells' text.
    /// </summary>
    public class ReportTableRow
    {
        public readonly List<string> Cells = new List<string>();

        public void Add_Cell(string format, params object[] args)
        {
            Cells.Add(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }

    /// <summary>
    /// A table of rows of text cells, for a report.
    /// </summary>
    public class ReportTable
    {
        public readonly List<ReportTableRow> Rows = new List<ReportTableRow>();

        public void Add_Row(ReportTableRow row)
        {
            Rows.Add(row);
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var row in Rows) sb.AppendLine(string.Join("\t", row.Cells));
            return sb.ToString();
        }
    }
}
