using System;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Misc.Logging
{
    /// <summary>
    /// Runs board work off the UI thread, logging first what the work is for (its log context). The
    /// controls name it by its short name too (A.LXK, which does the work): these are its long names.
    /// </summary>
    public static class Log_Context_Keeper
    {
        public static Task Execute_Async_Context(string context, Action action)
        {
            return A.LXK.AZ(context, action);
        }

        public static Task<T> Execute_Async_Context_With_Result<T>(Func<T> func)
        {
            return A.LXK.WZ(func);
        }
    }
}
