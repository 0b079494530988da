using System;
using System.Threading.Tasks;

namespace A
{
    /// <summary>
    /// The EVB controls' way of running device I/O off the UI thread: WZ runs the work on the
    /// thread pool (with its result), AZ first logs what the work is for (the log context).
    /// </summary>
    internal static class LXK
    {
        public static Task WZ(Action action) => Task.Run(action);

        public static Task<T> WZ<T>(Func<T> function) => Task.Run(function);

        public static Task AZ(string context, Action action)
        {
            EPK.BZ(context);
            return Task.Run(action);
        }
    }
}
