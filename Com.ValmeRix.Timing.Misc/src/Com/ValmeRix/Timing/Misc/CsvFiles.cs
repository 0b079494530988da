using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The base library's CSV reader (A.CsvReader) under the names the device library reads lines by.</summary>
    public class CSVReader : A.CsvReader
    {
        public CSVReader(string file) : base(file) { }
        public CSVReader(Stream stream) : base(stream) { }

        /// <summary>The next line's fields; null at the end.</summary>
        public string[] ReadLine() { return NextLine(); }
        public string[] Read__Next_Line() { return NextLine(); }
        public string[] Read_Line_Of_CSV() { return NextLine(); }
    }

    /// <summary>A CSV stream read line by line (A.CsvReader).</summary>
    /// <summary>The Si5332 design's name for the CSV reader.</summary>
    public class CsvFileReader : CSVReader
    {
        public CsvFileReader(string file) : base(file) { }
        public string[] ReadCSVLine() { return NextLine(); }
    }

    public class CSVTextStream : A.CsvReader
    {
        public CSVTextStream(Stream stream) : base(stream) { }

        /// <summary>The next line's fields; null at the end.</summary>
        public string[] Read_CSV_Line() { return NextLine(); }
    }

    /// <summary>
    /// A CSV document read row by row (the base library's A.LineFileReader): the format names the
    /// line ends the file was written with; fields are always split at commas.
    /// </summary>
    public class CSVDocumentReader : A.LineFileReader
    {
        public CSVDocumentReader(LineOutputFormat line_ends, string path) : base(LineOutputFormat.CSV, path) { }

        public class Row
        {
            public IList<string> Vals;
        }

        /// <summary>The next row; null at the end.</summary>
        public Row Next()
        {
            var line = ReadLine();
            return line == null ? null : new Row { Vals = line.Fields };
        }
    }

    /// <summary>A CSV file written item by item (the list writer in CSV format).</summary>
    public class CSVDocumentWriter : ExtendedListLogger
    {
        public CSVDocumentWriter(string path) : base(path, LineOutputFormat.CSV) { }

        public static CSVDocumentWriter Create(string path) { return new CSVDocumentWriter(path); }

        public void WriteItems(params string[] items) { WriteRow((IList)items); }
    }

    /// <summary>A CSV file with a header row and data rows (the list writer in CSV format).</summary>
    public class CSVFile : ExtendedListLogger
    {
        public CSVFile(string path) : base(path, LineOutputFormat.CSV) { }

        public static CSVFile Create(string path) { return new CSVFile(path); }

        public void Write_Header(IList items) { WriteHeader(items); }
        public void Append(IList items) { WriteRow(items); }
    }
}
