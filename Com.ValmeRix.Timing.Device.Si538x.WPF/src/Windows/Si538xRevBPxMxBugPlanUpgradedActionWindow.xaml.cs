/*
 * Offers a choice of frequency plans that work around a Rev B/P1/M1 rate divider bug, then writes
 * the chosen plan back into the shared design. The constructor stores the caller's old plan and
 * the design's current plan. Once the window loads, Compute_Plans reruns the design's plan
 * calculation twice on a background thread: first with the workaround flag cleared, then for Rev
 * D. Each result goes into the same plans dictionary, and the action buttons stay disabled until
 * both runs finish. Each button copies one stored plan and a revision into the design and records
 * an Action; a Closed handler restores the incoming state whenever the Action is still CancelOpen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Extensions;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    /// <summary>
    /// Interaction logic for Si538xRevBPxMxBugPlanUpgradedActionWindow.xaml
    /// </summary>
    public partial class Si538xRevBPxMxBugPlanUpgradedActionWindow : SiWindow
    {
        #region "Constructor"
        /// <summary>
        /// The design's Plan at this moment becomes the FullFixRevB entry, and it is also the plan
        /// a Cancel restores; old_plan is kept only as the Original entry.
        /// </summary>
        public Si538xRevBPxMxBugPlanUpgradedActionWindow(Si538xDesign design, Si538xFreqPlan old_plan)
        {
            InitializeComponent();

            _design = design;

            _plans[Si538xRevBDivBugPlanType.Original]          = old_plan;
            _plans[Si538xRevBDivBugPlanType.FullFixRevB]    = design.Plan;

            Label_Title.Content = Title = this._design.Part_Name + " Partial Workaround";

            Icon = SiApp.Engine.Icon;

            // The text is chosen by how many PLLs the device metadata reports as available: one or
            // fewer gives the first text.
            this._divider_desc = (design.Meta.Num_PLLs_Avail <= 1) ? "it has a default configuration guaranteed not to trigger the bug" : "Si5382/Si5386 has only **one** PLL";


            string markup = "**Description:**\nSi538x devices REV B/P1/M1 have an internal rate divider bug that can permanently damage the device under certain conditions:\n";
                markup += "  - output frequency below 5 MHz;\n";
                markup += "  - input/output divide ratio greater than 128.\n\n";
                markup += "Even if output frequency of **Si538x** is greater than 5 MHz, it is recommended to set divide ratio less than 128.\n\n";
                markup += "It is possible to automatically update the frequency plan: slightly suboptimal choice of dividers.";

            Document_Description.Mode = DynamicFlowDocument.ContentMode.HTML;
            Document_Description.Markup = markup;

            // Starts as CancelOpen, so any close without an action button, such as the title bar
            // close, counts as a cancel both here and for the caller reading Action.
            Action = PlanRecalcAction.CancelOpen;
            Loaded += Window_Loaded;

            // Compute_Plans leaves the design on Rev D, so a Cancel, however the window closes,
            // puts back the plan, revision and workaround flag the design came in with.
            var revision = design.Device_Revision;
            // Captured before Loaded can run Compute_Plans, which clears this flag and switches
            // the revision to D.
            var avoid_bug = design.Config.Misc.Avoid_RevB_Px_Mx_Bug;
            Closed += delegate
            {
                // Any other Action means a button has already written its choice into the design,
                // so nothing is restored.
                if (Action != PlanRecalcAction.CancelOpen) return;
                _design.Plan = _plans[Si538xRevBDivBugPlanType.FullFixRevB];
                _design.Device_Revision = revision;
                _design.Config.Misc.Avoid_RevB_Px_Mx_Bug = avoid_bug;
            };
        }
        #endregion

        #region "Public properties"

        public PlanRecalcAction Action { get; private set; }

        #endregion

        #region "Event handlers"
        /// <summary>
        /// The await resumes on the UI thread, which is why the buttons and cursor can be touched
        /// afterwards. If the computation throws, the error is shown and the window closes as a
        /// cancel, which triggers the restore in the Closed handler.
        /// </summary>
        private async void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            try
            {
                UIUtils.Cursor_Busy();
                Panel_Buttons.IsEnabled = false;

                // Compute_Plans changes _design off the UI thread; the disabled buttons keep every
                // handler from reading the design or the plans dictionary until both plans exist.
                await Task.Run( () => 
                {                        
                    // Calculate Rev B and Rev D frequency plans;
                    Compute_Plans();
                } );

                Panel_Buttons.IsEnabled = true;
                UIUtils.Cursor_Normal();
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("A problem occured when attempting to recalculate " + _design.Part_Name + " frequency plan.", ex);
                this.Close_With_Action(PlanRecalcAction.CancelOpen);
            }
        }

        /// <summary>
        /// The report receives the whole dictionary, which holds all four plan types by the time
        /// this button is enabled.
        /// </summary>
        private void Button_More_Info_Click(Object sender, RoutedEventArgs e)
        {
            new SimpleHtmlWindow()
            {
                Owner                   = this,
                WindowStartupLocation   = WindowStartupLocation.CenterOwner,
                Width                   = 950,
                Height                  = 690,
                Title                   = this._design.Part_Name + " Rev B/M/P1 Workaround Report",
                Default_Filename        = this._design.Other_Filename + "_Si538x_Rev_B_Workaround_Report.html",
                Html                    = Create_Report_Html()
            }.ShowDialog();
        }

        private void Button_No_Fix_Click(Object sender, RoutedEventArgs e)
        {
            var result = MessageWindow.Do_Show_Html_Dialog(  MessageWindow.MessageButtons.OKCancel, DialogPictureID.Help, 
                                                                        "No workaround", 
                                                                        "- continue with original plan using current revision, or<br/>" +
                                                                        "- cancel frequency plan calculation",
                                                                        "" );


            // Any result other than OK leaves the window open with the design unchanged.
            if (result == MessageWindow.ResultID.OK)
            {
                // This plan was computed with the workaround flag cleared, under the revision the
                // design came in with.
                _design.Plan         = _plans[Si538xRevBDivBugPlanType.DitherFixOnly];
                _design.Device_Revision = Si538xDeviceRevision.B;
                _design.Config.Misc.Avoid_RevB_Px_Mx_Bug = false ;
                this.Close_With_Action(PlanRecalcAction.PromptToSave);
            }
        }
        private void Button_Fix_RevD_Click(Object sender, RoutedEventArgs e)
        {
            // Avoid_RevB_Px_Mx_Bug stays as Compute_Plans left it, false, matching the conditions
            // the Rev D plan was computed under.
            _design.Plan = _plans[Si538xRevBDivBugPlanType.FullFixRevD];
            _design.Device_Revision      = Si538xDeviceRevision.D;
            this.Close_With_Action(PlanRecalcAction.PromptToSave);
        }
        private void Button_Fix_RevB_Click(Object sender, RoutedEventArgs e)
        {
            // This is the plan the design held when the window opened, now paired with Rev B and
            // the workaround flag set.
            _design.Plan                 = _plans[Si538xRevBDivBugPlanType.FullFixRevB]; 
            _design.Device_Revision      = Si538xDeviceRevision.B;
            _design.Config.Misc.Avoid_RevB_Px_Mx_Bug = true;
            this.Close_With_Action(PlanRecalcAction.PromptToSave);
        }

        private void Button_Cancel_Click(Object sender, RoutedEventArgs e)
        {
		    this.Close_With_Action( PlanRecalcAction.CancelOpen );
        }

        /// <summary>
        /// Action must be set before Close, because the Closed handler runs during Close and
        /// decides from Action whether to restore.
        /// </summary>
        private void Close_With_Action( PlanRecalcAction action )
        {
            this.Action = action;
            this.Close( );
        }

        private String Create_Report_Html( )
        {
            return new Si538xRevBDividerBugReport(_design, _plans).Create_Report();
        }
        #endregion

        #region "Private parallel methods"
            // Parallel part of initialization
            private void Compute_Plans()
            {
                // Clearing the flag makes this first calculation ignore the workaround; its result
                // becomes the DitherFixOnly plan.
                _design.Config.Misc.Avoid_RevB_Px_Mx_Bug = false;
                _design.Compute_Freq_Plan();
                _plans[Si538xRevBDivBugPlanType.DitherFixOnly] = _design.Plan;
                // From here on the design is left on Rev D with the Rev D plan; each button
                // handler must set Plan and Device_Revision again, and a Cancel puts back what the
                // caller passed in.
                _design.Device_Revision = Si538xDeviceRevision.D;
                _design.Compute_Freq_Plan();
                // Each result is read from _design.Plan straight after its calculation, before the
                // next calculation can replace it.
                _plans[Si538xRevBDivBugPlanType.FullFixRevD] = _design.Plan;
            }
        #endregion

        #region "Private data"

        // Device design;
        private readonly Si538xDesign _design;
        // Max feedback divider description;
        private readonly string _divider_desc;

        /// <summary>
        /// Original and FullFixRevB are filled in the constructor, and DitherFixOnly and
        /// FullFixRevD by Compute_Plans. The indexer assignment overwrites a repeated key rather
        /// than throwing.
        /// </summary>
        private readonly Dictionary<Si538xRevBDivBugPlanType, Si538xFreqPlan > _plans 
                = new Dictionary<Si538xRevBDivBugPlanType, Si538xFreqPlan>();
        #endregion
    }
}
