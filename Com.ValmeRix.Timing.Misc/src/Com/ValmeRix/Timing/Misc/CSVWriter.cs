using System.Collections;
using System.IO;
using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A CSV file written row by row (the list writer in CSV format), as the PTE NVM file updater logs.</summary>
    public class CSVWriter : ExtendedListLogger
    {
        public CSVWriter(string path) : base(path, LineOutputFormat.CSV) { }

        public static CSVWriter Open(string path) { return new CSVWriter(path); }

        public void Write(params string[] cells) { WriteRow((IList)cells); }
        public void WriteList(IList cells) { WriteRow(cells); }
    }

    /// <summary>
    /// Text written line by line (a string writer) that the StringBuilder helpers can add to:
    /// it converts to the StringBuilder it writes into.
    /// </summary>
    public class CSW : StringWriter
    {
        public CSW Append(string text) { Write(text); return this; }

        public static implicit operator StringBuilder(CSW writer) { return writer.GetStringBuilder(); }
    }
}
