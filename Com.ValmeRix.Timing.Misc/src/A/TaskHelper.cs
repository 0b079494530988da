using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Misc;

namespace A
{
    public static class TaskHelper
    {
        public enum ExecutionMode
        {
            Parallel,
            Sequential
        }

        public static Task Run(Action action)
        {
            return Task.Factory.StartNew(action);
        }

        public static Task<T> Run<T>(Func<T> function)
        {
            return Task.Factory.StartNew(function);
        }

        /// <summary>
        /// Runs synchronous work on a pool thread, so it can be awaited (the name the burners call Run by).
        /// </summary>
        public static Task Task_Factory__Start_New__For_Synchronous_Execution(Action action)
        {
            return Run(action);
        }

        public static Task RunEmpty()
        {
            return Task.Run(delegate { });
        }

        /// <summary>
        /// Runs the action on a pool thread and reports failure through the return value instead of
        /// throwing: null on success, otherwise the caught exception after it has been passed to
        /// Log.P with the message.
        /// </summary>
        public static async Task<Exception> RunSafeAsync(string message, Action action)
        {
            try
            {
                await Task.Factory.StartNew(action);
                return null;
            }
            catch (Exception ex)
            {
                Log.P(ex, message);
                return ex;
            }
        }

        /// <summary>
        /// Parallel runs all actions at once and blocks until every one ends. Sequential runs them
        /// in order and stops at the first that throws.
        /// </summary>
        public static void Invoke(ExecutionMode mode, IEnumerable<Action> actions)
        {
            switch (mode)
            {
                case ExecutionMode.Parallel:
                    // The sequence is copied to an array here, so a lazy sequence is enumerated
                    // only once.
                    Parallel.Invoke(actions.ToArray());
                    break;
                case ExecutionMode.Sequential:
                    foreach (var item in actions)
                    {
                        item();
                    }
                    break;
                default:
                    throw new Exception(LN.H(4677));
            }
        }
    }
}
