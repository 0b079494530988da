using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// A chart series' data source made of two lists: the x values and the y values, paired in order into
    /// ChartDataRecords (a longer list's extra values are left out).
    /// </summary>
    public class ChartDataSourceWrapper : List<ChartDataRecord>
    {
        public ChartDataSourceWrapper(IEnumerable<double> x, IEnumerable<double> y)
        {
            AddRange(x.Zip(y, (xv, yv) => new ChartDataRecord { X = xv, Y = yv }));
        }
    }
}
