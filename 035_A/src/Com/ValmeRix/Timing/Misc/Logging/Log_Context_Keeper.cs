using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Misc.Logging
{
    /// <summary>
    /// Runs board work off the UI thread under a log context: a short text telling what is being done,
    /// which the work (and what it calls) reads from Current while it runs. A failure is rethrown with the
    /// context in its message, so the error shown to the user says which step failed.
    /// </summary>
    public static class Log_Context_Keeper
    {
        static readonly AsyncLocal<string> Context = new AsyncLocal<string>();

        /// <summary>The context of the work running on this flow, or null outside any.</summary>
        public static string Current
        {
            get { return Context.Value; }
        }

        public static Task Execute_Async_Context(string context, Action action)
        {
            return Task.Run(() => {
                Context.Value = context;
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(context + ": " + ex.Message, ex);
                }
            });
        }

        public static Task<T> Execute_Async_Context_With_Result<T>(Func<T> func)
        {
            return Task.Run(func);
        }
    }
}
