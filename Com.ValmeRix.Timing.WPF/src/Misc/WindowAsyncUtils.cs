using System;
using System.Windows;
using System.Threading.Tasks;
using Ookii.Dialogs.Wpf;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.WPF.Misc {
  /// <summary>
  /// Every overload funnels into the four-string version, so the returned Task holds null on
  /// success and the caught exception on failure, and it never faults.
  /// </summary>
  public static class WindowAsyncUtils {

    /// <summary>Runs the work on a pool thread so it can be awaited (A.TaskHelper.Run).</summary>
    public static Task Run_Async(this Action action) { return A.TaskHelper.Run(action); }
    public static Task<T> Run_Async<T>(this Func<T> function) { return A.TaskHelper.Run(function); }

    /// <summary>Run an Action, catching any exceptions and displaying an appropriate user message safely on the UI thread.</summary>
    public static async Task<Exception> Run_With_Catch(string error_explain_preamble, string error_explain_postscript,
                                                       string error_window_title, Action action_for_thread) {
      try {
        // The action runs on a thread-pool task; awaiting it here is what brings its exception
        // back into this catch.
        await Task.Factory.StartNew(action_for_thread);
        return null;
      } catch (Exception ex) {
        // An empty preamble falls back to the window title as the debug message text.
        if (!string.IsNullOrEmpty(error_explain_preamble)) {
          Dbg.Show_Error(ex, error_explain_preamble);
        } else {
          Dbg.Show_Error(ex, error_window_title);
        }
        MessageWindow.Do_Show_Ex_Messages_Dialog(error_explain_preamble, ex, error_explain_postscript, error_window_title, "");
        return ex;
      }
    }

    /// <summary>Run an Action, catching any exceptions and displaying an appropriate user message safely on the UI thread.</summary>
    public static async Task<Exception> Run_With_Catch(string error_explain_preamble, string error_window_title, Action action) {
      // An empty postscript is passed rather than null, so the dialog always gets a string.
      return await Run_With_Catch(error_explain_preamble, "", error_window_title, action);
    }

    /// <summary>Run an Action, catching any exceptions and displaying an appropriate user message safely on the UI thread.</summary>
    public static async Task<Exception> Run_With_Catch(string error_window_title, Action action) {
      return await Run_With_Catch("", "", error_window_title, action);
    }

    /// <summary>Run an Action, catching any exceptions and displaying an appropriate user message safely on the UI thread.</summary>
    public static async Task<Exception> Run_With_Catch(Action action) {
      // With no arguments, a generic preamble and the title "Operation" are used.
      return await Run_With_Catch(
        "There was a problem performing the requested operation.",
        "Operation", action
      );
    }

  }
}
