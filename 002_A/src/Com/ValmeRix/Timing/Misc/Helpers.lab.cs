using System;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Sequence helpers that the Lab deployment and the Si5332 design call.
    /// </summary>
    public static class EnumerableUtils
    {
        /// <summary>Runs the action on each item in order.</summary>
        public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }
    }
}
