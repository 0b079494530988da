/*
 * Writes a table of rows to a file, standard output, standard error or an in-memory TextBuffer, as
 * CSV, tab-separated, HTML or column-aligned plain text. The constructors choose the sink and
 * format, and the header, row, cell and note writers all lead to Emit. In Text mode Emit only
 * stores rows, and Close lays them out as one padded table. In the other formats each row is
 * formatted at once by FormatLine or FormatHtmlRow and written through Output. The row colors,
 * italic flag and header depth set just before Emit decide how HTML cells are rendered, and Close
 * is needed to finish HTML and to produce any Text output.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>
	/// <para>Extended list logger. Has ability to log to CSV, Text, and/or HTML.</para>
	/// </summary>
	[Obsolete("Use SimpleTable now; it allows multiple output formats after loading data")]
	public class ExtendedListLogger
	{
		/// <summary>
		/// Read only by ToString, and only when there is no string buffer.
		/// </summary>
		private string _name;
		public bool AutoFlush;
		/// <summary>
		/// Written into the font tag that opens the HTML table.
		/// </summary>
		public int FontSize = 1;
		/// <summary>
		/// Stays zero until a header or the first formatted line sets it; it fixes how many cells
		/// each HTML row renders and the colspan of notes.
		/// </summary>
		private int _numCols = 0;
		private StreamWriter _writer;
		private LineOutputFormat _lineFormat;
		private bool _closed;
		/// <summary>
		/// Non-null only for the StringResult target, or after WriteTextTable stores a finished
		/// Text table here; Output prefers it over the writer.
		/// </summary>
		private TextBuffer _stringBuilder;
		/// <summary>
		/// Affects header items only, and only in Text and HTML formats.
		/// </summary>
		public bool PreserveSpaces = false;
		public bool AddRuleOnClose = true;

		/// <summary>
		/// Created only for Text format, since no other format calls the row-storing branch of
		/// Emit.
		/// </summary>
		private List<TextRow> _rows;
		private TextRow _header;

		/// <summary>
		/// Set by WriteHeader and cleared by the row writers; when true, HTML cell text is wrapped
		/// in italics.
		/// </summary>
		private bool _italic = false;
		/// <summary>
		/// Read only the first time FormatHtmlRow runs, because the lookup built from it is then
		/// cached in _highlighted; later changes have no effect.
		/// </summary>
		public int[] HighlightColumns = new int[0];

		private bool _tableStarted = false;
		/// <summary>
		/// Non-zero only while WriteHeader runs, which makes FormatHtmlRow emit th instead of td
		/// cells.
		/// </summary>
		private int _headerDepth = 0;
		/// <summary>
		/// The HTML row style is added only when this is set, and then the back color's Value is
		/// read as well.
		/// </summary>
		private Color? _rowForeColor = null;
		private Color? _rowBackColor = null;
		private SafeDictionary<int, bool> _highlighted;

		/// <summary>
		/// Opens no sink, so non-Text writes through this constructor alone reach Output with
		/// neither writer nor buffer and throw.
		/// </summary>
		public ExtendedListLogger(LineOutputFormat format)
		{
			Line_Format = format;
			if (format == LineOutputFormat.Text)
			{
				_rows = new List<TextRow>();
			}
		}
		/// <summary>
		/// Uses ASCII encoding.
		/// </summary>
		public ExtendedListLogger(string path, LineOutputFormat format, bool append)
			: this(path, format, Encoding.ASCII, append)
		{
		}
		public ExtendedListLogger(string path, LineOutputFormat format, Encoding encoding)
			: this(path, format, encoding, false)
		{
		}
		public ExtendedListLogger(string path, LineOutputFormat format, Encoding encoding, bool append)
			: this(format)
		{
			// A path of "-" selects standard output instead of a file.
			if (path == "-")
			{
				UseStandardOutput();
				_name = "Standard Output";
			}
			else
			{
				_name = path;
				Writer = new StreamWriter(path, append, encoding);
			}
			Initialize();
		}
		public ExtendedListLogger(string path, LineOutputFormat format)
			: this(path, format, false)
		{
		}
		public ExtendedListLogger(OutputTarget target, LineOutputFormat format)
			: this(format)
		{
			switch (target)
			{
				case OutputTarget.StandardError:
					_name = "Standard Error";
					Writer = new StreamWriter(Console.OpenStandardError());
					break;
				case OutputTarget.StandardOutput:
					_name = "Standard Output";
					UseStandardOutput();
					break;
				case OutputTarget.StringResult:
					_name = "A String Result";
					// Output is collected in memory and read back through ToString or
					// String_Builder.
					String_Builder = new TextBuffer();
					break;
				default:
					// Any other target value throws.
					throw new Exception("Unknown ELL output type");
			}
			Initialize();
		}

		public StreamWriter Writer
		{
			get { return _writer; }
			private set { _writer = value; }
		}
		public LineOutputFormat Line_Format
		{
			get { return _lineFormat; }
			private set { _lineFormat = value; }
		}
		public bool Closed
		{
			get { return _closed; }
			private set { _closed = value; }
		}
		public TextBuffer String_Builder
		{
			get { return _stringBuilder; }
			private set { _stringBuilder = value; }
		}
		public int Num_Cols
		{
			get { return _numCols; }
			protected set { _numCols = value; }
		}

		/// <summary>
		/// Per-cell colors are used only by HTML output through WriteCells; other formats keep only
		/// Text.
		/// </summary>
		public class Cell
		{
			public Color? ForeColor;
			public Color? BackColor;
			public bool Bold;
			public string Text;
		}
		public class CellList : List<Cell>
		{
			public void AddTexts(params string[] texts)
			{
				foreach (var text in texts)
				{
					Add(new Cell() { Text = text });
				}
			}
			public Cell AddFormat(string format, params object[] args)
			{
				// Returns the new cell so the caller can set its colors.
				var cell = new Cell() { Text = StringUtil.Format(format, args) };
				Add(cell);
				return cell;
			}
		}

		/// <summary>
		/// These factories write to the path without appending, using ASCII encoding.
		/// </summary>
		public static ExtendedListLogger ForCsv(string path)
		{
			return new ExtendedListLogger(path, LineOutputFormat.CSV);
		}
		public static ExtendedListLogger ForHtml(string path)
		{
			return new ExtendedListLogger(path, LineOutputFormat.HTML);
		}
		public static ExtendedListLogger ForText(string path)
		{
			return new ExtendedListLogger(path, LineOutputFormat.Text);
		}
		public static ExtendedListLogger ForTab(string path)
		{
			return new ExtendedListLogger(path, LineOutputFormat.Tab);
		}
		public static ExtendedListLogger ForString(LineOutputFormat format)
		{
			return new ExtendedListLogger(OutputTarget.StringResult, format);
		}
		/// <summary>
		/// Setting Num_Cols here overrides any count taken from earlier rows, so HTML rows and
		/// notes afterwards span the header's width.
		/// </summary>
		public virtual void WriteHeader(IList items)
		{
			_headerDepth++;
			_italic = true;

			Num_Cols = items.Count;

			if (PreserveSpaces)
			{
				if (Line_Format == LineOutputFormat.Text || Line_Format == LineOutputFormat.HTML)
				{
					for (var i = 0; i < items.Count; i++)
					{
						// Each run of two or more spaces becomes a single &nbsp;.
						items[i] = Regex.Replace(items[i].ToString(), "[ ]{2,}", delegate (Match match)
						{
							return "&nbsp;";
						});
					}
				}
			}

			// The header is stored here and written when the table is built on Close.
			if (Line_Format == LineOutputFormat.Text)
			{
				// In Text mode the header is only stored; WriteTextTable writes it on Close and
				// checks every row against its cell count.
				_header = new TextRow(items);
			}
			else
			{
				Emit(items);
			}

			_headerDepth--;
		}

		public virtual void WriteHeader(params object[] items)
		{
			WriteHeader((IList)items);
		}

		/// <summary>
		/// Clears any row colors, so a plain row after a colored one is uncolored.
		/// </summary>
		public virtual void WriteRow(IList items)
		{
			_rowBackColor = _rowForeColor = null;
			_italic = false;
			Emit(items);
		}

		public virtual void WriteRow(Logging.LogLevel level, IList items)
		{
			// Fore and back colors come from the logger's per-level color table.
			var colors = Logger.LevelColors[level];
			_rowForeColor = colors.ForeColor;
			_rowBackColor = colors.BackColor;
			_italic = false;
			Emit(items);
		}

		public virtual void WriteRow(Color foreColor, Color backColor, IList items)
		{
			_rowForeColor = foreColor;
			_rowBackColor = backColor;
			_italic = false;
			Emit(items);
		}

		/// <summary>
		/// In HTML the cells go straight to FormatHtmlRow so their own colors apply; other formats
		/// keep only each cell's text.
		/// </summary>
		public virtual void WriteCells(IList<Cell> cells)
		{
			this._italic = false;

			if (Line_Format == LineOutputFormat.HTML)
			{
				Emit(FormatHtmlRow(cells));
				return;
			}

			WriteRow(cells.Select(cell => cell.Text).ToArray());
		}

		public virtual void Row(params object[] items)
		{
			WriteRow((IList)items);
		}
		public virtual void Row(Logging.LogLevel level, params object[] items)
		{
			WriteRow(level, (IList)items);
		}

		/// <summary>
		/// In HTML a note is one cell spanning Num_Cols columns, and blank text becomes &amp;nbsp;.
		/// </summary>
		public void WriteNote(string text)
		{
			if (Line_Format == LineOutputFormat.HTML)
			{
				Emit("<tr><td colspan=" + Num_Cols.ToString() + ">" + NonBlank(text) + "</td></tr>");
				return;
			}

			// Outside HTML the note goes directly to Output as a raw line, bypassing the Text-mode
			// row buffer.
			Emit(text);
		}

		public virtual void Row(Color foreColor, Color backColor, params object[] items)
		{
			WriteRow(foreColor, backColor, (IList)items);
		}


		public void WriteFormat(string format, params object[] args)
		{
			Emit(StringUtil.Format(format, args));
		}

		/// <summary>
		/// Overridable per-cell hook; column is passed for subclasses and not used here.
		/// </summary>
		public virtual string FormatCell(LineOutputFormat format, int column, string text)
		{
			if (format == LineOutputFormat.HTML)
			{
				return text;
			}

			// For non-HTML output, markup is removed and &nbsp; turned back into a space, so the
			// text written by the PreserveSpaces path in WriteHeader reads normally in Text
			// output.
			text = Regex.Replace(text, "(<[^>]+>)", "");
			text = Regex.Replace(text, "(&nbsp;)", " ");

			return text;
		}
		/// <summary>
		/// The closing rule goes through Output, not Emit, so it is never taken as the first table
		/// line.
		/// </summary>
		public virtual void Close()
		{
			if (Line_Format == LineOutputFormat.HTML)
			{
				Emit("</table>");
				if (AddRuleOnClose)
				{
					Output("<hr/>");
				}
			}

			if (Line_Format == LineOutputFormat.Text)
			{
				// Closed prevents a second Text table from being written by a repeated Close.
				if (!Closed)
				{
					WriteTextTable();
				}
			}

			if (Writer != null)
			{
				Writer.Close();
				Writer.Dispose();
				Writer = null;
			}
			Closed = true;
		}

		/// <summary>
		/// Saves the buffered data to disk. You don't need to call this explicitly.
		/// </summary>
		public virtual void Flush()
		{
			if (Writer != null)
			{
				Writer.Flush();
			}
		}

		/// <summary>
		/// Returns the corresponding LineOutputFormat for a given file extension.
		/// </summary>
		public static LineOutputFormat FormatFromExtension(string extension)
		{
			// Matching ignores case and expects the leading dot, so ".CSV" gives CSV; ".txt" is
			// not recognized here.
			switch (extension.ToLower())
			{
				case ".csv":
					return LineOutputFormat.CSV;
				case ".tsv":
					return LineOutputFormat.Tab;
				case ".html":
					return LineOutputFormat.HTML;
				case ".log":
					return LineOutputFormat.Text;
			}

			throw new FormattedException("Unknown file extension '{0}'", extension);
		}

		/// <summary>
		/// Get the field separator for a given LineOutputFormat
		/// </summary>
		public static string GetSeparator(LineOutputFormat format)
		{
			// Only Tab and CSV have a separator; every other format throws.
			switch (format)
			{
				case LineOutputFormat.Tab:
					return "\t";
				case LineOutputFormat.CSV:
					return ",";
				default:
					throw new Exception("Unknown output format");
			}
		}

		/// <summary>
		/// Unknown extensions fall back to Tab after a console warning.
		/// </summary>
		public static LineOutputFormat FormatFromExtensionOrTab(string extension)
		{
			try
			{
				return FormatFromExtension(extension);
			}
			catch (Exception ex)
			{
				ConsoleLog.Warning(ex.Message);
				return LineOutputFormat.Tab;
			}
		}

		public virtual string FormatLine(params object[] items) { return FormatLine((IList)items); }
		/// <summary>
		/// Text format throws here, but Emit never sends Text rows this way.
		/// </summary>
		public virtual string FormatLine(IList items)
		{
			// The first formatted line fixes the column count if no header did; for example a
			// first row of 4 items sets Num_Cols to 4.
			if (Num_Cols == 0)
			{
				Num_Cols = items.Count;
			}

			switch (Line_Format)
			{
				case LineOutputFormat.Tab:
					return FormatTabLine(items);
				case LineOutputFormat.CSV:
					return FormatCsvLine(items);
				case LineOutputFormat.HTML:
					// Null items become empty text before HTML rendering.
					var cells = new List<Cell>();
					foreach (var item in items)
					{
						cells.Add(new Cell() { Text = item == null ? "" : item.ToString() });
					}

					return FormatHtmlRow(cells);
				default:
					throw new Exception("Unknown output format");
			}
		}

		public string FormatTabLine(params object[] items) { return FormatTabLine((IList)items); }
		/// <summary>
		/// Each item is passed through FormatCell first, so markup is stripped and &amp;nbsp;
		/// becomes a space.
		/// </summary>
		public string FormatTabLine(IList items)
		{
			var separator = "\t";
			var cells = FormatCells(LineOutputFormat.Tab, items);
			return StringUtil.Join(separator, cells);
		}

		public string FormatCsvLine(params object[] items) { return FormatCsvLine((IList)items); }
		public string FormatCsvLine(IList items)
		{
			return CsvUtil.Join(',', items);
		}

		/// <summary>
		/// For a string target this returns the output; in Text format it holds the table only
		/// after Close.
		/// </summary>
		public override string ToString()
		{
			if (String_Builder != null)
			{
				return String_Builder.ToString();
			}

			return "ELL: " + _name;
		}

		/// <summary>
		/// Gets a file extension for an output format
		/// </summary>
		/// <param name="format">The output format in question</param>
		/// <returns>The format's file extension, like ".txt", ".html", ".csv"</returns>
		public static string GetExtension(LineOutputFormat format)
		{
			switch (format)
			{
				case LineOutputFormat.CSV:
					return ".csv";
				case LineOutputFormat.Tab:
				case LineOutputFormat.Text:
					return ".txt";
				case LineOutputFormat.HTML:
					return ".html";
			}
			throw new Exception("Unknown output format");
		}

		private void UseStandardOutput()
		{
			Writer = new StreamWriter(Console.OpenStandardOutput());
		}

		/// <summary>
		/// Null items become empty strings before the per-cell hook runs.
		/// </summary>
		private string[] FormatCells(LineOutputFormat format, IList items)
		{
			var cells = new string[items.Count];

			for (var i = 0; i < items.Count; i++)
			{
				var text = items[i] == null ? "" : items[i].ToString();
				cells[i] = FormatCell(format, i, text);
			}

			return cells;
		}

		/// <summary>
		/// Renders exactly Num_Cols cells: with Num_Cols 3 and two cells, the third is a blank "
		/// &amp;nbsp; " cell, and cells past Num_Cols are dropped.
		/// </summary>
		private string FormatHtmlRow(IList<Cell> cells)
		{
			var html = new TextBuffer();
			html.Append("<tr");
			if (_rowForeColor != null)
			{
				html.Append(" style='background:{0}; color:{1};'", _rowBackColor.Value.ToHtml(), _rowForeColor.Value.ToHtml());
			}
			html.Append(">");

			// loops through the max number of columns
			for (var column = 0; column < Num_Cols; column++)
			{
				// we need to check the count if colors explicityl not defined, then it would break
				var cell = column >= cells.Count ? null : cells[column];

				var text = cell == null ? "" : FormatCell(LineOutputFormat.HTML, column, cell.Text);
				text = NonBlank(text);

				// Built once from HighlightColumns, so duplicate column numbers collapse to one
				// entry.
				if (_highlighted == null)
				{
					_highlighted = new SafeDictionary<int, bool>();
					foreach (var highlight in HighlightColumns)
					{
						_highlighted[highlight] = true;
					}
				}

				var tag = _headerDepth == 0 ? "td" : "th";

				html.Append("  <{0}", tag);

				if (cell != null && cell.BackColor != null)
				{
					html.Append(" style='background:{0};'", cell.BackColor.Value.ToHtml());
				}

				html.Append(">");

				// Wrappers nest with the cell color outermost, then highlight, then italic, and
				// close in reverse order.
				if (cell != null && cell.ForeColor != null)
				{
					html.Append("<b><font color='{0}'>", cell.ForeColor.Value.ToHtml());
				}

				if (_highlighted.ContainsKey(column))
				{
					html.Append("<font color='#ffffff'>");
				}

				if (this._italic)
				{
					html.Append("<i>");
				}

				html.Append(NonBlank(text));

				if (this._italic)
				{
					html.Append("</i>");
				}

				if (_highlighted.ContainsKey(column))
				{
					html.Append("</font>");
				}

				if (cell != null && cell.ForeColor != null)
				{
					html.Append("</font></b>");
				}

				html.Append("</{0}>", tag);
			}

			html.Append("</tr>");

			return html.ToString();
		}

		/// <summary>
		/// Blank text becomes " &amp;nbsp; " so that HTML cells are not left empty.
		/// </summary>
		private string NonBlank(string text)
		{
			if (!StringUtil.IsBlank(text))
			{
				return text;
			}

			return " &nbsp; ";
		}

		/// <summary>
		/// Text rows are kept for layout on Close, and every other format writes one formatted line
		/// now.
		/// </summary>
		private void Emit(IList items)
		{
			if (Line_Format == LineOutputFormat.Text)
			{
				_rows.Add(new TextRow(items));
				return;
			}
			Emit(FormatLine(items));
		}
		/// <summary>
		/// The first line emitted in HTML is preceded by the style block and table opening tag,
		/// written once per logger.
		/// </summary>
		private void Emit(string line)
		{
			lock (this)
			{
				if (Line_Format == LineOutputFormat.HTML)
				{
					if (!_tableStarted)
					{
						Output("<style>table { font-family: courier }</style>");
						Output("<table border=0 cellspacing=0 cellpadding=2><font size=" + FontSize.ToString() + ">");
						_tableStarted = true;
					}
				}

				Output(line);
			}
		}
		/// <summary>
		/// The string buffer wins over the writer; with neither, the logger is treated as closed
		/// and this throws.
		/// </summary>
		private void Output(string line)
		{
			lock (this)
			{
				if (String_Builder != null)
				{
					String_Builder.AppendLine(line);
					return;
				}

				if (Writer != null)
				{
					Writer.WriteLine(line);
					if (AutoFlush)
					{
						Writer.Flush();
					}
				}
				else
				{
					throw new Exception("Extended List Logger cannot write because it is CLOSED - Extended List Logger has no StreamWriter nor StringBuilder");
				}
			}
		}

		private void Initialize()
		{
		}

		/// <summary>
		/// Builds the whole padded table in one buffer, checking first that every row matches the
		/// header's cell count.
		/// </summary>
		private void WriteTextTable()
		{
			var builder = new TextBuffer();
			// Without a header (WriteHeader never called) the first row fixes the column count, as
			// in the other formats, and the table is written without a header line or rule.
			var header = _header ?? new TextRow(new string[_rows.Count > 0 ? _rows[0].Count : 0]);

			for (var i = 0; i < _rows.Count; i++)
			{
				// Every row must have exactly as many cells as the header.
				if (header.Count != _rows[i].Count)
				{
					throw new FormattedException("Line {0} has different number of columns than first line", i + 1);
				}
			}

			var columnCount = header.Count;
			var widths = new int[columnCount];

			// Each width is the longest text in that column: a header "Name" with rows "Al" and
			// "Roberta" gives a width of 7.
			for (var column = 0; column < columnCount; column++)
			{
				widths[column] = Math.Max(widths[column], header[column].Length);
				foreach (var row in _rows)
				{
					widths[column] = Math.Max(widths[column], row[column] == null ? 0 : row[column].Length);
				}
			}

			if (_header != null)
			{
				AppendTextRow(builder, widths, _header);
			}

			// A row of dashes as wide as each column, written under the header only.
			var separator = new TextRow();

			foreach (var width in widths)
			{
				separator.AddFormat(StringUtil.Repeat("-", width));
			}

			if (_header != null)
			{
				AppendTextRow(builder, widths, separator);
			}


			foreach (var row in _rows)
			{
				AppendTextRow(builder, widths, row);
			}

			// An empty table still produces one line of text.
			if (_rows.Count == 0)
			{
				builder.AppendLine("No logging output");
			}

			// With a writer the table is written and the writer closed; otherwise the table
			// replaces the string buffer so ToString returns it.
			if (Writer != null)
			{
				Writer.Write(builder.ToString());
				Writer.Close();
			}
			else
			{
				String_Builder = builder;
			}
		}

		private int GetMaxLineLength(TextRow row, int column)
		{
			var max = 0;

			foreach (string line in Regex.Split(row[column], "\n"))
			{
				max = Math.Max(max, line.Length);
			}

			return max;
		}

		/// <summary>
		/// Each cell is left-aligned and padded to its column width plus one space, with "|  "
		/// between cells; "Al" at width 7 becomes "Al", five spaces, a space, then "|  ".
		/// </summary>
		private void AppendTextRow(TextBuffer builder, int[] widths, TextRow row)
		{
			for (var column = 0; column < row.Count; column++)
			{
				builder.Append("{0,-" + widths[column].ToString() + "} ", row[column]);
				if (column != row.Count - 1)
				{
					builder.Append("|  ");
				}
			}

			builder.AppendLine();
		}

		/// <summary>
		/// Sinks available to the target-based constructor.
		/// </summary>
		public enum OutputTarget
		{
			StringResult,
			StandardOutput,
			StandardError
		}
	}
}
