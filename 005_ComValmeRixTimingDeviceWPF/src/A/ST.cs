using System.Collections.Generic;
using System.Linq;

namespace A
{
    /// <summary>
    /// The crosstalk list's key of its outputs: how many there are (the rollup is recomputed when it
    /// changes).
    /// </summary>
    internal static class ST
    {
        public static int KZ<T>(IEnumerable<T> items)
        {
            return items.Count();
        }
    }
}
