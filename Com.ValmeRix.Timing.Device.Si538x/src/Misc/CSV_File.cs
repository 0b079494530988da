using System.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>The loop-bandwidth tables' CSV reader: a comma-separated line's cells at a time, null at the end.</summary>
    internal class CSV_File : global::A.CsvReader
    {
        public CSV_File(Stream stream) : base(stream) { }

        public string[] Read_Next_CSV_Line() { return NextLine(); }
    }
}
