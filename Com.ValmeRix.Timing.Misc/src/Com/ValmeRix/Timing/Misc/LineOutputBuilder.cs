using System;
using System.Collections.Generic;
using System.Globalization;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A table written row by row in a line format: the Si538x reports' name for LineOutput, with
    /// ItemList for a row (LineOutputRow) that takes cells of any type.
    /// </summary>
    public class LineOutputBuilder : LineOutput
    {
        public LineOutputBuilder(LineOutputFormat format = LineOutputFormat.Text) : base(format) { }

        public class ItemList : LineOutputRow
        {
            public void Add(params object[] cells) { foreach (var cell in cells) Add(Convert.ToString(cell, CultureInfo.InvariantCulture)); }
            public void Add<T>(IEnumerable<T> cells) { foreach (var cell in cells) Add(Convert.ToString(cell, CultureInfo.InvariantCulture)); }
        }

        public void Add(ItemList row) { Add_Row(row); }
    }
}
