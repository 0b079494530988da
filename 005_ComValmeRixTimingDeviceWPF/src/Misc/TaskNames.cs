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
    }

    public static class Async_Task
    {
        public static Task Run(Action action) => Task.Run(action);
    }
}
