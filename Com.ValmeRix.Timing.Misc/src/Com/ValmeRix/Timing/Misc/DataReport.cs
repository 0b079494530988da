/*
 * Collects table rows of arbitrary cell values, with optional per-cell colors, bold text and
 * full-width rows, and renders them as CSV, tab-separated, padded plain text or an HTML table.
 * Callers set an optional header with AddEntryHeader and append rows through the AddEntry
 * overloads, all of which end in the shared report list. GetData then fixes the column count from
 * the widest row, checks the header against it and dispatches to one of the DataTo* renderers.
 * Those renderers read that column count, so they only work when reached through GetData. Every
 * cell passes through the overridable FormatCell, which applies the per-format quoting, trimming
 * and line-break mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.Misc
{
    public class DataReport
    {
        /// <summary>
        /// Specifies a file content type.
        /// </summary>
        [Serializable]
        public enum OutputFormat
        {
            Tab,
            CSV,
            Text,
            HTML,
        }

        /// <summary>
        /// When true, GetData replaces the dot in header titles that contain digit, dot, digit with
        /// the HTML bullet entity; the non-HTML formats show that entity as literal text.
        /// </summary>
        public bool HTMLSupressed;
        /// <summary>
        /// Holds one inner list per added row, and rows may have different lengths; a full-width
        /// row is a single RowItem flagged IsRowVector.
        /// </summary>
        List<IList<RowItem>> report;
        /// <summary>
        /// Stays null until AddEntryHeader is called; while it is null, GetData writes no header
        /// row.
        /// </summary>
        List<string> reportHeader;
        /// <summary>
        /// Column count, set by each GetData call to the longest row's length, or to the header's
        /// length when there are no rows, and read by the text and HTML renderers.
        /// </summary>
        int EntryRowMode;
        /// <summary>
        /// Column indexes whose HTML cells are wrapped in center tags; the other formats ignore it.
        /// </summary>
        public int[] colWithin = new int[0];
        public int TableBorder = 1;
        /// <summary>
        /// When true and a header exists, the HTML output ends with two break tags after the table.
        /// </summary>
        public bool IsFirstEntryRow = true;
        /// <summary>
        /// Text used for a null cell value, and for a missing cell when text column widths are
        /// measured.
        /// </summary>
        public string EmptyCellText = "";

        /// <summary>
        /// One table cell. Its color and bold settings only affect HTML output, where
        /// BackgroundColor becomes a span background and BackFontColor the cell's text color.
        /// </summary>
        public class RowItem
        {
            /// <summary>
            /// Cell style - cell background color.
            /// </summary>
            public Color? BackgroundColor;
            /// <summary>
            /// Cell style - cell font color.
            /// </summary>
            public Color? BackFontColor;
            /// <summary>
            /// Cell style - bold text.
            /// </summary>
            public bool IsBold;
            /// <summary>
            /// Entry value, it could be a multiline string.
            /// </summary>
            public object Item;
            ///<summary>
            /// The cell occupies all columns of its table row.
            ///</summary>
            public bool IsRowVector;
        }

        public class RowList : List<RowItem>
        {
            public void AddBlock(params string[] entries)
            {
                foreach (var i in entries)
                    Add(new RowItem { Item = i });
            }

            /// <summary>
            /// Returns the new cell so the caller can set its style after adding it.
            /// </summary>
            public RowItem Add(string fmt, params object[] args)
            {
                var item = new RowItem { Item = StringHelper.Format(fmt, args) };
                Add(item);
                return item;
            }
        }

        /// <summary>
        /// Read-only view over the live row list, so rows added later show through it.
        /// </summary>
        public ReadOnlyCollection<IList<RowItem>> Report => report.AsReadOnly();
        public ReadOnlyCollection<string> ReportHeader => (reportHeader ?? new List<string>()).AsReadOnly();

        public DataReport()
        {
            report = new List<IList<RowItem>>();
        }

        /// <summary>
        /// Replaces any previous header. Cast throws InvalidCastException if an element is not a
        /// string, so numeric titles must be passed as text.
        /// </summary>
        public virtual void AddEntryHeader(IList headers)
        {
            reportHeader = headers.Cast<string>().ToList();
        }

        public virtual void AddEntryHeader(params object[] headers) => AddEntryHeader((IList)headers);

        /// <summary>
        /// Stores the given list itself as the row, so changing that list afterwards changes the
        /// report.
        /// </summary>
        public virtual void AddEntryItems(IList<RowItem> entries)
        {
            report.Add(entries);
        }

        /// <summary>
        /// Accept any objects as a section entry.
        /// Default cell formatter will convert it to string.
        /// </summary>
        /// <param name="entries"></param>
        public virtual void AddEntry(IList entries)
        {
            var entryItem = new List<RowItem>();
            foreach (var i in entries)
            {
                entryItem.Add(new RowItem { Item = i });
            }
            report.Add(entryItem);
        }

        /// <summary>
        /// A string[] argument binds here as the params array itself, so each string becomes its
        /// own cell, as the test report's plain three-string row shows.
        /// </summary>
        public virtual void AddEntry(params object[] entries) => AddEntry((IList) entries);


        public virtual void AddEntry(LogLevel outputType, IList entries)
        {
            // Takes the background and font colors defined for the log level, so a row is colored
            // like a log message of that level.
            LogLevelInfo levelInfo = ULPLog.LevelDefinitions[outputType];
            AddEntry(levelInfo.BackColor, levelInfo.FontColor, entries);
        }

        public virtual void AddEntry(LogLevel outputType, params object[] entries) => AddEntry(outputType, (IList)entries);

        public virtual void AddEntry(Color backGround, Color font, params object[] entries) => AddEntry(backGround, font, (IList) entries);

        /// <summary>
        /// Every cell of the row gets the same background and font color and is not bold.
        /// </summary>
        public virtual void AddEntry(Color backGround, Color font, IList entries)
        {
            var entryItem = new List<RowItem>();
            foreach (var i in entries)
            {
                entryItem.Add(new RowItem
                {
                    BackgroundColor = backGround,
                    BackFontColor = font,
                    IsBold = false,
                    Item = i
                });
            }
            AddEntryItems(entryItem);
        }

        /// <summary>
        /// Adds a single cell spanning the whole row. In HTML it gets a colspan of the column
        /// count, in text output it is left out of column-width measurement, and it is bold by
        /// default.
        /// </summary>
        public void AddEntryRow(string entry, bool bold=true, Color? backGround=null, Color? font=null) => AddEntryItems(new[] {new RowItem
                {IsRowVector = true, Item = entry, IsBold = bold, BackgroundColor = backGround, BackFontColor = font } } );

        public string GetData(OutputFormat format)
        {
            // Example: rows of 3, 3 and 1 cells give 3 columns; with no rows the header's length
            // is used, and with neither the count is 0.
            EntryRowMode = report.Any()? report.Select(i => i.Count).Max() : (reportHeader?.Count ?? 0);
            StringList header = null;

            if (reportHeader != null)
            {//process header columns
                // Only the widest row has to match the header; shorter rows are accepted and
                // written short or padded by the renderers.
                if (reportHeader.Count != EntryRowMode)
                    throw new ExhibitorException("The report header and entry must have the same number of columns {0} != {1}", reportHeader.Count, EntryRowMode);

                header = new StringList();
                foreach(var i in reportHeader)
                {
                    // Digit-dot-digit is written with a bullet character, e.g. "1.5" becomes
                    // "1&bull;5".
                    string tmp = HTMLSupressed ? Regex.Replace(i, @"(\d)\.(\d)", "$1&bull;$2") : i;
                    header.Add(new [] { tmp } );
                }
            }


            switch (format)
            {
                case OutputFormat.CSV:
                    return DataToCSV(header);

                case OutputFormat.HTML:
                    return DataToHTML(header);

                case OutputFormat.Tab:
                    return DataToTab(header);

                case OutputFormat.Text:
                    return DataToText(header);

                default:
                    throw new ArgumentOutOfRangeException(nameof(format));
            }
        }

        /// <summary>
        /// File.WriteAllText overwrites an existing file of that name.
        /// </summary>
        public void SaveData(OutputFormat format, string fileName)
        {
            File.WriteAllText(fileName, GetData(format));
        }

        /// <summary>
        /// Saves in CSV, HTML and text formats.
        /// Files are saved with suffix: .csv, .htm, .txt.
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            // Tab-separated output is not among the three files written.
            SaveData(OutputFormat.CSV, fileName + ".csv");
            SaveData(OutputFormat.HTML, fileName + ".htm");
            SaveData(OutputFormat.Text, fileName + ".txt");
        }

        /// <summary>
        /// Matching ignores case and accepts only tab, csv, htm and text, so for example "HTML" or
        /// "txt" throws ExhibitorException.
        /// </summary>
        public static OutputFormat GetOutputFormat(string output)
        {
            switch (output.ToLower())
            {
                case "tab": return OutputFormat.Tab;

                case "csv": return OutputFormat.CSV;

                case "htm": return OutputFormat.HTML;

                case "text": return OutputFormat.Text;

                default: throw new ExhibitorException("Unknown output format: {0}", output);
            }
        }

        /// <summary>
        /// Only Tab and CSV have a separator; Text and HTML throw.
        /// </summary>
        public static string GetColumnSeparator(OutputFormat format)
        {
            switch (format)
            {
                case OutputFormat.Tab:
                    return "\t";

                case OutputFormat.CSV:
                    return ",";

                default:
                    throw new Exception("Improper OutputType");
            }
        }

        /// <summary>
        /// Unknown names are logged and fall back to Tab instead of throwing. A null name lands
        /// here too, since ToLower on it throws NullReferenceException inside the try.
        /// </summary>
        public static OutputFormat OutputFormatFromString(string format)
        {
            try
            {
                return GetOutputFormat(format);
            }
            catch (Exception e)
            {
                MessageLog.WriteToLog(e.Message);
                return OutputFormat.Tab;
            }
        }

        /// <summary>
        /// Text and Tab share the txt extension, so their files cannot be told apart by name.
        /// </summary>
        public static string GetDataFileExtension(OutputFormat format)
        {
            switch (format)
            {
                case OutputFormat.CSV:
                    return "csv";
                case OutputFormat.Text:
                case OutputFormat.Tab:
                    return "txt";
                case OutputFormat.HTML:
                    return "htm";
                default:
                    throw new Exception("Improper OutputType");
            }
        }

        /// <summary>
        /// Builds a sample report that uses the header and each kind of row-adding call, for
        /// checking the renderers by eye.
        /// </summary>
        public static DataReport CreateTestReport()
        {
            DataReport dataReport = new DataReport();
            // The report has three titles. Since the widest row sets the column count, no row
            // below may have more than three cells or GetData throws.
            dataReport.AddEntryHeader("j", "10^j", "j.5");

            for (int j = 1; j < 10; j++)
            {
                dataReport.AddEntry(j, Math.Pow(10, j), Math.Sqrt((double)j));
            }
            dataReport.AddEntryRow("AddEntryRow() test", true);
            dataReport.AddEntry(new[] { "myreport1 1", "myreport1 2", "myreport1 3" });
            dataReport.AddEntry(Color.Red, Color.Yellow, "myreport1 1", "myreport1 2");
            dataReport.AddEntry(Color.White, Color.Black, new[] { "myreport1 1", "myreport1 2" });
            dataReport.AddEntryItems(new[] {
                new RowItem {  BackgroundColor = Color.Blue, IsBold = true, Item = "test colors"},
                new RowItem { BackFontColor = Color.LightGray, Item = 1.234},
            } );

            dataReport.AddEntry(LogLevel.Error, new object[] {
                "Error Comment",
                "Error2 Comment"}
            );
            dataReport.AddEntry(LogLevel.Info,  new[] {
                "Error Comment2" ,
                "User set range exceedes the device limitations. Closest value is used."}
            );
            // This cell has line breaks inside it and at its end. FormatCell trims the trailing
            // ones and maps the inner one according to the format.
            dataReport.AddEntry("Test moldule 3" + Environment.NewLine + "line 2" + Environment.NewLine + Environment.NewLine,
                "myreport1 2", "myreport1 3");

            return dataReport;
        }

        /// <summary>
        /// CSV example: the text 1,5 is wrapped in double quotes, while 15 stays bare. Quoting runs
        /// before the trailing-whitespace trim, so a quoted cell keeps a line break that sits just
        /// before its closing quote.
        /// </summary>
        protected virtual string FormatCell(OutputFormat format, object cell)
        {
            // Null becomes EmptyCellText; any other value uses its ToString.
            string icell = cell == null ? EmptyCellText : cell.ToString();

            if (format == OutputFormat.CSV)
            {
                if (Regex.IsMatch(icell, @"[,\n\r]"))  //list of signs that must be quoted in a CSV table entry
                    icell = '\"' + icell + '\"';
            }

            icell = Regex.Replace(icell, @"\s+$", "");
            // HTML maps line breaks to break tags. Every other format replaces each CRLF pair with
            // the marker <ret>, so a row stays on one line.
            if (format == OutputFormat.HTML)
            {
                icell = Regex.Replace(icell, Environment.NewLine, "<br />");
                // A literal &nbsp; in the text also becomes a break tag.
                icell = Regex.Replace(icell, "&nbsp;", "<br />");
            }
            else
                icell = Regex.Replace(icell, "\r\n", "<ret>");

            return icell;
        }

        string FormatCell(OutputFormat format, IList<RowItem> row, int index)
        {
            // An index past the end of a short row, or a null RowItem, formats as a null value, so
            // it yields EmptyCellText.
            object item = index < row.Count ? row[index]?.Item : null;
            return FormatCell(format, item);
        }

        string[] FormatRowItems(OutputFormat format, IEnumerable<object> row) => row.Select(i => FormatCell(format, i)).ToArray();
        /// <summary>
        /// Keeps only the values, so styles are dropped in CSV, tab and text output.
        /// </summary>
        string[] FormatRowItems(OutputFormat format, IEnumerable<RowItem> row) => FormatRowItems(format, row.Select(i=>i.Item));

        /// <summary>
        /// A row counts as full-width only when it has exactly one cell and that cell is flagged; a
        /// flagged cell in a longer row is measured like any other.
        /// </summary>
        bool IsRowVector(IList<RowItem> row)
        {
            if(row.Count == 1)
                return row[0].IsRowVector;
            return false;
        }

        string DataToText(StringList header)
        {
            LineBuilder rowFormat = new LineBuilder();

            // Each width is the longest of the header title and every formatted cell in that
            // column. Full-width rows are skipped, so a long title row cannot widen column 0.
            int []columnsWidth = new int[EntryRowMode];
            for (int j = 0; j < EntryRowMode; j++)
            {
                if (header != null)
                    columnsWidth[j] = header[j].Length;  //computing text file format

                foreach (var row in report)
                {
                    if (IsRowVector(row))
                        continue;
                    string cell = FormatCell(OutputFormat.Text, row, j);

                    columnsWidth[j] = Math.Max(columnsWidth[j], cell.Length);
                }
            }

            if (header != null)
                FormatRow(rowFormat, columnsWidth, header);

            // A dashed line as wide as each column follows the header, or comes first when there
            // is no header.
            StringList separatorItem = new StringList();
            foreach (int width in columnsWidth)
                separatorItem.AddFormat(StringHelper.Repeat("-", width));

            FormatRow(rowFormat, columnsWidth, separatorItem);


            // Rows with fewer cells than columns are written with fewer fields. Padding only
            // widens, so a full-width row longer than column 0 is written in full.
            foreach (var row in report.Select(i => FormatRowItems(OutputFormat.Text, i)))
            {
                FormatRow(rowFormat, columnsWidth, row);
            }

            // An empty report still gets its header and dashed line, followed by the placeholder.
            if (report.Count == 0)
            {
                rowFormat.AppendLine(" -- no data -- ");
            }

            return rowFormat.ToString();
        }

        void FormatRow(LineBuilder rowFormat, int []columnWidth, IList<string>row)
        {
            // Each cell is left-aligned and padded with spaces to its column width, for example
            // width 5 turns "ab" into "ab   ". Cells are joined by tabs, and the last cell gets no
            // trailing tab.
            for (int j = 0; j < row.Count; j++)
            {
                rowFormat.Append("{0,-" + columnWidth[j].ToString() + "}", row[j]);
                if (j != row.Count - 1)
                    rowFormat.Append("\t");
            }
            rowFormat.AppendLine();
        }

        string DataToHTML(StringList header)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("<head>\n"
                             + "<style type=\"text/css\">\n"
                             + "table{background-color:White;border:1px solid}\n"
                             + "td{border:1px solid;border-collapse:collapse}\n"
                             + "td{padding: 10px 10px 10px 10px}\n"
                             + "</style>\n"
                             + "</head>\n");
            builder.AppendLine("<table border=" + TableBorder.ToString() + ">");

            if (header != null)
            {
                builder.AppendLine("<tr>");
                // Header titles are wrapped as plain RowItems so they take the same cell rendering
                // as data rows, but as th cells.
                List<RowItem> headerItem = new List<RowItem>();
                foreach (var i in header)
                {
                    headerItem.Add(new RowItem {  Item = i});
                }
                builder.AppendLine(ReportToHTMLRow(true, headerItem));
                builder.AppendLine("</tr>");
            }

            foreach (IList<RowItem> row in report)
            {
                builder.AppendLine(ReportToHTMLRow(false, row));
            }
            builder.AppendLine("</table>");

            if (header != null)
            {
                if (IsFirstEntryRow) //title row
                    builder.AppendLine("</br></br>");
            }
            return builder.ToString();
        }

        string ReportToHTMLRow(bool isHeader, IList<RowItem> row)
        {
            LineBuilder tmp = new LineBuilder();
            tmp.Append("<tr>");

            // The loop writes EntryRowMode cells, so a short row is filled with unstyled &nbsp;
            // cells. A cell flagged IsRowVector spans all columns and ends the row after itself.
            for (int i = 0; i < EntryRowMode; ++i)
            {
                RowItem currentRow = i < row.Count ? row[i] : null;
                string formattedCell = currentRow == null ? "" : FormatCell(OutputFormat.HTML, currentRow.Item);
                // Blank cells become &nbsp;, which stops the browser from collapsing empty cells.
                formattedCell = MapToHTMLSpace(formattedCell);
                string tmpRoleTag = isHeader ? "th" : "td";

                tmp.Append("<{0}", tmpRoleTag);
                if (currentRow != null)
                {
                    // The font color goes on the cell tag's style attribute, while the background
                    // color is applied through a span around the content.
                    if (currentRow.BackFontColor != null)
                    {
                        tmp.Append(@" style=""color:{0}""", ColorHelper.ToHtml(currentRow.BackFontColor.Value));
                    }
                }
                if (currentRow != null && currentRow.IsRowVector)  //multi column on single row
                    tmp.Append(" colspan=" + EntryRowMode.ToString());
                tmp.Append(">");

                if (currentRow != null && currentRow.BackgroundColor != null)
                    tmp.Append(@"<span style=""background-color:{0}"">", ColorHelper.ToHtml(currentRow.BackgroundColor.Value));

                // Centering depends only on column position and applies to header cells as well.
                bool centered = colWithin.Contains(i);
                if (centered)
                    tmp.Append("<center>");
                if (currentRow != null && currentRow.IsBold)
                    tmp.Append("<b>");

                tmp.Append(MapToHTMLSpace(formattedCell));

                if (currentRow != null && currentRow.IsBold)
                    tmp.Append("</b>");
                if (centered)
                    tmp.Append("</center>");
                if (currentRow != null)
                {
                    if (currentRow.BackgroundColor != null)
                        tmp.Append("</span>");
                }
                tmp.Append("</{0}>", tmpRoleTag);

                if (currentRow != null && currentRow.IsRowVector)
                    break;
            }

            tmp.Append("</tr>");
            return tmp.ToString();
        }

        /// <summary>
        /// Returns the text unchanged unless StringHelper.IsBlank reports it as blank.
        /// </summary>
        string MapToHTMLSpace(string text)
        {
            if (!StringHelper.IsBlank(text))
                return text;
            return "&nbsp;";
        }

        /// <summary>
        /// The header and each row go through the CSV cell rules and are joined with commas, one
        /// line each. Rows keep their own length, so short rows have fewer fields.
        /// </summary>
        string DataToCSV(StringList header)
        {
            StringBuilder builder = new StringBuilder();
            if (header != null)
            {
                string[] tmp = FormatRowItems(OutputFormat.CSV, header);
                builder.AppendLine(Concatenation.Join(',', tmp));
            }

            foreach (var row in report)
            {
                string[] tmp = FormatRowItems(OutputFormat.CSV, row);
                builder.AppendLine(Concatenation.Join(',', tmp));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Cells use the CSV formatting rules, so a cell holding a comma or a line break is quoted
        /// here too before the cells are joined with tabs.
        /// </summary>
        string DataToTab(StringList header)
        {
            StringBuilder builder = new StringBuilder();
            if (header != null)
            {
                string[] tmp = FormatRowItems(OutputFormat.CSV, header);
                builder.AppendLine(tmp.ToConcatenation("\t"));
            }

            foreach (var row in report)
            {
                string []tmp = FormatRowItems(OutputFormat.CSV, row);
                builder.AppendLine(tmp.ToConcatenation("\t"));
            }
            return builder.ToString();
        }
    }
}
