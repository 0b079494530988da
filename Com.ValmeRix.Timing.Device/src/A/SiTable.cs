using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace A
{
	/// <summary>
	/// A text table for reports and debug output (ITable, ConsoleTablePrinter): a header
	/// row and data rows, written out as padded columns (Fixed_Width, FormattedText), tab- or
	/// comma-separated text. The short names BZ, YZ and HZ are the header, row and format calls.
	/// </summary>
	public class SiTable : Com.ValmeRix.Timing.ISimpleTable
	{
		public enum OutputFormat
		{
			Fixed_Width,
			Tab,
			CSV,
			FPB,
			ZZ,
			FormattedText = Fixed_Width,
			DelimitedText = Tab,
			Text = Fixed_Width,
			// The ClockBuilder app's Python debug window's form: an HTML table, to be placed in a page's body.
			HTML_Body = 5
		}

		public readonly List<string> Header = new List<string>();
		public readonly List<List<string>> Rows = new List<List<string>>();

		static string Cell(object o)
		{
			if (o == null) return "";
			var f = o as IFormattable;
			return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : o.ToString();
		}

		public void Add_Header(params object[] cells) { Header.Clear(); Header.AddRange(cells.Select(Cell)); }
		public void Header_Entries(params object[] cells) { Add_Header(cells); }
		public void Header_Add(params object[] cells) { Header.AddRange(cells.Select(Cell)); }
		public void Add_Headers(params object[] cells) { Add_Header(cells); }

		public void Add_Row(params object[] cells) { Rows.Add(cells.Select(Cell).ToList()); }

		public int Count { get { return Rows.Count; } }

		/// <summary>
		/// Fixed_Width (and FPB, ZZ) pads every column to its widest cell and underlines the
		/// header; Tab and CSV separate the cells, CSV quoting cells that hold a comma or quote.
		/// </summary>
		/// <summary>The text table's plain form (the Si5332 settings compare) is the fixed-width form.</summary>
		public string To_String(Com.ValmeRix.Timing.Misc.TextTable.OutputFormat format)
		{
			return To_String(format == Com.ValmeRix.Timing.Misc.TextTable.OutputFormat.Tab ? OutputFormat.Tab
				: format == Com.ValmeRix.Timing.Misc.TextTable.OutputFormat.CSV ? OutputFormat.CSV : OutputFormat.Fixed_Width);
		}

		public string To_String(OutputFormat format)
		{
			var all = new List<List<string>>();
			if (Header.Count > 0) all.Add(Header);
			all.AddRange(Rows);
			var sb = new StringBuilder();
			switch (format)
			{
				case OutputFormat.Tab:
					foreach (var r in all) sb.AppendLine(string.Join("\t", r));
					break;
				case OutputFormat.CSV:
					foreach (var r in all) sb.AppendLine(string.Join(",", r.Select(c => c.IndexOfAny(new[] { ',', '"' }) >= 0 ? "\"" + c.Replace("\"", "\"\"") + "\"" : c)));
					break;
				case OutputFormat.HTML_Body:
					sb.AppendLine("<table>");
					if (Header.Count > 0) sb.AppendLine("<tr>" + string.Concat(Header.Select(c => "<th>" + System.Net.WebUtility.HtmlEncode(c) + "</th>")) + "</tr>");
					foreach (var r in Rows) sb.AppendLine("<tr>" + string.Concat(r.Select(c => "<td>" + System.Net.WebUtility.HtmlEncode(c) + "</td>")) + "</tr>");
					sb.AppendLine("</table>");
					break;
				default:
					int cols = all.Count == 0 ? 0 : all.Max(r => r.Count);
					var widths = Enumerable.Range(0, cols).Select(i => all.Max(r => i < r.Count ? r[i].Length : 0)).ToArray();
					Func<List<string>, string> line = r => string.Join("  ", Enumerable.Range(0, cols).Select(i => (i < r.Count ? r[i] : "").PadRight(widths[i]))).TrimEnd();
					if (Header.Count > 0)
					{
						sb.AppendLine(line(Header));
						sb.AppendLine(string.Join("  ", widths.Select(w => new string('-', w))));
					}
					foreach (var r in Rows) sb.AppendLine(line(r));
					break;
			}
			return sb.ToString();
		}

		public string To_Output_String(OutputFormat format) { return To_String(format); }
		public string Output_Format_String(OutputFormat format) { return To_String(format); }

		public override string ToString() { return To_String(OutputFormat.Fixed_Width); }

		// The Si55xx part's names: its report tables and its PTE file's variable table as text.
		public void Set_Header(params object[] cells) { Add_Header(cells); }
		public string Format(OutputFormat format) { return To_String(format); }
		public static implicit operator string(SiTable table) { return table == null ? null : table.ToString(); }

		/// <summary>The table as the table window shows and saves it: the same cells as an HTMLTableBuilder.</summary>
		public string GenerateOutput(Com.ValmeRix.Timing.TableUtils.TableWriter2.OutputFormat format)
		{
			var table = new Com.ValmeRix.Timing.Misc.HTMLTableBuilder();
			table.Add_Header(Header.ToArray());
			foreach (var row in Rows)
				table.Add(row.ToArray());
			return table.GenerateOutput(format);
		}
	}

	/// <summary>
	/// A table whose rows a caller finds by a first cell in any letter case.
	/// </summary>
	public class CaseInsensitiveTable : SiTable
	{
		public List<string> Find_Row(string first_cell)
		{
			return Rows.FirstOrDefault(r => r.Count > 0 && string.Equals(r[0], first_cell, StringComparison.OrdinalIgnoreCase));
		}
	}
}
