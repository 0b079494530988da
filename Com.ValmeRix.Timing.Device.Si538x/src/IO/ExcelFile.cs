using System.Collections;
using System.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>
    /// The register map's spreadsheet reports (customer names, revision comparison): a header row
    /// and rows of cells written to a file in a line format (CSV, tab, HTML or text), the format
    /// taken from the file's extension when none is given.
    /// </summary>
    internal class ExcelFile : LineOutputWriter
    {
        public ExcelFile(string path, LineOutputFormat format) : base(path, format) { }

        public static ExcelFile Create_New_File(string path)
        {
            return new ExcelFile(path, FormatFromExtensionOrTab(Path.GetExtension(path)));
        }

        public static string Get_Default_Extension(LineOutputFormat format)
        {
            return LineOutput.File_Extension(format);
        }

        public void Add_Header_Row(IList cells) { Write_Header(cells); }

        public void Add_Spreadsheet_Row(IList cells) { Write_Line(cells); }

        public void Save_And_Close_File() { Close(); }
    }
}
