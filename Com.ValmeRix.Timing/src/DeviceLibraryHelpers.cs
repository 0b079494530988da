using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Com.ValmeRix.Timing
{
    /// <summary>Bit masks.</summary>
    public static class MK
    {
        public static class Num
        {
            /// <summary>A mask of the num_bits low bits (all 64 from 64 up, none from 0 down).</summary>
            public static ulong BitsToMask(int num_bits)
            {
                if (num_bits <= 0) return 0;
                return num_bits >= 64 ? ulong.MaxValue : (1UL << num_bits) - 1;
            }
        }
    }

    /// <summary>Messages and errors of the table loaders, written to the program's log.</summary>
    public static class UTIL
    {
        public static void Error(string format, params object[] args) { Misc.Log.Error(format, args); }
        public static void Message(string text) { Misc.Log.Info("{0}", text); }
    }

    /// <summary>A comma separated table read from a stream, one list of cells a row.</summary>
    public class CsvFile
    {
        readonly Stream stream;

        public CsvFile(Stream stream) { this.stream = stream; }

        public List<IList<object>> Load()
        {
            using (var reader = new global::A.CsvReader(stream))
                return reader.ReadAllLines().Select(cells => (IList<object>)cells.Cast<object>().ToList()).ToList();
        }
    }

    /// <summary>The service log of the timing programs: errors go to the trace listeners as errors.</summary>
    public static class ValmeRixLoggingService
    {
        public static void Log_Error(string message) { System.Diagnostics.Trace.TraceError(message); }
    }
}
