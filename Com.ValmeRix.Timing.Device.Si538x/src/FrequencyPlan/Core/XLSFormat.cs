using System.Collections;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    /// <summary>The planner properties' export (Si538xFreqPlanSolver): a header and rows written to a file in a line format.</summary>
    internal class XLSFormat : LineOutputWriter
    {
        public XLSFormat(string path, LineOutputFormat format) : base(path, format) { }

        public void Write(IList items) { Write_Line(items); }

        public void Finish() { Close(); }
    }
}
