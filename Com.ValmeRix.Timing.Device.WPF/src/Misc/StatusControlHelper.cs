/*
 * Reads a USB device's status registers, either when bound WPF buttons are clicked or from a
 * background polling loop. Derived classes supply Read, Clear_Flags, Do_Poll and Polling_Interval,
 * and this base wires the buttons to them. Bind_Auto_Poll ties a check box, the window state and
 * one element's visibility to Update, which sets Is_Polling and starts a loop task when needed.
 * The loop holds the device lock only while Do_Poll runs, and it exits by itself once Is_Polling
 * is cleared. Unbind stops polling, waits for the task and detaches every handler.
 */
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    public abstract class StatusControlHelper
    {
        /// <summary>
        /// The wanted polling state, set by Update and Unbind; the loop reads it only inside
        /// Polling_Stopped, under mPoll_Lock.
        /// </summary>
        private bool mbIs_Polling;
        private IEVBGUIHelper mGUIHelper;
        private UIElement mRoot_Visibility_Check;
        private SiCheckEdit mCheckEdit_Poll;
        private Task mTask_Poll;
        private readonly object mPoll_Lock = new object();
        /// <summary>
        /// True from the moment Update starts a loop task until that loop sees Is_Polling false
        /// inside Polling_Stopped; mPoll_Lock guards it so Update and the loop agree on whether a
        /// new task is needed.
        /// </summary>
        private bool mbLoop_Running;
        private readonly StatusRegisterFieldControlHelperUserPrefs mPrefs;

        public bool Show_Read_Errors_To_User = true;

        protected HashSet<StatusRegisterFieldControl> Controls = new HashSet<StatusRegisterFieldControl>();
        protected DictionaryList<uint, bool> Addresses = new DictionaryList<uint, bool>();
        protected DictionaryList<uint, bool> Sticky_Addresses = new DictionaryList<uint, bool>();

        private readonly List<Button> mButtons_Read = new List<Button>();
        private readonly List<Button> mButtons_Clear_Sticky = new List<Button>();
        private readonly List<Button> mButtons_Copy_To_Clipboard = new List<Button>();

        protected readonly USBXpressDevice USB;

        /// <summary>
        /// Floor for the sleep between passes, so a Do_Poll that takes the whole Polling_Interval
        /// or longer still leaves 100 ms between polls.
        /// </summary>
        private int mi_Sleep_Millis_MIN = 100;
        
        /// <summary>
        /// prefs may be null; the poll check box is then not bound to a stored preference.
        /// </summary>
        protected StatusControlHelper(USBXpressDevice usb, StatusRegisterFieldControlHelperUserPrefs prefs = null)
        {
            this.USB = usb;
            mPrefs = prefs;
        }

        protected abstract int Polling_Interval { get; }

        public abstract Task Read(bool show_exceptions_to_user);
        public abstract Task Clear_Flags(bool show_exceptions_to_user);

        protected abstract void Do_Poll();
       
        public bool Is_Polling { get => mbIs_Polling; private set => mbIs_Polling = value; }

        public void Bind_Read(params Button[] buttons)
        {
            mButtons_Read.AddRange(buttons);
            foreach (var button in buttons)
            {
                button.Click += Button_Read_Click;
            }
        }

        public void Bind_Clear_Sticky(params Button[] buttons)
        {
            mButtons_Clear_Sticky.AddRange(buttons);
            foreach (var button in buttons)
            {
                button.Click += Button_Clear_Click;
            }
        }

        public void Bind_Copy_To_Clipboard(params Button[] buttons)
        {
            mButtons_Copy_To_Clipboard.AddRange(buttons);
            foreach (var button in buttons)
            {
                button.Click += Button_Copy_Click;
            }
        }

        /// <summary>
        /// May be called only once per instance, since a second call throws. helper must not be
        /// null because its Window is dereferenced below. root_element_for_visibility_check may be
        /// null, and visibility then never blocks polling.
        /// </summary>
        public void Bind_Auto_Poll(SiCheckEdit check_edit, IEVBGUIHelper helper, UIElement root_element_for_visibility_check)
        {
            if (check_edit == null)
            {
                throw new ArgumentNullException("check_edit");
            }

            if (mCheckEdit_Poll != null)
            {
                throw new Exception("Cannot bind more than once.");
            }

            mCheckEdit_Poll = check_edit;
            mGUIHelper = helper;
            mRoot_Visibility_Check = root_element_for_visibility_check;

            if (mPrefs != null)
            {
                mCheckEdit_Poll.Bind(mPrefs, StatusRegisterFieldControlHelperUserPrefs.Poll_Key);
            }

            mGUIHelper.Window.StateChanged += Window_State_Changed;
            if (mRoot_Visibility_Check != null)
            {
                mRoot_Visibility_Check.IsVisibleChanged += Root_Visibility_Check_IsVisibleChanged;
            }
            mCheckEdit_Poll.EditValueChanged += CheckEdit_EditValueChanged;

            // Resets the state so that Update starts the loop now only if every condition already
            // holds.
            Is_Polling = false;
            Update();
        }

        /// <summary>
        /// Clearing Is_Polling makes the loop exit at its next Polling_Stopped check. Wait then
        /// blocks the caller for up to one poll plus one sleep, and a fault in the task arrives as
        /// an AggregateException and is logged.
        /// </summary>
        public void Unbind()
        {
            try
            {
                Is_Polling = false;
                if (mTask_Poll != null)
                {
                    try
                    {
                        mTask_Poll.Wait();
                    }
                    catch (AggregateException e)
                    {
                        ExceptionHandler.Handle(e, "Externally triggered in " + this.GetType().FullName);
                    }
                }

                foreach (StatusRegisterFieldControl control in Controls)
                {
                    control.Unbind();
                }
                Controls.Clear();

                Addresses.Clear();
                Sticky_Addresses.Clear();

                foreach (Button button in mButtons_Read)
                {
                    button.Click -= Button_Read_Click;
                }
                mButtons_Read.Clear();

                foreach (Button button in mButtons_Clear_Sticky)
                {
                    button.Click -= Button_Clear_Click;
                }
                mButtons_Clear_Sticky.Clear();

                foreach (Button button in mButtons_Copy_To_Clipboard)
                {
                    button.Click -= Button_Copy_Click;
                }
                mButtons_Copy_To_Clipboard.Clear();

                if (mGUIHelper?.Window != null)
                {
                    mGUIHelper.Window.StateChanged -= Window_State_Changed;
                }
                if (mRoot_Visibility_Check != null)
                {
                    mRoot_Visibility_Check.IsVisibleChanged -= Root_Visibility_Check_IsVisibleChanged;
                }
                if (mCheckEdit_Poll != null)
                {
                    mCheckEdit_Poll.EditValueChanged -= CheckEdit_EditValueChanged;
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e, "Externally triggered in " + this.GetType().FullName);
            }
        }

        /// <summary>
        /// Uses Show_Read_Errors_To_User to decide whether errors reach a dialog.
        /// </summary>
        public async Task Read()
        {
            await Read(Show_Read_Errors_To_User);
        }

        public async Task Clear_Flags()
        {
            await Clear_Flags(Show_Read_Errors_To_User);
        }

        /// <summary>
        /// Default for helpers that do not override it.
        /// </summary>
        public virtual void Copy_To_Clipboard()
        {
            MessageBox.Show("Copy To Clipboard not supported.");
        }

        /// <summary>
        /// Returns the live set rather than a copy, so a later Unbind empties what callers
        /// enumerate.
        /// </summary>
        public IEnumerable<StatusRegisterFieldControl> Status_Controls()
        {
            return Controls;
        }

        /// <summary>
        /// async void, so an exception escaping Read is not observed by the caller;
        /// Run_Batch_Actions catches action failures before that.
        /// </summary>
        private async void Button_Read_Click(object sender, RoutedEventArgs e)
        {           
            await Read();
        }

        private async void Button_Clear_Click(object sender, RoutedEventArgs e)
        {
            await Clear_Flags();
        }

        private void Button_Copy_Click(object sender, RoutedEventArgs e)
        {
            Copy_To_Clipboard();
        }

        private void CheckEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            Update();
        }

        private void Root_Visibility_Check_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Update();
        }

        private void Window_State_Changed(object sender, EventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Polling is wanted only when the DUT is known, the check box is not explicitly unchecked
        /// (null counts as checked), the window is absent or not minimized, and the root element is
        /// absent or visible. For example, minimizing raises StateChanged, new_state becomes false,
        /// "Stop" is logged, and the loop ends after its current sleep.
        /// </summary>
        private void Update()
        {
            bool new_state = mGUIHelper.DUT_Identification_State == DUTIdentificationState.Known
                && mCheckEdit_Poll.IsChecked != false
                && mGUIHelper.Window?.WindowState != WindowState.Minimized
                && mRoot_Visibility_Check?.IsVisible != false;

            if (new_state != Is_Polling)
            {
                Is_Polling = new_state;
                if (new_state)
                {
                    TimingLogger.OnMiscMessage(LogSource.USBXpressPolling, USB, "Start");
                    // Stopping only clears the flag. The loop sees it on its next pass and exits
                    // by itself, so mTask_Poll can still be running for up to one sleep period.
                    // A loop that is still running sees the flag set again and keeps going.
                    lock (mPoll_Lock)
                    {
                        // The short-circuit avoids touching a null mTask_Poll before the first
                        // start. IsCompleted covers a task that ended without passing through
                        // Polling_Stopped, such as one ended by an exception outside Do_Poll.
                        if (!mbLoop_Running || mTask_Poll.IsCompleted)
                        {
                            mbLoop_Running = true;
                            mTask_Poll = Task.Run(Do_Polling);
                        }
                    }
                }
                else
                {
                    TimingLogger.OnMiscMessage(LogSource.USBXpressPolling, USB, "Stop");
                }
            }
        }


        /// <summary>
        /// Checking the flag and clearing mbLoop_Running under one lock means Update either sees
        /// the loop still running and lets it continue, or sees it ended and starts a new task.
        /// Without the lock, a restart made between the check and the exit could be lost.
        /// </summary>
        private bool Polling_Stopped()
        {
            lock (mPoll_Lock)
            {
                if (Is_Polling)
                {
                    return false;
                }
                mbLoop_Running = false;
                return true;
            }
        }

        private void Do_Polling()
        {
            while (true)
            {
                // While polling is skipped, the device is detached or the DUT is unknown, the loop
                // idles in 50 ms steps but still exits when stopped.
                if (USB.Skip_Polling > 0 || USB.Is_Attached == false || mGUIHelper.DUT_Identification_State != DUTIdentificationState.Known)
                {
                    if (Polling_Stopped())
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(50);
                    continue;
                }

                DateTime start = DateTime.Now;
                
                // Holding the device lock keeps Do_Poll from interleaving with Run_Batch_Actions
                // and other users of the device.
                using (USB.Lock())
                {
                    // Raises the device's polling counter while Do_Poll runs.
                    USB.In_Polling_Activity++;
                    TimingLogger.OnStartBatchProcess(LogSource.StatusControlHelper, USB, busy_only: true, suppress_events: true, editor_description: "Polling");
                    try
                    {
                        Do_Poll();
                    }
                    catch (Exception e)
                    {
                        // A failed poll is only logged, and polling continues on the next pass.
                        TimingLogger.OnMiscMessage(LogSource.USBXpressPolling, USB, e.Message);
                    }
                    finally
                    {
                        // The finally restores the counter and ends the log batch even when
                        // Do_Poll throws.
                        USB.In_Polling_Activity--;
                        TimingLogger.OnEndBatchProcess(USB);
                    }
                }

                // Sleeps for the rest of the interval. With Polling_Interval 500, a 120 ms poll
                // sleeps 380 ms, while a 450 ms poll gives 50 ms, which is raised to 100.
                int over_head = (int)DateTime.Now.Subtract(start).TotalMilliseconds;
                int sleep_time = this.Polling_Interval - over_head;
                sleep_time = Math.Max(mi_Sleep_Millis_MIN, sleep_time);

                System.Threading.Thread.Sleep(sleep_time);

                // Checked after the sleep, so the loop ends within one sleep of being stopped.
                if (Polling_Stopped())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the actions in order on a pool thread under one device lock and one log batch. A
        /// failing action does not stop the rest. Its exception text is collected only when
        /// show_exceptions_to_user is true and is otherwise dropped. The dialog is shown after the
        /// await, on the caller's context.
        /// </summary>
        protected async Task Run_Batch_Actions(string log_title, string error_title, bool show_exceptions_to_user, params Action[] actions)
        {
            HtmlStringBuilder error = new HtmlStringBuilder();

            await Task.Run(delegate
            {

                using (USB.Lock())
                {
                    TimingLogger.OnStartBatchProcess(LogSource.StatusControlHelper, USB, false, log_title);

                    try
                    {
                        foreach (Action action in actions)
                        {
                            try
                            {
                                action();
                            }
                            catch (Exception e)
                            {
                                if (show_exceptions_to_user == true)
                                {
                                    // Separates one exception's text from the next.
                                    if (error.Length > 0)
                                    {
                                        error.Append("<p/>");
                                    }
                                    error.Append(HtmlText.Encode(e.ToString_With_Cleaned_Stacktrace()));
                                }
                            }
                        }
                    }
                    finally
                    {
                        TimingLogger.OnEndBatchProcess(USB);
                    }
                }
            });

            // No dialog appears when every action succeeded or when errors were not collected.
            if (error.Length > 0)
            {
                MessageWindow.Do_Show_Error_Html_Dialog(HtmlFormatter.Wrap_In_Page(error.ToString(), 600, HtmlFormatter.Page_Style.Error), error_title, "");
            }
        }
    }
}
