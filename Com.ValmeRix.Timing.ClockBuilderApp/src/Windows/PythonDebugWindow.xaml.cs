/*
 * Shows four HTML panes for the design a wizard is editing: a dump of the config variables, the
 * computed Python variables, the frequency-plan settings and a fixed simulator-log text. When a
 * pane's text changes between recalculations, the pane shows a diff of the old and new text. The
 * constructor links each Item_ID to a browser, a copy button and an HTML getter in Browser_Infos,
 * takes a first snapshot through Get_Questions into Comparisons, and subscribes to design, config,
 * plan and protected-feature events. Config changes and finished plans queue Recalc on
 * Recalc_Context, which collects the texts again, records any change in Comparisons and refreshes
 * the browsers on the UI thread. The Closed handler disposes the context and removes every
 * subscription the constructor added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Com.ValmeRix.Timing.Aardvark;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using static Com.ValmeRix.Timing.Device.PyDesign.PyCBProEngine;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Aardvark.ExpressionsVariables;
using Com.ValmeRix.Timing.Aardvark.PyExpressions;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.IO;
using DevExpress.Xpf.Core;
using Si533xLegacyFieldProgrammer;
using Com.ValmeRix.Timing.Device.OPN;
using DiffPlex.Wpf.Controls;

using Docking = DevExpress.Xpf.Docking;
using DXDialog = DevExpress.Xpf.Core.DXDialog;
using Com.ValmeRix.Timing.WPF.Controls;
using MessageBoxButton = Com.ValmeRix.Timing.WPF.Misc.MessageBoxButton;
using MessageBoxImage = Com.ValmeRix.Timing.WPF.Misc.MessageBoxImage;
using MessageBoxResult = Com.ValmeRix.Timing.WPF.Misc.MessageBoxResult;

using MessageBox = System.Windows.MessageBox;
using Table = A.SiTable;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Windows
{
    //*************************************************************************
    //* PythonDebugWindow
    //****

    //****
    /// <summary>
    /// A window that displays important python source code/variables from the
    /// current design.  In addition it shows what changed between recalculations.
    /// </summary>
    public partial class PythonDebugWindow : Window
    {
        //********************************************************************
        //* PythonDebugWindowPrefs
        //****

        //****
        /// <summary>
        /// Simple extended version of WindowPrefs which is serializable
        /// </summary>
        [Serializable]
        public class PythonDebugWindowPrefs : WindowPrefs
        {
            /// <summary>
            /// Key under which Diffs_Only is stored in the WindowPrefs value store; the constructor
            /// also uses it to bind the Diffs_Only checkbox.
            /// </summary>
            public static readonly string Diffs_Only_Key = "Diffs_Only";

            //****************************************************************
            //* PythonDebugWindowPrefs
            //****

            public PythonDebugWindowPrefs()
            {
                // Defaults to true; Comparison_Result_HTML and the checkbox handler copy this
                // value into DiffPlexHtmlBuilder.DiffIsOptional.
                Diffs_Only = true;
            }

            #region Properties

            /// <summary>
            /// Has no backing field: reads and writes go through the inherited Get_Value/Set_Value
            /// under Diffs_Only_Key, so binding and persistence see the same value.
            /// </summary>
            public bool Diffs_Only
            {
                get { return Get_Value<bool>(Diffs_Only_Key); }
                set { Set_Value(Diffs_Only_Key, value); }
            }

            #endregion

        }

        #region WebBrowser_Info

        /// <summary>
        /// One row of the pane table: the pane's Item_ID, its browser control, its copy button and
        /// the getter that produces its HTML.
        /// </summary>
        private class WebBrowser_Info
        {
            public PythonDebugWindow.Item_ID                ID;
            public WebBrowserControl                        WB;
            public Button                                   Button_Copy;
            public Func<string>                             Get_HTML;

            public WebBrowser_Info(Item_ID ID, WebBrowserControl WB, Button Button_Copy, Func<string> Get_HTML)
            {
                this.ID             = ID;
                this.WB             = WB;
                this.Button_Copy    = Button_Copy;
                this.Get_HTML       = Get_HTML;
            }
        }

        #endregion
        
        #region Other Classes
        
        /// <summary>
        /// One value per pane. IDs enumerates these values, so the dictionaries below get one entry
        /// each. A new value also needs a case in the Get_Questions switch and an entry in
        /// Browser_Infos, or it is never collected or displayed.
        /// </summary>
        internal enum Item_ID
        {
            Config,
            Computed_Checks,
            Computed_Frequency_Plan,
            Simulator_Log
        }

        /// <summary>
        /// Outcome of collecting one pane in a single pass: Question holds the produced text,
        /// Result holds error HTML instead.
        /// </summary>
        private class Question_Result
        {
            public string   Question;
            public string   Result;     // error text, null if the question was computed

            /// <summary>
            /// True means an error was recorded; an empty string counts the same as null.
            /// </summary>
            public bool Has_Result {
                get { return !string.IsNullOrEmpty(Result); }
            }
        }

        /// <summary>
        /// Per-pane state that persists across recalculations. Previous and cached text feed the
        /// diff, Error_Text overrides the display, and Comp_HTML keeps the last rendered diff.
        /// </summary>
        private class Comparison_Results
        {
            public string   Question_Previous;      // the question before the last change
            public string   Question_Cached;        // the latest question
            public string   Error_Text;             // null/empty if there is no error
            public string   Comp_HTML;              // null if not computed

            public bool Has_Question_Cached {
                get { return !string.IsNullOrEmpty(Question_Cached); }
            }

            public bool Has_Question_Previous {
                get { return !string.IsNullOrEmpty(Question_Previous); }
            }

            public bool Has_Error {
                get { return !string.IsNullOrEmpty(Error_Text); }
            }
        }

        /// <summary>
        /// Filled with a fresh entry for every Item_ID, so indexing by any ID never throws.
        /// </summary>
        private class IDs_Questions_Results : Dictionary<Item_ID, Question_Result>
        {
            public IDs_Questions_Results()
            {
                foreach ( var id in IDs )
                    this[id] = new Question_Result();
            }
        }

        /// <summary>
        /// Same pre-filling as IDs_Questions_Results, so Comparisons[id] is always present.
        /// </summary>
        private class IDs_Comparison_Results : Dictionary<Item_ID, Comparison_Results>
        {
            public IDs_Comparison_Results()
            {
                foreach ( var id in IDs )
                    this[id] = new Comparison_Results();
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// Source of the design; the Design property reads and casts Wizard.Design_Common on every
        /// access.
        /// </summary>
        readonly IPartWizardEngine      Wizard;
        /// <summary>
        /// Runs Recalc after the delay given by the event handlers; created from the constructor's
        /// synchronization context.
        /// </summary>
        readonly SyncContext            Recalc_Context;

        /// <summary>
        /// Incremented only by Update_Recalc_Count, which runs on the UI thread.
        /// </summary>
        int                             Recalc_Count = 0;
        /// <summary>
        /// Builder created by the most recent Comparison_Result_HTML call; stays null until the
        /// first diff is built.
        /// </summary>
        DiffPlexHtmlBuilder             Diff_Builder = null;

        /// <summary>
        /// Order here is the order in which Update_UI_From_Comparison_Questions refreshes the
        /// panes.
        /// </summary>
        WebBrowser_Info[]               Browser_Infos;

        /// <summary>
        /// Shared state read by the UI refresh and written by Recalc and
        /// Update_Comparison_Questions.
        /// </summary>
        IDs_Comparison_Results          Comparisons = null; 

        #endregion

        //********************************************************************
        //* PythonDebugWindow
        //****

        //****
        /// <param name="wizard">The wizard that is being used by the app to edit/configure
        /// a single design.</param>
        public PythonDebugWindow(IPartWizardEngine wizard)
        {
            InitializeComponent();

            Wizard = wizard;
            
            Icon    = MyApp.Engine.Icon;
            Title = Design.Part_Name + " Design Debug";

            // Each of these subscriptions is removed again in DesignDebugWindow_Closed.
            Design.PropertyChanged += Design_PropertyChanged;
            Design.Config.PropertyChanged += Config_PropertyChanged;
            Design.FreqPlanCalculated += Design_FreqPlanCalculated;
            Closed += DesignDebugWindow_Closed;
            
            TimingAPI.ProtectedFeatureEnableChanged += TimingAPI_ProtectedFeatureEnableChanged;

            // Captures SynchronizationContext.Current, so the window has to be constructed on the
            // UI thread for queued work to reach it.
            Recalc_Context = new SyncContext(typeof(DesignDebugWindow).ToString( ) + ": ZZ", SyncContext.ThreadingModels.UI, false, System.Threading.SynchronizationContext.Current);
            
            Browser_Infos = new [] {
                new WebBrowser_Info(Item_ID.Config,                  Browser_Input,                 Button_Copy_Input,      Get_Config_HTML),
                new WebBrowser_Info(Item_ID.Computed_Checks,         Browser_Output,                Button_Copy_Output,     Get_Computed_Checks_HTML),
                new WebBrowser_Info(Item_ID.Computed_Frequency_Plan, Browser_Settings,              Button_Copy_Settings,   Get_Frequency_Plan_HTML),
                new WebBrowser_Info(Item_ID.Simulator_Log,           Browser_Log,                   Button_Copy_Log,        Get_Simulator_Log_HTML)
            };

            // Script errors are suppressed in every pane's browser before any HTML is loaded.
            foreach ( var item in Browser_Infos )
                UIUtils.Supress_Script_Errors(item.WB.Browser, true);

            // First snapshot: each pane stores its text or error, but has no previous text yet, so
            // nothing is diffed until a later Recalc sees a change.
            var new_questions = Get_Questions();

            Comparisons = new IDs_Comparison_Results();
            foreach ( var id in IDs )
            {
                Comparisons[id].Error_Text      = new_questions[id].Result;
                Comparisons[id].Question_Cached = new_questions[id].Question;
            }
            Update_UI_From_Comparison_Questions();
            Update_Last_Update_Time();
            
            // Window prefs are bound first, then the checkbox is bound to the same Diffs_Only key,
            // and its change handler is attached last.
            MyApp.Prefs.Design_Debug.Bind(this);
            Check_Diffs_Only.Bind(MyApp.Prefs.Design_Debug, PythonDebugWindowPrefs.Diffs_Only_Key);
            Check_Diffs_Only.EditValueChanged += Check_Diffs_Only_EditValueChanged;

            // Applies the current protected-feature state once here; the TimingAPI event keeps it
            // up to date afterwards.
            Update_Protected_Feature_Visibility();
        }

        #region Properties

        /// <summary>
        /// Ordinary C# cast on every access, so it throws InvalidCastException if the wizard's
        /// design does not implement this interface.
        /// </summary>
        IPySingleDeviceDesignWithPlan Design {
            get { return (IPySingleDeviceDesignWithPlan)Wizard.Design_Common; }
        }

        /// <summary>
        /// All Item_ID values, used to drive every per-pane loop in this class.
        /// </summary>
        internal static IEnumerable<Item_ID> IDs {
            get { return EnumUtils.Get_Values<Item_ID>( ); }
        }
        #endregion

        //********************************************************************
        //* Event Handlers
        //****

        #region Events_Design,Config

        #region TimingAPI_ProtectedFeatureEnableChanged

        //****
        /// <summary>
        /// Protected feature enable has changed.  The primary action we want to take
        /// is to make certain features visible or not
        /// </summary>
        void TimingAPI_ProtectedFeatureEnableChanged(object sender, TimingAPI.ProtectedFeatureEnableChangedEventArgs e)
        {
            // Re-evaluates which panes are shown.
            Update_Protected_Feature_Visibility( );
        }

        #endregion

        #region Design_PropertyChanged

        //****
        /// <summary>
        /// Design which implements IPySingleDeviceDesignWithPlan has 
        /// changed.
        /// </summary>
        void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Only logs the change; Status changes and changes made while the plan is being
            // computed are not logged.
            if ( e.PropertyName == "Status" || Design.Computing_Frequency_Plan )
                return; // Ignore

            // This handler only logs; it never triggers a recalculation.
            App_Logger.Log("Design_PropertyChanged: {0}", e.PropertyName);
        }

        #endregion

        #region Config_PropertyChanged

        //****
        /// <summary>
        /// Design Config has changed.  Calculate freq plan if not alread.  Show feedback indicators.
        /// </summary>
        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            App_Logger.Log("Config_PropertyChanged: {0}", e.PropertyName);

            // All changes this item are to update the "need to recalc" indicator
            UIUtils.Run_On_UI_Thread_Sync(Update_Needs_Recalc_Indicator);

            // Recalc checks the same condition and would return at once, so no recalculation is
            // queued while the plan is busy or already due.
            if ( Design.Computing_Frequency_Plan || Design.Plan_Needs_Calc_Due_To_Config_Change )
            {
                App_Logger.Log("Config_PropertyChanged: Config changed but plan already calculating, aborting");
                return;
            }

            // Asks Recalc_Context to run Recalc after a 500 ms delay.
            Recalc_Context.Invoke_Enqueue(TimeSpan.FromMilliseconds(500), Recalc, null);
        }

        #endregion

        #region Design_FreqPlanCalculated

        //****
        /// <summary>
        /// Freq Plan was calculated
        /// </summary>
        private void Design_FreqPlanCalculated(object sender, EventArgs e)
        {
            App_Logger.Log("Design_FreqPlanCalculated");    
            // A finished plan queues the same delayed Recalc as a config change does, so the panes
            // pick up the new plan values.
            Recalc_Context.Invoke_Enqueue(TimeSpan.FromMilliseconds(500), Recalc, null);
        }

        #endregion

        #region DesignDebugWindow_Closed

        //****
        /// <summary>
        /// Window is being closed
        /// </summary>
        void DesignDebugWindow_Closed(object sender, EventArgs e)
        {
            // The recalc context is disposed first, then every event subscription the constructor
            // added is removed.
            Recalc_Context.Dispose( );

            Design.PropertyChanged -= Design_PropertyChanged;
            Design.Config.PropertyChanged -= Config_PropertyChanged;
            Design.FreqPlanCalculated -= Design_FreqPlanCalculated;

            TimingAPI.ProtectedFeatureEnableChanged -= TimingAPI_ProtectedFeatureEnableChanged;
        }

        #endregion

        #endregion
        
        #region Events FOr Controls

        #region Check_Diffs_Only_EditValueChanged

        //****
        /// <summary>
        /// Diff check box was clicked
        /// </summary>
        private void Check_Diffs_Only_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // With no builder yet, no diff has been built and there is nothing to re-render; the
            // pref is read again the next time Comparison_Result_HTML creates a builder.
            if ( Diff_Builder != null )
            {
                Diff_Builder.DiffIsOptional = MyApp.Prefs.Design_Debug.Diffs_Only;

                // Rebuilds every pane's diff so the new Diffs_Only setting takes effect at once.
                Update_Comparison_Questions( );
            }
        }

        #endregion

        #region Button_Copy_Input_Click

        //****
        /// <summary>
        /// User has clicked on copy input variables copty pbox
        /// </summary>
        private void Button_Copy_Input_Click(object sender, RoutedEventArgs e)
        {
            // Each copy button copies the contents of its own pane's browser.
            Browser_Input.Copy_To_Clipboard( );
        }

        #endregion

        #region Button_Copy_Output_Click

        //****
        /// <summary>
        /// User has clicked on copy output variables copty pbox
        /// </summary>
        private void Button_Copy_Output_Click(object sender, RoutedEventArgs e)
        {
            Browser_Output.Copy_To_Clipboard( );
        }

        #endregion

        #region Button_Copy_Settings_Click

        //****
        /// <summary>
        /// User has clicked on copy settings copty pbox
        /// </summary>
        private void Button_Copy_Settings_Click(object sender, RoutedEventArgs e)
        {
            Browser_Settings.Copy_To_Clipboard( );
        }

        #endregion

        #region Button_Copy_Log_Click

        //****
        /// <summary>
        /// User has clicked on copy log copty pbox
        /// </summary>
        private void Button_Copy_Log_Click(object sender, RoutedEventArgs e)
        {
            Browser_Log.Copy_To_Clipboard( );
        }

        #endregion

        #region Button_Recalc_Plan_Click

        //****
        /// <summary>
        /// User has clicked the recalc plan button
        /// </summary>
        private async void Button_Recalc_Plan_Click(object sender, RoutedEventArgs e)
        {
            // Clears the log pane before the plan is recalculated.
            Browser_Log.Browser.NavigateToString("<p> </p>");

            UIUtils.Cursor_Busy( );
            // The cursor stays busy for the whole awaited recalculation. The design then raises
            // FreqPlanCalculated, whose handler queues Recalc.
            await ((IPartWizardEngineBaggage)Wizard).Recalc_Freq_Plan( );
            UIUtils.Cursor_Normal( );
        }

        #endregion
        #endregion
        
        //********************************************************************
        //* Worker Methods
        //****

        #region Update_Comparison_Questions

        //****
        /// <summary>
        /// Updates the comparison questions for all items (so that the Diffs_Only
        /// checkbox will act correctly).
        /// </summary>
        private void Update_Comparison_Questions()
        {
            // Recomputes diffs only; the cached and previous texts stay as they are.
            foreach ( var id in IDs)
            {
                var cr = Comparisons[id];
                // A pane gets a diff only if it has an earlier text to compare with and no current
                // error.
                if ( cr.Has_Question_Previous && !cr.Has_Error )
                    cr.Comp_HTML = Comparison_Result_HTML(cr.Question_Previous, cr.Question_Cached);
            }

            // Browser controls must be updated on the UI thread, so the refresh is posted there.
            UIUtils.Run_On_UI_Thread_Async(Update_UI_From_Comparison_Questions);
        }

        #endregion

        #region Recalc

        //****
        /// <summary>
        /// Recalcs everything
        /// </summary>
        private void Recalc()
        {
            App_Logger.Log("PythonDebugWindow.Recalc");

            // Skips the pass while the plan is computing or waiting on a config change;
            // FreqPlanCalculated queues another Recalc later.
            if ( Design.Computing_Frequency_Plan || Design.Plan_Needs_Calc_Due_To_Config_Change )
            {
                App_Logger.Log("Config_PropertyChanged: Config changed but plan already calculating, aborting");
                return;
            }

            // Collecting the texts comes first, because it may bring the plan's Python variables
            // up to date.
            var new_questions = Get_Questions();
            
            // Counts every pass that gets past the guard, even one where no text changed.
            UIUtils.Run_On_UI_Thread_Async(Update_Recalc_Count);

            foreach ( var id in IDs )
            {
                var current_questions = Comparisons[id];
                var new_result = new_questions[id];

                // An error replaces only the error text. The cached and previous texts and
                // Comp_HTML are kept, so the last diff comes back once the error clears.
                if ( new_result.Has_Result )
                    // Always overrwrite the displayed error/result text
                    current_questions.Error_Text = new_result.Result;
                else
                {
                    // Clearing the error means the pane shows its text or diff again.
                    current_questions.Error_Text = "";
                    // With no cached text yet, the new text just becomes the cache and no diff is
                    // built.
                    if ( current_questions.Has_Question_Cached )
                    {
                        // Example: cached "A" and new "B" give previous "A", cached "B" and a diff
                        // of A against B. If "B" arrives again, nothing changes and the diff stays
                        // on screen.
                        if ( current_questions.Question_Cached != new_result.Question )
                        {
                            // diff between old "cache" and new "new_result"
                            current_questions.Question_Previous = current_questions.Question_Cached;
                            current_questions.Question_Cached   = new_result.Question;
                            current_questions.Comp_HTML = Comparison_Result_HTML(current_questions.Question_Previous, current_questions.Question_Cached);
                        }
                    }
                    else
                        current_questions.Question_Cached = new_result.Question;
                }
            }

            // Posted to the UI thread because Recalc may run off it.
            UIUtils.Run_On_UI_Thread_Async(Update_UI_From_Comparison_Questions);
        }

        #endregion

        #region Get_Questions

        /// <summary>
        /// Collects the current HTML for every pane. Each pane gets either its text in Question or
        /// an error message in Result, never both.
        /// </summary>
        private IDs_Questions_Results Get_Questions()
        {
            var new_is_empty                                        = new IDs_Questions_Results();

            // Recomputes the plan if its Python variables are stale, so the getters below read
            // current values.
            Design.Compute_Freq_Plan_If_Py_Vars_Out_Of_Date( );

            // Checks the config before any pane is read; the argument passed here is false.
            var config_check    = Design.Config.Check(false);

            // Any config error gives every pane the same message listing the errors, and no pane
            // text is collected.
            if ( config_check.Num_Errors > 0 )
            {
                foreach ( var id in IDs )
                    new_is_empty[id].Result = "Error checking config: " + config_check.Errors().String_With_Delimiter(", ") + "<p style=\"color:red;\">Cannot check config and plan until errors are resolved</p>";

                return new_is_empty;
            }

            // Each pane is tried on its own, so a failure in one pane does not stop the others.
            foreach ( var item in IDs )
            {
                try
                {
                    string question;

                    switch ( item )
                    {
                        case Item_ID.Config:                    question = Get_Config_HTML(); break;
                        case Item_ID.Computed_Checks:           question = Get_Computed_Checks_HTML(); break;
                        case Item_ID.Computed_Frequency_Plan:   question = Get_Frequency_Plan_HTML(); break;
                        case Item_ID.Simulator_Log:             question = Get_Simulator_Log_HTML(); break;
                        // An unhandled Item_ID lands in the catch below and becomes that pane's
                        // error text.
                        default: throw new NotSupportedException( );
                    }

                    new_is_empty[item].Question = question;
                }
                catch ( Exception ex )
                {
                    // Logs the exception and puts its description into red error HTML for this
                    // pane only.
                    App_Logger.Error(ex, "Error in getting {0}", item);
                    var desc = ex.Description( );
                    new_is_empty[item].Result = "<p style=\"color:red;\">Error setting up. " + desc + " no results are available for this area.";
                }
            }

            return new_is_empty;
        }

        #endregion
        
        #region Get_Design_Dump

        /// <summary>
        /// Builds the same all-variables OPN export as Get_Config_HTML.
        /// </summary>
        private string Get_Design_Dump()
        {
            var export_options = new ExportOptions( ) { Target = DeviceTarget.OPN,
                                                        Type   = ExportType.All_Variables };

            return Design.Export_Variables_Dump(export_options);
        }

        #endregion

        #region Update

        #region Update_Needs_Recalc_Indicator

        //****
        /// <summary>
        /// Just change TextBlock_Last_Update_Time
        /// </summary>
        private void Update_Needs_Recalc_Indicator( )
        {
            // Showing the need for a recalculation only means refreshing the last-update
            // timestamp.
            Update_Last_Update_Time( );
        }

        #endregion

        #region Update_Recalc_Count

        //****
        /// <summary>
        /// Just change TextBlock_Recalc_Count
        /// </summary>
        private void Update_Recalc_Count()
        {
            // Pre-increment, so the first pass shows 1.
            TextBlock_Recalc_Count.Text = (++Recalc_Count).ToString( );
        }

        #endregion

        #region Update_Last_Update_Time

        //****
        /// <summary>
        /// Just change TextBlock_Last_Update_Time
        /// </summary>
        private void Update_Last_Update_Time()
        {
            // Uses the log timestamp format from the shared DateTime extension.
            TextBlock_Last_Update_Time.Text = DateTime.Now.Log_Timestamp_ToString( );
        }

        #endregion

        #region Update_UI_From_Comparison_Questions

        //****
        /// <summary>
        /// Changes UI for all boxes from questions array
        /// </summary>
        private void Update_UI_From_Comparison_Questions()
        {
            // Pane choice: a stored diff when there is no error, otherwise the error text if there
            // is one, otherwise the plain cached text.
            foreach ( var item in Browser_Infos )
            {
                var current_questions = Comparisons[item.ID];

                string updated_static_html;

                // The stored diff is used as is, since Comparison_Result_HTML already returns a
                // full document.
                if ( !current_questions.Has_Error && !string.IsNullOrEmpty(current_questions.Comp_HTML) )
                    updated_static_html = current_questions.Comp_HTML;
                else
                {
                    string html;
                    if ( !current_questions.Has_Error )
                        html = current_questions.Question_Cached;
                    else
                        html = current_questions.Error_Text;

                    // Plain text and error text are wrapped in a paragraph; a null text gives an
                    // empty paragraph.
                    updated_static_html = "<p> " + html + "</p>";
                }

                item.WB.Browser.NavigateToString(updated_static_html);
                // Copy buttons are enabled after the first refresh, once every pane has content.
                item.Button_Copy.IsEnabled = true;
            }
        }

        #endregion

        #region Update_Protected_Feature_Visibility

        private void Update_Protected_Feature_Visibility()
        {
            // The Diff_Viewer protected feature shows or hides the log, output and settings
            // document panes together.
            UIUtils.Set_Visible(TimingAPI.Is_Enabled(ProtectedFeatures.Diff_Viewer), HtmlDocument_Log, HtmlDocument_Output, HtmlDocument_Settings);
        }

        #endregion

        #endregion

        #region Methods Related to Getting The Questions (Html Results / Errors)

        #region Get_Config_HTML

        /// <summary>
        /// Config pane: dump of all design variables, exported for the OPN target.
        /// </summary>
        private string Get_Config_HTML()
        {
            var export_options = new ExportOptions( ) { Target = DeviceTarget.OPN,
                                                        Type   = ExportType.All_Variables };

            return Design.Export_Variables_Dump(export_options);
        }

        #endregion

        #region Get_Computed_Checks_HTML

        private string Get_Computed_Checks_HTML()
        {
            // Gives null when there is no plan yet. That pane then has no cached text, and its
            // first real text becomes the cache without a diff.
            return Design.Plan?.Py.Vars.As_Table().Output_Format_String(Table.OutputFormat.HTML_Body);
        }

        #endregion

        #region Get_Frequency_Plan_HTML

        private string Get_Frequency_Plan_HTML()
        {
            var plan = Design.Plan;
            // Settings table as an HTML body, or null when no plan exists.
            return plan?.Settings_As_Table().Output_Format_String(Table.OutputFormat.HTML_Body);
        }

        #endregion

        #region Get_Simulator_Log_HTML

        private string Get_Simulator_Log_HTML()
        {
            // Always the same text, so this pane never changes between passes and never shows a
            // diff.
            return "No simulator running";        
        }

        #endregion

        #endregion

        #region HTML , , , ,

        #region Comparison_Result_HTML

        //****
        /// <summary>
        /// Generates the html for comparing one result against another.
        /// </summary>
        private string Comparison_Result_HTML(string text_a, string text_b)
        {
            // A new builder is made for each comparison, so it always uses the current Diffs_Only
            // pref; the field keeps it for the checkbox handler.
            Diff_Builder = new DiffPlexHtmlBuilder();

            // Whitespace markers are turned off here, WhiteSpaceString is set to two underscores
            // and TabString to empty.
            Diff_Builder.AddShowWhiteSpaceUtil  = false;
            Diff_Builder.WhiteSpaceString       = "__";
            Diff_Builder.TabString              = "";
            Diff_Builder.DiffIsOptional      = MyApp.Prefs.Design_Debug.Diffs_Only;

            // text_a is the earlier text and text_b the newer one; the returned document renders
            // the difference between them.
            Diff_Builder.Update_Text_Boxes(text_a, text_b);

            return Diff_Builder.Create_Document();
        }

        #endregion


        #endregion
    }
}
