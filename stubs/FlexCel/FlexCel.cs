// Stand-in for TMS FlexCel (FlexCel.Core, FlexCel.XlsAdapter), the spreadsheet library the code reads
// and writes .xlsx files with; FlexCel is not served. Only the members the code calls are here, and
// they hand the work on to ClosedXML. Rows, columns and sheets are 1-based, as in FlexCel; formats
// are kept in a list and named by index (AddFormat, SetCellFormat, GetFormat), as FlexCel's XF
// indexes are.
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;

namespace FlexCel.Core
{
	[Flags]
	public enum TFlxFontStyles { None = 0, Bold = 1, Italic = 2, StrikeOut = 4 }

	public enum THFlxAlignment { general, left, center, right }

	public enum TFlxInsertMode { ShiftRangeDown, ShiftRangeRight, ShiftRowDown, ShiftColRight, NoneDown, NoneRight }

	public enum TExcelFileFormat { v2003, v2007, v2010, v2013, v2016, v2019 }

	public enum TFileFormats { Xlsx }

	public enum TBuiltInStyle { Normal, Comma, Currency, Percent, Comma0, Currency0 }

	[Flags]
	public enum TPrintOptions { None = 0, LeftToRight = 1, Orientation = 2, NoPls = 4, NoColor = 8, Draft = 16, Notes = 32, NoOrient = 64 }

	public class TFlxFont
	{
		public TFlxFontStyles Style;

		public TFlxFont Clone() { return (TFlxFont)MemberwiseClone(); }
	}

	public class TFlxFormat
	{
		public TFlxFont Font = new TFlxFont();
		public THFlxAlignment HAlignment = THFlxAlignment.general;
		/// <summary>
		/// Number format, e.g. "0.00"; empty is General.
		/// </summary>
		public string Format = "";

		public TFlxFormat Clone()
		{
			var f = (TFlxFormat)MemberwiseClone();
			f.Font = Font.Clone();
			return f;
		}
	}

	public class TXlsCellRange
	{
		public int Top, Left, Bottom, Right;

		public TXlsCellRange(int top, int left, int bottom, int right)
		{
			Top = top; Left = left; Bottom = bottom; Right = right;
		}

		public int RowCount { get { return Bottom - Top + 1; } }
		public int ColCount { get { return Right - Left + 1; } }
	}

	public class TCellAddress
	{
		public int Row, Col;

		/// <summary>
		/// An A1-style address such as "D3".
		/// </summary>
		public TCellAddress(string address)
		{
			int i = 0;
			while (i < address.Length && char.IsLetter(address[i])) i++;
			Col = DecodeColumn(address.Substring(0, i));
			Row = int.Parse(address.Substring(i));
		}

		public TCellAddress(int row, int col) { Row = row; Col = col; }

		/// <summary>
		/// 1 is "A", 27 is "AA".
		/// </summary>
		public static string EncodeColumn(int col)
		{
			string s = "";
			for (; col > 0; col = (col - 1) / 26) s = (char)('A' + (col - 1) % 26) + s;
			return s;
		}

		public static int DecodeColumn(string col)
		{
			int n = 0;
			foreach (char c in col.ToUpperInvariant()) n = n * 26 + (c - 'A' + 1);
			return n;
		}

		public override string ToString() { return EncodeColumn(Col) + Row; }
	}

	/// <summary>
	/// A cell formula; Result holds the value the file stored for it when read.
	/// </summary>
	public class TFormula
	{
		public string Text;
		public object Result;

		public TFormula(string text) { Text = text; }
		public TFormula(string text, object result) { Text = text; Result = result; }

		public override string ToString() { return Text; }
	}
}

namespace FlexCel.Render { }
namespace FlexCel.Report { }
namespace FlexCel.Pdf { }

namespace FlexCel.XlsAdapter
{
	using FlexCel.Core;

	public class XlsFile
	{
		XLWorkbook wb;
		int active = 1;
		readonly List<TFlxFormat> formats = new List<TFlxFormat> { new TFlxFormat() };
		readonly Dictionary<Tuple<string, int, int>, int> cell_formats = new Dictionary<Tuple<string, int, int>, int>();
		TPrintOptions print_options;

		public XlsFile() : this(false) { }

		/// <summary>
		/// FlexCel's flag allows overwriting files on Save; ClosedXML always overwrites.
		/// </summary>
		public XlsFile(bool allowOverwritingFiles) { NewFile(1, TExcelFileFormat.v2013); }

