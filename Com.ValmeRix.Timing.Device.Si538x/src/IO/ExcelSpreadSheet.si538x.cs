using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>One cell of a spreadsheet row: its text and, in HTML, its background.</summary>
    public class ExcelRowElement : ExtendedListLogger.Cell
    {
        public string Cell_Text { get { return Text; } set { Text = value; } }

        public Color? Background_Color { get { return BackColor; } set { BackColor = value; } }

        /// <summary>A true/false cell, in the spreadsheet's words.</summary>
        public static ExcelRowElement BOOLEAN(bool value)
        {
            return new ExcelRowElement() { Cell_Text = value ? "TRUE" : "FALSE" };
        }
    }

    /// <summary>The cells of one spreadsheet row.</summary>
    public class ExcelLineContent : List<ExcelRowElement>
    {
        public void Add(params string[] texts)
        {
            foreach (var text in texts)
                Add(new ExcelRowElement() { Cell_Text = text });
        }
    }

    /// <summary>
    /// A spreadsheet built in a string (String_Builder) in a line format: the first row is its
    /// header, PADONLY lays it out (padded columns, no closing rule).
    /// </summary>
    public class ExcelSpreadSheet : ExtendedListLogger
    {
        public enum Exceptions
        {
            None,
        }

        public ExcelSpreadSheet(Exceptions exceptions, LineOutputFormat format) : base(OutputTarget.StringResult, format) { }

        bool has_header;

        public void Add_Row(ExcelLineContent line)
        {
            if (!has_header)
            {
                has_header = true;
                WriteHeader(line.Select(cell => (object)cell.Cell_Text).ToArray());
            }
            else
                WriteCells(line.Cast<Cell>().ToList());
        }

        public void PADONLY()
        {
            AddRuleOnClose = false;
            Close();
        }
    }
}
