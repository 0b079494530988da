using System.Collections;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>The output formats' driver table export (Si538xClockOutputFormat): a header and rows written to a file in a line format.</summary>
    internal class DriverTableWriter : LineOutputWriter
    {
        public DriverTableWriter(string path, LineOutputFormat format) : base(path, format) { }

        public void WriteRow(params object[] items) { base.WriteRow((IList)items); }
    }
}
