using System;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal
{
    /// <summary>
    /// The internal panels' name for running board I/O off the UI thread; an error is shown in a
    /// window with the given title and returned.
    /// </summary>
    internal static class TaskHelper
    {
        public static Task<Exception> Run_Task(string error_window_title, Action action) => WindowAsyncUtils.Run_With_Catch(error_window_title, action);
    }
}
