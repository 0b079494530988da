using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Misc;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using DevExpress.Xpf.Editors;
using ExportSettingsOptions = Com.ValmeRix.Timing.Device.ExportSettingsOptions;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Windows
{
    public partial class DesignDebugWindow : Window
    {
        #region "Overrides / Event Handlers"

        /// <summary>
        /// Developer window that re-checks the design on every property change, shows
        /// register-write differences against the previous good check and, in insider mode,
        /// captures planner log messages until the window closes.
        /// </summary>
        public DesignDebugWindow(Device.WPF.CBPro.IPartWizardEngine wizard)
        {
            InitializeComponent();
            Wizard = wizard;           

            // In some cases, it may be desireable to have the checks and the exported text run on a "delay"
            // so that they don't run so frequently, esp. when the design is reloaded - which fires a lot of 
            // PropertyChanged events.
            Design.PropertyChanged += new PropertyChangedEventHandler(Design_PropertyChanged);
            this.Closed += new EventHandler(DesignDebugWindow_Closed);

            // Note: it would be best to ignore the design changes when logging is enable; however, that wouldn't
            // handle the case of a design change (import, etc).  Instead, unhook the logging when this window is
            // closed.

            // Listen to all log messages
            TimingLogger.AllMessages += TimingLogger_AllMessages;

            // Clear out any stale logging messages; aka Recalc Plan button was used.
            TimingLogger.RequestStart += TimingLogger_RequestStart;

            // Detect end of recalc.
            TimingLogger.RequestEnd += TimingLogger_RequestEnd;

            // Listen to protected change
            TimingAPI.ProtectedFeatureEnableChanged += TimingAPI_ProtectedFeatureEnableChanged;

            // Use SyncContext capture here
            Delayed_Check_Timer = new TimedProcessingDelayed(typeof(DesignDebugWindow).ToString() + "DCE", TimedProcessingDelayed.DurationFilter.Throttle, false, System.Threading.SynchronizationContext.Current);            

            // Suppress script errors in the browser
            UIUtils.Supress_Script_Errors(Export_Browser.Browser, true);

            // Do the design check right away
            var result = Design_Check();
            // Only an error-free check becomes the baseline, so the first diff after a failed
            // startup compares against an empty export.
            if (!result.Error_Detected)
            {
                Last_Design_Export = result.Export;
            }

            // Show the results
            Write_Diff_Log(Properties.Resources.Design_Debug_Startup_Info0 + result.Export + Properties.Resources.Design_Debug_Startup_Info1, true);

            // Update Last Check
            Update_Last_Check_Button();

            // Set window title
            this.Icon = ((SiAppEngine)MyApp.Engine).Icon;
            if (TimingAPI.Is_DevTool_Mode(Mode.Users.BW_Insider) == true)
            {
                this.Title = Design.Part_Name + " debugging - this tool leverages the BW knowledge " +
                    "of developers.  This tool is an internal tool for debugging Clock Builder Pro and " +
                    "should only be distributed at the direction of BW Application Support.";
            }
            else
            {
                this.Title = Design.Part_Name + " design debugging";
            }

            // The Binding tied to the layout version property failed on startup; manually bind it here.
            MyApp.Prefs.Design_Debug.Bind(this);

            // Bind the Diffs_Only control            
            Check_Diffs_Only.Bind(MyApp.Prefs.Design_Debug, DesignDebugWindowPrefs.Diffs_Only_Key);
            Check_Diffs_Only.EditValueChanged += Check_Diffs_Only_EditValueChanged;

            // Update the timing logger tab
            Update_Timing_Logger_Tab();

            // Update the view of debug elements
            Update_Debug_Elements();
        }

        /// <summary>
        /// Always read through Wizard so the window follows whatever design the wizard currently holds.
        /// </summary>
        private Device.Data.ISingleDeviceDesignWithPlan Design
        {
            get
            {
                return Wizard.Design_Common;
            }
        }

        

        // Feature enable changed
        private void TimingAPI_ProtectedFeatureEnableChanged(object sender, TimingAPI.ProtectedFeatureEnableChangedEventArgs e)
        {
            Update_Debug_Elements();
        }


        

        // Request starting
        private void TimingLogger_RequestStart(object sender, RequestStartingEventArgs e)
        {
            // Only framework-sourced requests clear the log and count as pending; other sources
            // would wipe messages the user is reading.
            if (e.Source != LogLocal)
            {
                return;
            }
            Logger_Control.Clear();
            // Incremented here and decremented on RequestEnd; nested or overlapping requests keep
            // the count above zero so messages are not filtered.
            Request_Pending++;
        }

        // Message
        private void TimingLogger_AllMessages(object sender, AllMessagesEventArgs e)
        {
            // Ignore all non-local logging
            if (e.Source != LogLocal)
            {
                return;
            }
                       
            // Ignore log messages for 2 seconds after the last request ended.  
            if (Request_Pending == 0)
            {
                // With no request pending, messages arriving within 2 seconds of the last request
                // end are dropped, e.g. one arriving 1.5 s after the end is ignored and one at 2.5
                // s is kept.
                TimeSpan elapsed = DateTime.Now.Subtract(Log_Request_End_Time);
                if (elapsed.TotalSeconds < 2.0)
                {
                    return;
                }
            }

            // Add to log.        
            var item = Logger_Control.Add(e.Message);
        }

        // Request ends
        private void TimingLogger_RequestEnd(object sender, RequestEndEventArgs e)
        {
            if (e.Source != LogLocal)
            {
                return;
            }
            Request_Pending--;
            Log_Request_End_Time = DateTime.Now;
        }

        // Design changed
        void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignore this property; I can't stop it from being set by the Design data loading process but it would be
            // nice to. It causes looping with the other clock repres's.
            if (e.PropertyName== nameof(Design.Current_Layout_Version))
            {
                return;
            }

            // The label update runs synchronously on the UI thread, while the heavier check is
            // throttled to at most one run per 500 ms through Delayed_Check_Timer.
            UIUtils.Run_On_UI_Thread_Sync(Export_Context_Changed);
            Delayed_Check_Timer.Do(TimeSpan.FromMilliseconds(500.0), new Action(Delayed_Exportable_Content_Evaluator), null);
        }



        // Window closed
        private void DesignDebugWindow_Closed(object sender, EventArgs e)
        {
            // Delayed_Check_Timer is disposed first so no delayed check fires after the handlers below are
            // removed.
            Delayed_Check_Timer.Dispose();
            Design.PropertyChanged -= new PropertyChangedEventHandler(Design_PropertyChanged);

            // TimingLogger and TimingAPI events are static, so without these removals they would
            // keep the closed window alive and keep invoking it.
            TimingLogger.AllMessages -= TimingLogger_AllMessages;
            TimingLogger.RequestStart -= TimingLogger_RequestStart;
            TimingLogger.RequestEnd -= TimingLogger_RequestEnd;

            // Stop listening to protected change
            TimingAPI.ProtectedFeatureEnableChanged -= TimingAPI_ProtectedFeatureEnableChanged;
        }

        // Diffs only changed - event
        private void Check_Diffs_Only_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Before the first successful diff there is nothing to re-render, so toggling the
            // option has no effect until a check produces one.
            if (Last_Diff_Design != null)
            {
                Last_Diff_Design.Options_Diffs_Only = MyApp.Prefs.Design_Debug.Diffs_Only;

                // Update write diffs.
                Write_Diff_Log(Last_Diff_Design.Export(), false);
            }
        }

        private void Button_Copy_Log_Click(object sender, RoutedEventArgs e)
        {
            Logger_Control.Copy_To_Clipboard(true);
        }

        // Copy
        private void Button_Copy_Write_Diff_Log_Click(object sender, RoutedEventArgs e)
        {
            // Copies whichever HTML was last displayed, whether a diff, an error message or the
            // startup text.
            UIUtils.Copy_HTML_To_Clipboard(Last_Export);
        }        

        // Manual recalc
        private async void Button_Recalc_Plan_Click(object sender, RoutedEventArgs e)
        {
            Logger_Control.Clear();
            UIUtils.Cursor_Busy();
            await Wizard.Recalc_Freq_Plan();
            // Not in a finally block, so if the recalculation throws the cursor stays busy.
            UIUtils.Cursor_Normal();
        }

        #endregion

        #region "Members"

        readonly Device.WPF.CBPro.IPartWizardEngine Wizard;

        // Time tracking
        readonly Misc.TimedProcessingDelayed Delayed_Check_Timer;
        string Last_Design_Export;
        /// <summary>
        /// Set after a failed check so the next good check redraws the diff even when its export
        /// equals the last baseline, replacing the error text on screen.
        /// </summary>
        bool Follow_On_Write_Diff_Required;
        int Check_Counter;

        Device.IO.Settings_Diff_Old_ViewModel Last_Diff_Design;
        string Last_Export;

        // Detect request pending/end times for CBPro datalogging
        const LogSource LogLocal = LogSource.ClockBuilderProFramework;
        /// <summary>
        /// Count of framework requests between RequestStart and RequestEnd; zero means idle and
        /// enables the 2-second quiet period.
        /// </summary>
        int Request_Pending;
        DateTime Log_Request_End_Time;

        #endregion

        #region "Methods"

        // Update Timing Logger Tab
        void Update_Timing_Logger_Tab()
        {
        }

        // Design Check and Export
        DesignCheck Design_Check()
        {
            try
            {
                var result = Design.Config.Check(false);
                // Any check error replaces the export with the joined error list, so error text
                // never becomes the diff baseline.
                if (result.Num_Errors > 0)
                {
                    return new DesignCheck { Error_Detected = true, Export = "Design check detected error(s): " + result.Errors().Join("|") + "." };
                }

                var export = Generate_Settings_Text();
                return new DesignCheck { Error_Detected = false, Export = export };
            }
            catch (Exception err)
            {
                // Captured before logging so the on-screen message carries the exception text and
                // code.
                var inner = err.ToMessageAndCodeString();
                App_Logger.Error(err, "Design check failed.");
                return new DesignCheck { Error_Detected = true, Export = "Design check detected error: " + inner + "." };
            }
        }

        /// <summary>
        /// These options fix the export format so consecutive dumps differ only where settings
        /// changed; altering any one makes the next diff show every line as changed.
        /// </summary>
        string Generate_Settings_Text()
        {
            ExportSettingsOptions options = new ExportSettingsOptions();

            // Change from UI
            options.Always_Include_Internal_Baseline_Patch_Writes = false;

            // Keep from UI
            options.Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true;
            options.Format = Misc.LineOutputFormat.Inline_Code_C_Macro;
            options.Include_Config_Load_Writes = false;
            options.Include_Header = false;
            options.Include_Internal = true;
            options.Mode = ExportRegistersModeID.Detailed_Paging_Safe_Ordered;
            options.Settings_Order = DUTSettingOrder.Ordered;

            options.Target = DeviceTarget.EVB;
            options.Setting_Name = SettingNameMode.Verbose;

            var result = Design.Export_Settings_Dump(options);
            return result;
        }



        // Write diff log
        void Write_Diff_Log(string export, bool export_is_completed_document)
        {
            if (export_is_completed_document == true)
            {
                // Only standalone text is wrapped; diff output from the view model is passed
                // through as already complete HTML.
                export = "<!DOCTYPE html><html><head>" + Strings.HTML_METATAG_WITHCHARSET + "</head><body>" + export + "</body></html>";
            }

            Last_Export = export;
            Copy_Write_Diffs.IsEnabled = true;
            Export_Browser.Browser.NavigateToString(export);
        }



        // Update last check time visibility label
        void Update_Last_Check_Button()
        {
            currentTime.Text = HelperDateTime.GetAMPM_Format(DateTime.Now);
        }

        // Update Debug Elements
        void Update_Debug_Elements()
        {
            if (TimingAPI.Is_DevTool_Mode(Mode.Users.BW_Insider) == true)
            {
                if (Design.Meta.Supports_Planner_Logging)
                {
                    TimingLogging.Visibility = Visibility.Visible;                    
                }
                else
                {
                    TimingLogging.Visibility = Visibility.Collapsed;                    
                }                
            }
            else
            {
                TimingLogging.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Runs from the throttle callback, possibly off the UI thread, so all UI work is posted
        /// with Run_On_UI_Thread_Async.
        /// </summary>
        void Delayed_Exportable_Content_Evaluator()
        {
            var result = Design_Check();
            Update_Timing_Logger_Tab();

            UIUtils.Run_On_UI_Thread_Async(() =>
            {
                Check_Counter++;
                Check_Count.Text = Check_Counter.ToString();
            });
            
            if (result.Error_Detected)
            {
                Follow_On_Write_Diff_Required = true;
                UIUtils.Run_On_UI_Thread_Async(() => Write_Diff_Log(result.Export, true));
                return;
            }

            // An unchanged export after a good check means nothing new to show.
            if (result.Export == Last_Design_Export && Follow_On_Write_Diff_Required == false)
            {
                // Async event, no longer relevant
                return;
            }

            Last_Diff_Design = new Device.IO.Settings_Diff_Old_ViewModel();
            Last_Diff_Design.Options_Is_Diffs_Report = false;
            Last_Diff_Design.Options_Header1_Text = "Old column is Cypress/BradeFen";
            Last_Diff_Design.Options_Header2_Text = "New column is your design";
            Last_Diff_Design.Options_Diffs_Only = MyApp.Prefs.Design_Debug.Diffs_Only;
            // A null baseline (no good check yet) is diffed as empty text, so every setting shows
            // as new.
            Last_Diff_Design.Generate(Last_Design_Export ?? "", result.Export ?? "");
            var diff = Last_Diff_Design.Export();
            // The baseline advances only after the diff is generated from the previous one.
            Last_Design_Export = result.Export;
            Follow_On_Write_Diff_Required = false;
            
            UIUtils.Run_On_UI_Thread_Async(() => Write_Diff_Log(diff, false));
        }


        // Update export content visibility
        void Export_Context_Changed()
        {
            Update_Last_Check_Button();            
        }

        #endregion

        [Serializable]
        public class DesignDebugWindowPrefs : WindowPrefs
        {
            public DesignDebugWindowPrefs()
            {
                // Defaults to showing differences only until a stored preference overrides it.
                Diffs_Only = true;
            }

            public static readonly string Diffs_Only_Key = "Diffs_Only";

            public bool Diffs_Only
            {
                get
                {
                    return base.Get_Value<bool>(Diffs_Only_Key);
                }
                set
                {
                    base.Set_Value(Diffs_Only_Key, value);
                }
            }
        }

        private class DesignCheck
        {
            public bool Error_Detected;
            public string Export;
        }
    }
}
