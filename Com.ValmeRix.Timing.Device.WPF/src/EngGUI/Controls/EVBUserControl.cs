/*
 * Base class for the engineering GUI's board controls. Subclasses override Bind, Unbind and
 * Refresh, and use the protected helpers to run device work through
 * WindowAsyncUtils.Run_With_Catch, which receives the error preamble and titles with the work.
 * Run_Task_With_Catch makes each action wait on the static Running_Task flag, so actions started
 * through it from any instance run one after another. Bind_Children passes a board to visible
 * descendant controls of this type, and Set_Numeric writes a computed double into a numeric
 * control.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.Common;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls {
    public partial class EVBUserControl : UserControl, IRefreshableEVBControl {
          
        /// <summary>
        /// Static, so it is shared by every instance and subclass; only do_it_action sets and
        /// clears it.
        /// </summary>
        static bool Running_Task = false; 

        public EVBUserControl() {
        }

        /// <summary>The error dialogs' text after the exception's messages (no string table here: blank).</summary>
        protected const string Ex_Dlg_Default_Title = "";

        /// <summary>
        /// Value source for Set_Numeric: a parameterless call that returns a double.
        /// </summary>
        public delegate double ReturnDoubleDelegate();

        /// <summary>
        /// Bind_Children calls this override on each visible child control.
        /// </summary>
        public virtual void Bind(IEVB board) {
            throw new Exception("TODO EVBUserControl Bind just throws an exception");
        }


        public virtual void Unbind() {
        }

        /// <summary>
        /// Wraps the action so it first waits for any other wrapped action to finish, then marks
        /// itself as running.
        /// </summary>
        protected async Task Run_Task_With_Catch(string error_explain_preamble, string error_window_title, Action action) {
            Action do_it_action = () => {
                // Polls every 250 ms until the previous action's finally has cleared the flag.
                while(Running_Task) {Thread.Sleep(250);}
                try {
                    Running_Task = true;
                    action();
                }
                finally {
                    // Runs even when the action throws, so a failed action does not block later
                    // ones.
                    Running_Task = false;
                }
            };
            var ex = await Com.ValmeRix.Timing.WPF.Misc.WindowAsyncUtils.Run_With_Catch(error_explain_preamble, Ex_Dlg_Default_Title, error_window_title, do_it_action);
        }

        /// <summary>
        /// Same as the overload above, with an empty preamble.
        /// </summary>
        protected async Task Run_Task_With_Catch(string error_window_header_and_title, Action action) {
            await this.Run_Task_With_Catch("", error_window_header_and_title, action);
        }

        /// <summary>
        /// The one title string is used as both the dialog header and the window title.
        /// </summary>
        protected void Show_Error_Message(Exception ex, string error_explain_preamble, string error_window_header_and_title) {
            MessageWindow.Do_Show_Ex_Messages_Dialog(error_explain_preamble, ex, Ex_Dlg_Default_Title, error_window_header_and_title, error_window_header_and_title);
        }

        protected void Show_Error_Message(Exception ex, string error_window_header_and_title) {
            this.Show_Error_Message(ex, "", error_window_header_and_title);
        }

        /// <summary>
        /// Only logical children of type EVBUserControl are found; hidden ones are skipped and keep
        /// their current binding.
        /// </summary>
        protected void Bind_Children(DependencyObject parent, IEVB board) {
            foreach(var child_err in Com.ValmeRix.Timing.WPF.Misc.UIUtils.Find_Logical_Children<EVBUserControl>(parent)) {
                // NOTE:: We only try to bind if the error control is visible, otherwise we might have excpetion
                if (child_err.Visibility == Visibility.Visible)
                    child_err.Bind(board);
            };
        }

        /// <summary>
        /// result is assigned only if func returns, so when func throws the control is given null
        /// instead of a number.
        /// </summary>
        protected async Task Set_Numeric(INumericControl control, ReturnDoubleDelegate func) {
            double? result = null;
            var ex = await WindowAsyncUtils.Run_With_Catch("", () => {
                    result = func();
                }
            );
            control.Value_Double = result;
        }

        /// <summary>
        /// Adds a "Loading..." overlay to the nearest panel that hides itself when IsEnabled or
        /// IsVisible change, as the options request.
        /// </summary>
        virtual public IndeterminateProgressOverlay Create_Progress() {
            var progress = IndeterminateProgressOverlay.Nearest_Panel(this, "Loading...", true, 
                OverlayAdorner.Option.Hide_On_IsEnabled | OverlayAdorner.Option.Hide_On_IsVisible);
            return progress;
        }

        /// <summary>
        /// The default refresh does nothing and returns an already completed task.
        /// </summary>
        virtual public Task Refresh(EVBControlRefreshReason reason) {
            return Task.FromResult(0);
        }
    }
}
