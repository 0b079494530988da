using System;
using System.Threading.Tasks;

namespace Com.ValmeRix.Timing.Device.WPF
{
    /// <summary>The EVB controls' name for a finished task.</summary>
    public static class TaskX
    {
        public static Task Completed => Task.CompletedTask;
    }

    /// <summary>The EVB controls' names for running device I/O on the thread pool.</summary>
    public static class TaskUtils
    {
        public static Task Run_Task_On_ThreadPool(Action action) => Task.Run(action);
        public static Task<T> Run<T>(Func<T> function) => Task.Run(function);
        // The Si538x firmware download window's name.
        public static Task Run(Action action) => Task.Run(action);
        // The Common1 WPF library's name: runs the action on the thread pool and returns its exception (null when it ran through).
        public static async Task<Exception> Run_Exception_Aware(string what, Action action)
        {
            try { await Task.Run(action); return null; }
            catch (Exception ex) { return ex; }
        }
    }

    /// <summary>The Common1 WPF library's name for running device I/O on the thread pool, the exception returned and not raised.</summary>
    public static class AsyncUtils
    {
        public static Task<Exception> Run_With_Catch(string what, Action action) => TaskUtils.Run_Exception_Aware(what, action);
    }

    public static class Async_Task
    {
        public static Task Run(Action action) => Task.Run(action);
    }
}