		public XlsFile(int sheetCount, TExcelFileFormat format, bool allowOverwritingFiles) { NewFile(sheetCount, format); }

		IXLWorksheet Sheet { get { return wb.Worksheet(active); } }

		public void NewFile(int sheetCount, TExcelFileFormat format)
		{
			wb = new XLWorkbook();
			for (int i = 1; i <= Math.Max(1, sheetCount); i++) wb.AddWorksheet("Sheet" + i);
			active = 1;
			cell_formats.Clear();
		}

		public void Open(string fileName) { wb = new XLWorkbook(fileName); active = 1; cell_formats.Clear(); }

		public void Open(Stream stream) { wb = new XLWorkbook(stream); active = 1; cell_formats.Clear(); }

		public void Save(string fileName) { wb.SaveAs(fileName); }

		public void Save(string fileName, FlexCel.Core.TFileFormats format) { wb.SaveAs(fileName); }

		public void Save(Stream stream) { wb.SaveAs(stream); }

		public int ActiveSheet { get { return active; } set { active = value; } }

		public string ActiveSheetByName
		{
			get { return Sheet.Name; }
			set { active = wb.Worksheet(value).Position; }
		}

		public string SheetName { get { return Sheet.Name; } set { Sheet.Name = value; } }

		public int SheetCount { get { return wb.Worksheets.Count; } }

		public void AddSheet() { wb.AddWorksheet("Sheet" + (wb.Worksheets.Count + 1)); }

		public bool OptionsCheckCompatibility { get; set; }

		public TPrintOptions PrintOptions
		{
			get { return print_options; }
			set
			{
				print_options = value;
				// The Orientation flag set means portrait, as in Excel's own print record.
				Sheet.PageSetup.PageOrientation = (value & TPrintOptions.Orientation) != 0 ? XLPageOrientation.Portrait : XLPageOrientation.Landscape;
			}
		}

		public int RowCount { get { var r = Sheet.LastRowUsed(); return r == null ? 0 : r.RowNumber(); } }

		public int ColCountOnlyData { get { var c = Sheet.LastColumnUsed(); return c == null ? 0 : c.ColumnNumber(); } }

		public int ColCountInRow(int row) { var c = Sheet.Row(row).LastCellUsed(); return c == null ? 0 : c.Address.ColumnNumber; }

		/// <summary>
		/// Empty cells give null, numbers double, text string; a formula comes back as a TFormula
		/// carrying its stored result.
		/// </summary>
		public object GetCellValue(int row, int col)
		{
			var cell = Sheet.Cell(row, col);
			object v = Plain(cell.CachedValue.IsBlank && !cell.HasFormula ? cell.Value : cell.CachedValue);
			if (cell.HasFormula) return new TFormula("=" + cell.FormulaA1, v);
			return v;
		}

		static object Plain(XLCellValue v)
		{
			if (v.IsBlank) return null;
			if (v.IsNumber) return v.GetNumber();
			if (v.IsBoolean) return v.GetBoolean();
			if (v.IsDateTime) return v.GetDateTime().ToOADate();
			if (v.IsTimeSpan) return v.GetTimeSpan().TotalDays;
			if (v.IsError) return v.GetError().ToString();
			return v.GetText();
		}

		public void SetCellValue(int row, int col, object value)
		{
			var cell = Sheet.Cell(row, col);
			var f = value as TFormula;
			if (f != null) { cell.FormulaA1 = f.Text.TrimStart('='); return; }
			if (value == null) { cell.Clear(XLClearOptions.Contents); return; }
			if (value is string) cell.Value = (string)value;
			else if (value is bool) cell.Value = (bool)value;
			else if (value is DateTime) cell.Value = (DateTime)value;
			else if (value is IConvertible) cell.Value = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
			else cell.Value = value.ToString();
		}

		public void SetCellValue(int row, int col, object value, int xf)
		{
			SetCellValue(row, col, value);
			SetCellFormat(row, col, xf);
		}

