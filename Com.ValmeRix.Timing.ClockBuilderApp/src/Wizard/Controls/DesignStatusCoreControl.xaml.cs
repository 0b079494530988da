/*
 * Shows the wizard's design status in separate grids: the frequency plan state, the design rule
 * check result, and the estimated power and temperature. A DesignStatusControl parent calls Update
 * with a widget state that chooses which grids appear. The parent also supplies the design, any
 * plan exception, the wizard and the click mode. Calculating puts the plan grid into its
 * in-progress look until the next Update_Plan. Mouse-ups on the result grids raise Clicked with
 * the matching widget ID so the owner can react.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls {
    public partial class DesignStatusCoreControl : UserControl {
        /// <summary>
        /// Key of the style used for texts that act as links; FindResource throws if the key cannot
        /// be resolved.
        /// </summary>
        private const string Link_Style_Key = "Clickable_Text_Style";

        public class ClickedEventArgs : EventArgs {
            public WizardWidgetID Widget;
        }
        public event EventHandler<ClickedEventArgs> Clicked;

        private DesignStatusControl _parent;
        /// <summary>
        /// Read through the parent on each use, so it works only after Update has set _parent.
        /// </summary>
        private ISingleDeviceDesignWithPlan Design => _parent.Design;

        public DesignStatusCoreControl() {
            InitializeComponent();
            Grid_Done.MouseUp += Grid_Done_MouseUp;
            Grid_Power.MouseUp += Grid_Power_MouseUp;
            Grid_DRC.MouseUp += Grid_DRC_MouseUp;
            Power_Text.Style = (Style)FindResource(Link_Style_Key);
            DRC_Text.Style = (Style)FindResource(Link_Style_Key);
            // In the designer, the result grids show and the calculating grid is hidden so the
            // layout can be seen.
            if (UIUtils.Is_Design_Time(this)) {
                Grid_Done.Visibility = Grid_Power.Visibility = Visibility.Visible;
                Calculating_Grid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hides the result panel and removes the plan tooltip and cursor until Update_Plan runs
        /// again.
        /// </summary>
        /// <summary>The plan widget, where the calculation's progress shows.</summary>
        public FrameworkElement Status_Control { get { return Plan_Grid; } }

        public void Calculating() {
            Grid_Done.Visibility = Visibility.Collapsed;
            Calculating_Grid.Visibility = Visibility.Visible;
            Plan_Grid.ToolTip = null;
            Plan_Grid.Cursor = Cursors.None;
        }

        public void Update(DesignStatusControl parent, WizardWidgetState state) {
            // Must come first, since Design and every update method read through the parent.
            _parent = parent;
            // For a master design with outputs in profile, the plan summary is rebuilt first so
            // Update_Plan reads the fresh one.
            if (Design.Is_Master_And_Outputs_In_Profile)
                (Design as IMultiprofileDesignHelper).Recreate_Plan_Summary();

            // Example: PlanOnly shows just the plan grid (if the design has a planner), ErrorOnly
            // shows just the DRC grid, and All can show all three.
            if ((state == WizardWidgetState.All || state == WizardWidgetState.PlanOnly) && Design.Has_Planner) {
                Plan_Grid.Visibility = Visibility.Visible;
                Update_Plan();
            } else
                Plan_Grid.Visibility = Visibility.Collapsed;

            if (state == WizardWidgetState.ErrorOnly || state == WizardWidgetState.All) {
                Grid_DRC.Visibility = Visibility.Visible;
                Update_DRC();
            } else
                Grid_DRC.Visibility = Visibility.Collapsed;

            // Example: a master-mode design with a complete plan and power data still hides the
            // power grid.
            if (state == WizardWidgetState.All
                && Design.Plan != null
                && Design.Plan_Summary.State == FreqPlanState.PlanComplete
                && Design.Plan.Power != null
                && Design.Meta.Multiprofile_Mode != MultiprofileMode.Master) {
                Grid_Power.Visibility = Visibility.Visible;
                Update_Power();
            } else
                Grid_Power.Visibility = Visibility.Collapsed;
        }

        private void Grid_Done_MouseUp(object sender, MouseButtonEventArgs e) {
            OnClicked(WizardWidgetID.Plan);
        }
        private void Grid_Power_MouseUp(object sender, MouseButtonEventArgs e) {
            OnClicked(WizardWidgetID.Power);
        }
        private void Grid_DRC_MouseUp(object sender, MouseButtonEventArgs e) {
            OnClicked(WizardWidgetID.DRC);
        }

        /// <summary>
        /// Raises Clicked with the widget that was clicked; nothing happens when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnClicked(WizardWidgetID widget) {
            Clicked?.Invoke(this, new ClickedEventArgs() { Widget = widget });
        }

        private void Update_Plan() {
            Grid_Done.Visibility = Visibility.Visible;
            Calculating_Grid.Visibility = Visibility.Collapsed;
            // A plan exception takes priority over the summary state: the error icon and a tooltip
            // with the message are shown, and the method returns before the state switch.
            if (_parent.Plan_Exception != null) {
                Plan_Text.Text = "Plan Failed";
                Plan_OK_Image.SetVisible(false);
                Plan_Error_Image.SetVisible(true);
                Plan_Warning_Image.SetVisible(false);
                Plan_Grid.ToolTip = "The frequency plan could not be created:" + Environment.NewLine + Environment.NewLine
                    + _parent.Plan_Exception.Message + Environment.NewLine + Environment.NewLine
                    + "Click for details.";
                Plan_Grid.Cursor = Cursors.Hand;
                Plan_Text.Style = (Style)FindResource(Link_Style_Key);
                return;
            }

            bool ok = false;
            bool error = false;
            bool unknown = false;
            // A state not listed here leaves all three flags false, so no state icon shows; the
            // warning image is always hidden on this path.
            switch (Design.Plan_Summary.State) {
                case FreqPlanState.NoPlan:
                    unknown = true;
                    break;
                case FreqPlanState.PlanError:
                    error = true;
                    break;
                case FreqPlanState.PlanComplete:
                    ok = true;
                    break;
            }
            Plan_OK_Image.SetVisible(ok);
            Plan_Error_Image.SetVisible(error);
            Plan_Warning_Image.SetVisible(false);
            Plan_Unknown_Image.SetVisible(unknown);

            FreqPlanStateSummary summary = Design.Plan_Summary;
            // An empty summary clears the tooltip instead of showing a blank one.
            Plan_Grid.ToolTip = string.IsNullOrEmpty(summary.Summary) ? null : summary.Summary;
            Plan_Grid.Cursor = Cursors.Hand;
            // Tells the parent that a click now refers to the plan.
            _parent.Click_Mode = DesignStatusControl.ClickMode.Plan;
            Plan_Text.Style = (Style)FindResource(Link_Style_Key);
            Plan_Text.Text = summary.Label;
        }

        private void Update_DRC() {
            // Summarize gives the label, tooltip and icon; at most one of the four images below
            // becomes visible.
            DesignCheckResultSaved.ResultSummary summary = Design.Check_Result.Summarize(Design);
            DRC_Text.Text = summary.Label;
            Grid_DRC.ToolTip = summary.Tooltip;
            DRC_Pass_Image.SetVisible(summary.Icon == DesignCheckResultSaved.ResultSummaryIcon.OK);
            DRC_Info_Image.SetVisible(summary.Icon == DesignCheckResultSaved.ResultSummaryIcon.Info);
            DRC_Warning_Image.SetVisible(summary.Icon == DesignCheckResultSaved.ResultSummaryIcon.Warning);
            DRC_Error_Image.SetVisible(summary.Icon == DesignCheckResultSaved.ResultSummaryIcon.Error);
        }

        private void Update_Power() {
            EstimatedTemperatureStatus temp_status = Design.Plan.Power.Temp_Status;
            Temp_OK_Image.SetVisible(temp_status == EstimatedTemperatureStatus.OK);
            Temp_Error_Image.SetVisible(temp_status == EstimatedTemperatureStatus.OverMaxTemp);
            Temp_Warning_Image.SetVisible(temp_status == EstimatedTemperatureStatus.CloseToMaxTemp);
            // Each estimate becomes one line; one estimate is shown at font size 13, and two or
            // more at size 12.
            Power_Text.Text = string.Join(Environment.NewLine, Design.Plan.Power.Estimates.Select(estimate => estimate.ToCompactString()));
            Power_Text.FontSize = Design.Plan.Power.Estimates.Length == 1 ? 13 : 12;
            // The tooltip is built by the wizard's helper, so this method needs the parent's
            // Wizard as well.
            Power_Text.ToolTip = _parent.Wizard.Wizard_Helper.Create_Estimated_Power_Tooltip();
        }
    }
}
