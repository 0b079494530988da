using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// The planner comparison's save formats (the comparison is a TableEditor.Table).
    /// </summary>
    public static class Check_Planner_Comparsions_Object
    {
        public enum OutputFormat
        {
            JSON_File
        }

        /// <summary>
        /// Writes the table as a JSON array with one object per row, keyed by the header's cells.
        /// </summary>
        public static void Save(this TableEditor.Table table, OutputFormat format, string filename)
        {
            var rows = new JArray(table.Rows.Select(r =>
            {
                var o = new JObject();
                for (int i = 0; i < r.Count; i++)
                    o[i < table.Header.Count ? table.Header[i] : i.ToString()] = r[i];
                return o;
            }));
            File.WriteAllText(filename, rows.ToString());
        }
    }
}