		/// <summary>
		/// Inserts count copies of the source range at the destination, shifting what is there
		/// down or right.
		/// </summary>
		public void InsertAndCopyRange(TXlsCellRange source, int destRow, int destCol, int count, TFlxInsertMode insertMode)
		{
			if (count <= 0) return;
			var ws = Sheet;
			var src = ws.Range(source.Top, source.Left, source.Bottom, source.Right);
			bool right = insertMode == TFlxInsertMode.ShiftRangeRight || insertMode == TFlxInsertMode.ShiftColRight || insertMode == TFlxInsertMode.NoneRight;
			if (right)
			{
				ws.Range(destRow, destCol, destRow + source.RowCount - 1, destCol).InsertColumnsBefore(source.ColCount * count);
				// Once the source range stood at or right of the insert point, its cells moved too.
				var from = source.Left >= destCol ? ws.Range(source.Top, source.Left + source.ColCount * count, source.Bottom, source.Right + source.ColCount * count) : src;
				for (int i = 0; i < count; i++) ws.Cell(destRow, destCol + i * source.ColCount).CopyFrom(from);
			}
			else
			{
				ws.Range(destRow, destCol, destRow, destCol + source.ColCount - 1).InsertRowsAbove(source.RowCount * count);
				var from = source.Top >= destRow ? ws.Range(source.Top + source.RowCount * count, source.Left, source.Bottom + source.RowCount * count, source.Right) : src;
				for (int i = 0; i < count; i++) ws.Cell(destRow + i * source.RowCount, destCol).CopyFrom(from);
			}
		}

		public void SelectCell(int row, int col, bool scrollWindow) { Sheet.Cell(row, col).SetActive(); }

		/// <summary>
		/// Width in 1/256 of a character, as FlexCel counts it.
		/// </summary>
		public void SetColWidth(int firstCol, int lastCol, int width) { Sheet.Columns(firstCol, lastCol).Width = width / 256.0; }

		public void MergeCells(int firstRow, int firstCol, int lastRow, int lastCol) { Sheet.Range(firstRow, firstCol, lastRow, lastCol).Merge(); }

		public void FreezePanes(TCellAddress topLeft) { Sheet.SheetView.Freeze(topLeft.Row - 1, topLeft.Col - 1); }

		public void SetAutoFilter(int row, int firstCol, int lastCol) { Sheet.Range(row, firstCol, row, lastCol).SetAutoFilter(); }

		public void AutofitCol(int col, bool keepHeightAutomatic, double adjustment) { AutofitCol(col, col, keepHeightAutomatic, adjustment); }

		public void AutofitCol(int firstCol, int lastCol, bool keepHeightAutomatic, double adjustment)
		{
			foreach (var c in Sheet.Columns(firstCol, lastCol))
			{
				c.AdjustToContents();
				c.Width = c.Width * adjustment;
			}
		}

		public TFlxFormat GetDefaultFormat { get { return formats[0].Clone(); } }

		public int AddFormat(TFlxFormat format)
		{
			formats.Add(format.Clone());
			return formats.Count - 1;
		}

		public TFlxFormat GetFormat(int xf) { return formats[xf].Clone(); }

		public int GetCellFormat(int row, int col)
		{
			int xf;
			return cell_formats.TryGetValue(Tuple.Create(Sheet.Name, row, col), out xf) ? xf : 0;
		}

		public TFlxFormat GetCellVisibleFormatDef(int row, int col) { return GetFormat(GetCellFormat(row, col)); }

		public void SetCellFormat(int row, int col, int xf)
		{
			cell_formats[Tuple.Create(Sheet.Name, row, col)] = xf;
			var f = formats[xf];
			var style = Sheet.Cell(row, col).Style;
			style.Font.Bold = (f.Font.Style & TFlxFontStyles.Bold) != 0;
			style.Font.Italic = (f.Font.Style & TFlxFontStyles.Italic) != 0;
			style.Font.Strikethrough = (f.Font.Style & TFlxFontStyles.StrikeOut) != 0;
			style.Alignment.Horizontal = f.HAlignment == THFlxAlignment.center ? XLAlignmentHorizontalValues.Center
				: f.HAlignment == THFlxAlignment.right ? XLAlignmentHorizontalValues.Right
				: f.HAlignment == THFlxAlignment.left ? XLAlignmentHorizontalValues.Left
				: XLAlignmentHorizontalValues.General;
			if (!string.IsNullOrEmpty(f.Format)) style.NumberFormat.Format = f.Format;
		}

		public string GetBuiltInStyleName(TBuiltInStyle style, int level) { return style.ToString(); }

		/// <summary>
		/// The built-in styles' number formats, as Excel defines them.
		/// </summary>
		public TFlxFormat GetStyle(string name, bool fromXf)
		{
			var f = formats[0].Clone();
			switch (name)
			{
				case "Comma": f.Format = "#,##0.00"; break;
				case "Comma0": f.Format = "#,##0"; break;
				case "Currency": f.Format = "$#,##0.00"; break;
				case "Currency0": f.Format = "$#,##0"; break;
				case "Percent": f.Format = "0%"; break;
			}
			return f;
		}
	}
}
