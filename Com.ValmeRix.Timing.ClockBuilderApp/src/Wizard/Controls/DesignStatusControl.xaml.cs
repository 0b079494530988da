/*
 * Shows a wizard's design status through four status widgets, rotating to the next widget on each
 * update, and opens the plan report, power, check-result or exception windows when a widget is
 * clicked. The plan callbacks (Calculating, Plan_Calc_Error, Plan_Calc_Finished) and the refresh
 * triggers all lead to Update_Design_Status_And_Power. That method may run a full or limited
 * design check on a background task, picks a widget state from the plan summary and the check
 * result, then cross-fades to the next widget. Init must supply the wizard engine first; until
 * then Design is null and updates do nothing. Click_Mode and Plan_Exception, set by the plan
 * callbacks, decide what Show_Plan opens.
 */
using A;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.CBPro.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows.Documents;
using System.Windows.Input;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls
{
    public partial class DesignStatusControl : UserControl
    {
        /// <summary>
        /// Decides what a click on the plan widget does: Ignore does nothing, Plan opens the report
        /// window and Exception shows the stored plan exception.
        /// </summary>
        public enum ClickMode
        {
            Ignore = 0,
            Plan = 1,
            Exception = 2,
        }

        /// <summary>
        /// Chooses the design check run before a status update: DashboardCalc runs a full check,
        /// PageBalance a limited one and PlanCalc none.
        /// </summary>
        private enum State_Reason
        {
            DashboardCalc = 0,
            PageBalance = 1,
            PlanCalc = 2,
        }

        public ClickMode Click_Mode;

        /// <summary>
        /// The four status widgets; one is shown at a time and the shown one changes on each
        /// update.
        /// </summary>
        private DesignStatusCoreControl[] Widgets;

        /// <summary>
        /// Above zero while a design check is running; Refresh_DRC returns early during that time.
        /// </summary>
        private int Calculating_Busy_Async_Count;

        private int Fade_Duration = 250;

        private ModelessWindowTracker<DesignReportWindow> Report_Window_Tracker = new ModelessWindowTracker<DesignReportWindow>();

        private ModelessWindowTracker<EstimatedPowerWindow> Power_Window_Tracker = new ModelessWindowTracker<EstimatedPowerWindow>();

        /// <summary>
        /// Index of the widget to update and fade in; -1 means no update has happened yet.
        /// </summary>
        private int Active_Widget_Index = -1;

        /// <summary>
        /// Set when a design check starts. Refresh_DRC uses it to drop calls made within one second
        /// of it.
        /// </summary>
        private DateTime Last_Calc_Busy_End = DateTime.MinValue;

        public DesignStatusControl()
        {
            InitializeComponent();
            this.DRC_Window_Tracker = new ModelessWindowTracker<DesignCheckResultWindow>();
            // The order of this array is the order in which the widgets take turns being shown.
            this.Widgets = new DesignStatusCoreControl[] { this.Status_Widget_1, this.Status_Widget_2, this.Status_Widget_3, this.Status_Widget_4 };
            foreach (DesignStatusCoreControl widget in this.Widgets)
            {
                // All widgets start hidden; the first update fades one of them in.
                widget.Visibility = Visibility.Hidden;
                widget.Clicked += this.Core_Control_Clicked;
            }
            // The static locked-feature event is subscribed on load and unsubscribed on unload, so
            // the static event does not keep a reference to an unloaded control.
            this.Loaded += this.DesignStatusControl_Loaded;
            this.Unloaded += this.DesignStatusControl_Unloaded;
        }

        	///////////////////////////////////////////////////////////////////

        public Exception Plan_Exception { get; private set; }

        public ISingleDeviceDesignWithPlan Design
        {
            get
            {
                if (this.Wizard == null) return null;
                return this.Wizard.Design_Common;
            }
        }

        public ModelessWindowTracker<DesignCheckResultWindow> DRC_Window_Tracker { get; private set; }

        public IPartWizardEngine Wizard { get; private set; }

        /// <summary>
        /// Reads Wizard without a null check, so it can only be used after Init.
        /// </summary>
        private IPartWizardData Data { get { return this.Wizard.Wizard_Data; } }

        public void Init(IPartWizardEngine wizard) { this.Wizard = wizard; }

        /// <summary>
        /// Starts a plan calculation: clears any earlier exception, turns off plan clicks and shows
        /// the widget's calculating state without running a design check.
        /// </summary>
        public async Task Calculating()
        {
            this.Cursor = Cursors.Arrow;
            this.ToolTip = null;
            this.Plan_Exception = null;
            this.Click_Mode = ClickMode.Ignore;
            await this.Update_Design_Status_And_Power(true, State_Reason.PlanCalc);
        }

        /// <summary>
        /// Stores the exception and switches clicks to the exception dialog before the status is
        /// redrawn.
        /// </summary>
        public async Task Plan_Calc_Error(Exception ex)
        {
            this.Click_Mode = ClickMode.Exception;
            this.Plan_Exception = ex;
            await this.Update_Design_Status_And_Power(false, this.AlgSupport());
        }

        /// <summary>
        /// Clears the exception but leaves Click_Mode as it is.
        /// </summary>
        public async Task Plan_Calc_Finished()
        {
            this.Plan_Exception = null;
            await this.Update_Design_Status_And_Power(false, this.AlgSupport());
        }

        public async Task Update_Power()
        {
            await this.Update_Design_Status_And_Power(false, State_Reason.PlanCalc);
        }
        /// <summary>
        /// force_full_check true always runs a full check; otherwise AlgSupport picks limited or
        /// full, depending on whether the dashboard was visited.
        /// </summary>
        public async Task Run_DRC(bool force_full_check)
        {
            await this.Update_Design_Status_And_Power(false, force_full_check ? State_Reason.DashboardCalc : this.AlgSupport());
        }

        /// <summary>
        /// Runs a status redraw with no design check, on the UI thread. It is skipped while a check
        /// is running or within a second of the last check start.
        /// </summary>
        public void Refresh_DRC()
        {

            if (this.Calculating_Busy_Async_Count > 0) return;
            if (DateTime.Now.Subtract(this.Last_Calc_Busy_End).TotalSeconds < 1)
            {
                // This function can be called very frequently and results in excessive activity.
                // Ignore calls to this function if it was called recently.
                return;
            }
            UIUtils.Run_On_UI_Thread_Async(this.Run_DRC_Async);
        }

        /// <summary>
        /// async void so it can be passed as a fire-and-forget callback; exceptions are not
        /// returned to the caller.
        /// </summary>
        private async void Run_DRC_Async()
        {
            await this.Update_Design_Status_And_Power(false, State_Reason.PlanCalc);
        }

        public void Dismiss_Popup_Windows()
        {
            this.Report_Window_Tracker.Close_If_Open();
            this.Power_Window_Tracker.Close_If_Open();
            this.DRC_Window_Tracker.Close_If_Open();
        }

        public void Fade_Out(FrameworkElement element) { element.FadeOut(this.Fade_Duration); }

        public void Fade_In(FrameworkElement element) { element.FadeIn(this.Fade_Duration); }

        public void Show_Plan()
        {
            // A design without a planner always opens the report window, whatever Click_Mode says.
            switch (!this.Design.Has_Planner ? ClickMode.Plan : this.Click_Mode)
            {
                case ClickMode.Plan:
                    {
                        // A new report window is created and registered only when the tracker
                        // reports no registered window it could show.
                        if(!this.Report_Window_Tracker.Show_If_Registered())
                        { 
                            DesignReportWindow win = new DesignReportWindow(this.Design);
                            win.Owner = this.Wizard.Host_Window;
                            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            win.Show();
                            this.Report_Window_Tracker.Register(win);
                        }
                    }
                    break;
                case ClickMode.Exception:
                    // Shows the stored exception with stack traces, using localized message, title
                    // and button text.
                    MessageWindow.Do_Show_Ex_Stack_Traces_Dialog(LocRM.GetString("Plan_Exception_Message"), this.Plan_Exception, LocRM.GetString("Plan_Exception_Title"), LocRM.GetString("Plan_Exception_Show"), "");
                    break;
                default:
                    break;
            }
        }

        public void Show_Power()
        {
            if(!this.Power_Window_Tracker.Show_If_Registered())
            {
                EstimatedPowerWindow win = new EstimatedPowerWindow(this.Design);
                win.Owner = this.Wizard.Host_Window;
                // The wizard helper may supply a saved window size; when it returns null the
                // window keeps its default size.
                Size? wsize = this.Wizard.Wizard_Helper.Power_Window_Size();
                if (wsize != null) { win.Width = wsize.Value.Width; win.Height = wsize.Value.Height; }

                win.Show();
                this.Power_Window_Tracker.Register(win);
            }
        }

        public void Show_DRC()
        {
            // With no issues a summary window is shown instead of the check-result window.
            if (this.Design.Check_Result.Num_Issues() == 0)
            {
                CBProUIUtils.Show_No_DRCs_Window(this.Design);
            }
            else 
            { 
                if(!this.DRC_Window_Tracker.Show_If_Registered())
                {
                    DesignCheckResultWindow win = new DesignCheckResultWindow(this.Design);
                    win.Owner = this.Wizard.Host_Window;
                    win.Show();
                    this.DRC_Window_Tracker.Register(win);
                }
            }
        }
        ////////////////////////////////////////////////////////////////////
        private void DesignStatusControl_Loaded(object sender, RoutedEventArgs e)
        {
            TimingAPI.LockedFeatureEnableChanged += this.TimingAPI_LockedFeatureEnableChanged;
        }

        private void DesignStatusControl_Unloaded(object sender, RoutedEventArgs e)
        {
            TimingAPI.LockedFeatureEnableChanged -= this.TimingAPI_LockedFeatureEnableChanged;
        }

        /// <summary>
        /// Routes a widget click by widget ID; any other ID throws.
        /// </summary>
        private void Core_Control_Clicked(object sender, DesignStatusCoreControl.ClickedEventArgs e)
        {
            switch (e.Widget)
            {
                case WizardWidgetID.Plan:
                    this.Show_Plan();
                    break;
                case WizardWidgetID.DRC:
                    this.Show_DRC();
                    break;
                case WizardWidgetID.Power:
                    this.Show_Power();
                    break;
                default:
                    throw new Exception(LocDP.GetString("DesignStatusControl_14"));
            }
        }

        private async void TimingAPI_LockedFeatureEnableChanged(object sender, TimingAPI.LockedFeatureEnableChangedEventArgs e)
        {
            // A change in locked features can change the check result, so the check is rerun
            // (limited or full, per AlgSupport) once the wizard and its data exist.
            if (this.Wizard != null && this.Wizard.Wizard_Data != null) { await this.Run_DRC(false); }
        }

        /// <summary>
        /// Updates the widgets. algorithm_support picks the check to run first, and in_calculating
        /// shows the busy state and skips refreshing the report window.
        /// </summary>
        private async Task Update_Design_Status_And_Power(bool in_calculating, State_Reason algorithm_support)
        {
            if (this.Design != null)
            {
                switch (algorithm_support)
                {
                    case State_Reason.DashboardCalc:
                        await this.Run_Design_Check(false);
                        break;
                    case State_Reason.PageBalance:
                        await this.Run_Design_Check(true);
                        break;
                    default:
                        break;
                }

                DesignStatusCoreControl new_widget = null;
                // The first call only sets the index to 0, so no widget is faded out. Later calls
                // fade out the widget at the current index and advance the index with wraparound,
                // e.g. index 3 fades out Widgets[3], wraps to 0 and fades in Widgets[0].
                if (this.Active_Widget_Index == -1) { this.Active_Widget_Index = 0; }
                else
                {
                    new_widget = this.Widgets[this.Active_Widget_Index];
					if(++this.Active_Widget_Index == this.Widgets.Length)
					{
						this.Active_Widget_Index = 0;
					}
                }

                DesignStatusCoreControl old_widget = this.Widgets[this.Active_Widget_Index];
                // Ignored issues do not count; this flag can show all widgets before the dashboard
                // is visited.
                bool drc_issues = this.Design.Check_Result.Saved_Issues.Where(x => !x.Ignore).Any();

                // Widget state rules: a plan exception shows only the plan widget. A missing
                // summary shows all widgets once the dashboard is visited, otherwise only the
                // plan, and logs an error. A complete or failed plan shows all widgets if the
                // dashboard was visited or unignored issues exist. No plan shows all. Any other
                // plan state throws.
                WizardWidgetState? state = null;
                if (this.Plan_Exception != null) { state = WizardWidgetState.PlanOnly; }
                else if (this.Design.Plan_Summary == null)
                {
                    state = (this.Design.Wizard_Dashboard_Visited ? WizardWidgetState.All : WizardWidgetState.PlanOnly);
                    Logs.Log.Error("Unexpected case in DesignStatusControl.Update_Design_State");
                }
                else
                {
                    switch (this.Design.Plan_Summary.State)
                    {
                        case Com.ValmeRix.Timing.Device.FrequencyPlan.FreqPlanState.PlanComplete:
                            state = this.Design.Wizard_Dashboard_Visited ? WizardWidgetState.All : (drc_issues ? WizardWidgetState.All : WizardWidgetState.PlanOnly);
                            break;
                        case Com.ValmeRix.Timing.Device.FrequencyPlan.FreqPlanState.PlanError:
                            state = this.Design.Wizard_Dashboard_Visited ? WizardWidgetState.All : (drc_issues ? WizardWidgetState.All : WizardWidgetState.PlanOnly);
                            break;
                        case Com.ValmeRix.Timing.Device.FrequencyPlan.FreqPlanState.NoPlan:
                            state = WizardWidgetState.All;
                            break;
                        default:
                            throw new Exception(LocDP.GetString("DesignStatusControl_15"));
                    }
                }

                old_widget.Update(this, state.Value);

                if (in_calculating)
                {
                    old_widget.Status_Control.Visibility = Visibility.Visible;
                    old_widget.Calculating();
                    // The wizard decides, based on the current page, whether to show a modal busy
                    // indicator.
                    this.Wizard.Show_Modal_Plan_Calc_Busy_If_Requested_By_Page();
                }

                if (new_widget != null)
                {
                    // Fades out only while this control is visible; otherwise the widget is
                    // collapsed at once, with no animation.
                    if (this.Visibility == Visibility.Visible) { this.Fade_Out(new_widget); }
                    else { new_widget.Visibility = Visibility.Collapsed; }
                }

                this.Fade_In(old_widget);

                // The open report window is refreshed only after a finished update, not while a
                // calculation is starting.
                if (this.Report_Window_Tracker.Window != null && in_calculating == false)
                {
                    this.Report_Window_Tracker.Window.Update();
                }
            }
        }

        private async Task Run_Design_Check(bool limited_check)
        {
            // The counter and timestamp are set before the check starts, so a Refresh_DRC call
            // made while the check runs is dropped.
            this.Calculating_Busy_Async_Count++;
            this.Last_Calc_Busy_End = DateTime.Now;
            // Task.Run moves the check off the UI thread. The await resumes on the UI context, so
            // the counter decrement and the widget updates after it run on the UI thread.
            await Task.Run(() => this.Design.Check(DeviceTarget.CustomerVolatile, limited_check, false, true));
            this.Calculating_Busy_Async_Count--;
        }

        /// <summary>
        /// Returns a limited check (PageBalance) only when the wizard exists and its dashboard has
        /// not been visited; otherwise it returns a full check, including when Wizard is null.
        /// </summary>
        private State_Reason AlgSupport()
        {
            if (this.Wizard != null && !this.Wizard.Visited_Dashboard)
            {
                return State_Reason.PageBalance;
            }
            else return State_Reason.DashboardCalc;
        }

        ////////////////////////////////////////////////////////////////////
    }
}
