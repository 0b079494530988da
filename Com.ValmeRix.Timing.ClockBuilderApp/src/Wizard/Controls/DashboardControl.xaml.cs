/*
 * Runs the wizard's home dashboard: it fills a shortcut checklist, documentation links,
 * service-plugin panels and a device status header from the part wizard engine, and turns engine,
 * preference, feature-lock and EVB-write events into refreshes of those parts. Refresh rebuilds
 * every section, while the narrower handlers redo only the status header or the write button
 * state. A 100 ms dispatcher timer waits for the control to become visible and then may offer to
 * write the design to a single compatible board, at most once in any five-second span; the offer
 * waits on a background thread for frequency-plan work to settle before asking Yes/No on the UI
 * thread. Shortcut clicks and the Home link reach the host through the Navigate event, while OK,
 * Cancel and Close shut the host window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.OPN;
using Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;

using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI;
using Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls.Support;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls
{
    /// <summary>
    /// Interaction logic for DashboardControl.xaml
    /// </summary>
    public partial class DashboardControl : UserControl
    {
        /// <summary>
        /// Raised with navigating_home true and a null token by the Home link, and with false plus
        /// the shortcut's page token by checklist links; Forward_Home_Click copies the returned
        /// bool into the routed event's Handled flag.
        /// </summary>
        internal delegate bool NavigateHandler(bool navigating_home, string page_id_token);

        ///////////////////
        // Private Fields.
        ///////////////////

        internal event NavigateHandler Navigate;

        /// <summary>
        /// Source of every value the dashboard shows: design, device state, wizard data, helper and
        /// host window. It is set once in the constructor.
        /// </summary>
        private readonly IPartWizardEngine Part_Wizard;

        /// <see cref="DUT_Write_Prompt_Timer_Tick"/>
        private DateTimeOffset Write_Prompt_Deadline;
        /// <summary>
        /// Ticks every 100 ms until the control is visible, prompts once, then is stopped and
        /// nulled. Write_Prompt_Deadline bounds how long device-state changes may still raise the
        /// prompt on their own.
        /// </summary>
        private DispatcherTimer Write_Prompt_Timer;

        //////////////////////
        // Lifecycle Methods.
        //////////////////////

        public DashboardControl(IPartWizardEngine wizard)
        {
            this.Part_Wizard = wizard;

            ////////////////
            // Initialize.
            ////////////////

            InitializeComponent();

            UIUtils.Tweak_Fonts_For_XP(this);

            // This subscription keeps TB_Summary_Message in step with status text pushed by the
            // engine; it is made once here rather than in the Loaded handler.
            if (Part_Wizard != null)
            {
                Part_Wizard.DesignStatusTextChange += this.Wizard_Design_Status_Text_Change;
            }

            UIUtils.Define_Hover_Image
            (
                this.Image_Select_EVB,
                UIUtils.Get_Bitmap_Source_From_Resource ("dot-dot-dot.png")
            );

            // Gives device-state changes a five-second window from construction in which they may
            // prompt. Example: built at t=0, a state change at t=3 s can prompt, one at t=7 s
            // cannot unless the timer tick has moved the deadline.
            Write_Prompt_Deadline = DateTimeOffset.Now.AddSeconds(5.0);

            // Loaded priority means ticks run on the UI thread, so the handler can read IsVisible
            // and touch controls directly.
            Write_Prompt_Timer = new DispatcherTimer(DispatcherPriority.Loaded);
            Write_Prompt_Timer.Interval = TimeSpan.FromMilliseconds (100);
            Write_Prompt_Timer.Tick += DUT_Write_Prompt_Timer_Tick;
            Write_Prompt_Timer.Start();

            // Shortcut font sizes depend on the panel's height, so each resize re-runs the shrink
            // check.
            Panel_Jump_To.SizeChanged += Panel_Jump_To_SizeChanged;

            // Engine, preference, feature-lock and EVB-write handlers are attached only while the
            // control is in the visual tree; Unloaded removes the same five, and a reload attaches
            // them again.
            Loaded += DashboardControl_Loaded;
            Unloaded += DashboardControl_Unloaded;

            // Puts the part name in place of INSERT_PART_TOKEN inside Panel_Neither, the panel
            // shown when neither the OPN nor the phase-noise service applies.
            UIUtils.Edit_TextBlock_Substring
            (
                Panel_Neither,
                Common.Resources.INSERT_PART_TOKEN,
                Part_Wizard.Design_Common.Part_Name,
                true
            );

            #region Profile Design
            // Profile designs take the Save label and description from the wizard helper and
            // rename the report link; embedded non-profile designs blank the label and describe
            // returning to the parent activity. Other designs keep the XAML text.
            if (Part_Wizard.Design_Common.Is_Profile)
            {
                Run_Save_Project_Label.Text =
                    Part_Wizard.Wizard_Helper.Profile_Dashboard_Save_Project_Label;

                Run_Save_Project_Desc.Text =
                    Part_Wizard.Wizard_Helper.Profile_Dashboard_Save_Project_Description;

                TB_Design_Report_Label.Text = "View Device Configuration Report";
            }
            else if (Part_Wizard.Embedded.Enabled)
            {
                Run_Save_Project_Label.Text = "";

                Run_Save_Project_Desc.Text  =
                    "Validate and return to " + Part_Wizard.Embedded.Opts.Parent_Activity + ".";
            }
            #endregion Profile Design

            #region Embedded Mode
            // Embedded mode shows OK (and Cancel when the host allows it) and hides Home and
            // Close; normal mode shows the reverse set.
            UIUtils.Set_Visible(Part_Wizard.Embedded.Enabled, BTN_OK);

            BTN_OK.Content = Part_Wizard.Is_Profile ? Common.Resources.CHECK_AND_LINK_ALL_LABEL : Common.Resources.VALIDATE_AND_ACCEPT_LABEL;

            UIUtils.Set_Visible(Part_Wizard.Embedded.Enabled && Part_Wizard.Embedded.Opts.Allow_Cancel, BTN_Cancel);

            UIUtils.Set_Visible(!Part_Wizard.Embedded.Enabled, BTN_Home, BTN_Close);
            #endregion Embedded Mode

            // Profile designs get the profile report links instead of the design report links;
            // Update_OPN_And_Eval_Request may later collapse the design links again.
            TB_Design_Report_Links.SetVisible(!Part_Wizard.Is_Profile);
            TB_Profile_Report_Links.SetVisible(Part_Wizard.Is_Profile);
        }

        //////////////////////
        // Internal Methods.
        //////////////////////

        private IPartWizardEngine<Si538xDesign, Si538xAPI, Si538xWizardPageID>
            Wizard_Si538x
        {
            // Yields null whenever the engine is not the Si538x-specific generic engine, because
            // of the as cast.
            get { return Part_Wizard as IPartWizardEngine<Si538xDesign, Si538xAPI, Si538xWizardPageID>; }
        }

        /// <summary>
        /// Rebuilds every dashboard section from the engine's current state. Each step reads the
        /// engine directly; Set_Write_To_EVB_Button_State runs after the header is updated, and the
        /// shortcut size check runs last, after Populate_Checklist has created the new shortcut
        /// controls.
        /// </summary>
        public void Refresh()
        {
            Populate_Checklist();
            Update_Design_Documentation();
            Update_DSA_Buttons();
            Implement_Device_Is_Meta_Informer();
            Update_OPN_And_Eval_Request();

            this.Button_Write_To_EVB.ToolTip =
                Common.Resources.WRITE_TO_EVB_TOOLTIP_INTRO +
                Part_Wizard.Design_Common.Part_Name +
                Common.Resources.WRITE_TO_EVB_TOOLTIP_CONCLUSION;

            this.Button_Launch_EVB_GUI.ToolTip = Common.Resources.WRITE_TO_EVB_EXEC_TOOLTIP;

            //
            // Show the button depending upon whether the mode is activated.
            //
            TB_Mode_Engineering.SetVisible(TimingAPI.Is_Feature_Unlocked (EFeature.Data_Visible));

            PrepareMASettingFile();
            Update_Design_Status_Text();
            Update_Summary_Header();

            Set_Write_To_EVB_Button_State();
            Update_Device_Lock_Summary ();
            Adjust_Panel_Jump_Sizes();
        }

        /// <summary>
        /// The enabled state is only a mirror of the engine's flag; it is reapplied after refresh,
        /// device-state, needs-write and polling-preference changes. Prompt_For_Write_To_EVB reads
        /// IsEnabled, so this must be current before a prompt.
        /// </summary>
        public void Set_Write_To_EVB_Button_State()
        {
            Button_Write_To_EVB.IsEnabled = Part_Wizard.Enable_Write_To_EVB_Button;
        }

        //////////////////////
        // Event Delegates.
        //////////////////////

        private void DashboardControl_Loaded (object sender, RoutedEventArgs e)
        {
            Part_Wizard.DeviceStateChange += this.Wizard_DeviceStateChange;
            Part_Wizard.DesignNeedsWriteChange += this.Wizard_DesignNeedsWriteChange;

            MyApp.Prefs.PropertyChanged += Prefs_PropertyChanged;

            TimingAPI.LockedFeatureEnableChanged += TimingAPI_LockedFeatureEnableChanged;

            EVBGUI.DesignWriteCompleted += EngGUI_DesignWriteCompleted;
        }

        private void DashboardControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Part_Wizard.DeviceStateChange -= this.Wizard_DeviceStateChange;
            Part_Wizard.DesignNeedsWriteChange -= this.Wizard_DesignNeedsWriteChange;

            MyApp.Prefs.PropertyChanged -= Prefs_PropertyChanged;

            TimingAPI.LockedFeatureEnableChanged -= TimingAPI_LockedFeatureEnableChanged;

            EVBGUI.DesignWriteCompleted -= EngGUI_DesignWriteCompleted;
        }

        /// <summary>
        /// Only a write made through the same API as the wizard's current device updates the
        /// header; writes to any other board are ignored, as is any write while no device state
        /// exists.
        /// </summary>
        private void EngGUI_DesignWriteCompleted (object sender, EVBGUI.DesignWriteCompletedEventArgs e)
        {
            if (Part_Wizard.Device != null)
            {
                if (Part_Wizard.Device.API == e.API)
                {
                    Update_Summary_Header();
                }
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// Engineering-button visibility and OPN permission both depend on unlocked features, so
        /// any feature change triggers a full Refresh.
        /// </summary>
        private void TimingAPI_LockedFeatureEnableChanged (object sender, TimingAPI.LockedFeatureInfo e)
        {
            Refresh();
        }

        private void Update_DSA_Buttons()
        {
            // The helper decides whether export is possible and what the link says; the dashboard
            // only copies the three values.
            var state = Part_Wizard.Wizard_Helper.Dashboard_Export_State();

            Link_Save_Project_and_Export.IsEnabled = state.Enabled;
            TB_Save_Project_Export_Label.Text = state.Label;
            TB_Save_Project_Export_Description.Text = state.Description;
        }

        private void Update_OPN_And_Eval_Request()
        {
            // With OPN unsupported the design report link set is swapped for the report-only block
            // and its label; there is no else branch, so for other values the visibility set
            // earlier stays as it is.
            if (Part_Wizard.Wizard_Helper.Supports_OPN == SupportsOPN.No)
            {
                TB_Design_Report_Links.Visibility = Visibility.Collapsed;
                TB_Design_Report_Only.Visibility = Visibility.Visible;
                TB_Design_Report_Label.Text = "Downloadable Evaluation Kit Not Available";
            }
        }

        /// <summary>
        /// While the control is hidden the timer keeps ticking; the first visible tick prompts with
        /// a five-second suppress, which moves Write_Prompt_Deadline forward so device-state
        /// changes in the next five seconds may also prompt.
        /// </summary>
        private void DUT_Write_Prompt_Timer_Tick(object sender, EventArgs e)
        {
            if (IsVisible)
            {
                Write_Prompt_Timer.Stop();
                Prompt_For_Write_To_EVB(false, 5.0);

                // With the field nulled and the timer stopped, the visible-time prompt happens
                // once per control instance.
                Write_Prompt_Timer = null;
            }
        }

        private void Prefs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the polling preference affects the write button; every other preference change
            // is ignored here.
            if (e.PropertyName == MainPrefs.Enable_Other_Polling_Key)
            {
                Set_Write_To_EVB_Button_State();
            }
        }

        private void Link_Save_Click(object sender, RoutedEventArgs e)
        {
            // Profile designs are saved as a non-multiprofile clone under the design's default
            // project filename; other designs go through the engine's Save_Design with both flags
            // true.
            if (Part_Wizard.Design_Common.Is_Profile)
            {
                SaveProjectResult result =
                    TimingUIUtils.Save_Project (
                        Part_Wizard.Design_Common.Create_Non_Multiprofile_Clone(),
                        Part_Wizard.Design_Common.Default_Project_Filename,
                        true);
            }
            else
            {
                SaveProjectResult result = Part_Wizard.Save_Design(true, true);
            }
        }

        /// <summary>
        /// Moves the engine to its first configuration page before the link's own navigation takes
        /// place.
        /// </summary>
        private void Link_Run_Wizard_BeforeNavigate(object sender, HyperlinkControl.BeforeNavigateEventArgs e)
        {
            Part_Wizard.Goto_First_Configure_Page();
        }

        private void Link_Design_Report_Click(object sender, RoutedEventArgs e)
        {
            Show_Design_Plan();
        }

        private void Link_Profile_Report_Click(object sender, RoutedEventArgs e)
        {
            Show_Design_Plan();
        }

        /// <summary>
        /// Parts without OPN support get an explanatory dialog and nothing is exported. Otherwise
        /// the design is checked against the OPN target, and only an error-free design produces the
        /// addendum file named from Other_Filename plus the attachment suffix.
        /// </summary>
        async private void Link_Draft_DSA_Click(object sender, RoutedEventArgs e)
        {
            if (Part_Wizard.Design_Common.Part.Supports_OPN == SupportsOPN.No)
            {
                Exit_Embedded_Service_Plugin();

                return;
            }

            if (Check_Design_Common(ServiceKind.OPN))
            {
                /////////////////////////////////////
                // Export design summary attachment.
                /////////////////////////////////////

                #region Filename

                var filename = Part_Wizard.Design_Common.Other_Filename + Common.Resources.DESIGN_SUMMARY_ATTACHMENT_FILENAME;

                string path = await TimingUIUtils.Create_Draft_Datasheet_Addendum
                (
                    Part_Wizard.Design_Common,
                    filename,
                    true
                );

                #endregion Filename
            }
        }

        private void Link_OPN_Click(object sender, RoutedEventArgs e)
        {
            bool allowed;

            // Yes always allows the OPN wizard, Yes_Private allows it only when the OPN_Requests
            // permission passes for the Data_Visible feature, and every other value refuses it; a
            // refusal shows the helper's explanation and returns.
            switch (Part_Wizard.Wizard_Helper.Supports_OPN)
            {
                case SupportsOPN.Yes:

                    allowed = true;

                    break;

                case SupportsOPN.Yes_Private:

                    allowed = TimingAPI.Is_Permitted(TimingAPI.Permission.OPN_Requests, EFeature.Data_Visible);

                    break;

                default:

                    allowed = false;

                    break;
            }

            if (!allowed)
            {
                var result =
                    MessageWindow.Do_Show_Html_Dialog(
                        "<b>OPN</b> requests are only available for " +
                        Part_Wizard.Wizard_Helper.OPN_Factory_Only_Explain +
                        ".</p>",
                        "About OPN");

                return;
            }

            // Each click builds a fresh OPN engine with its own WizardWindow, the current design,
            // the service preferences and the updater; Show_Service_Plugin then decides whether it
            // may open.
            var opn_service = new OPNWizardEngine(

                /*host_window =>*/ new WizardWindow(),
                Part_Wizard.Design_Common,
                MyApp.Prefs.Service,
                MyApp.Updater);

            Show_Service_Plugin(opn_service);
        }

        private void Link_PN_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the OPN link there is no permission gate here; diagnostic mode and the design
            // check in Show_Service_Plugin are the only guards.
            var service = new PNWizardEngine (
                /*host_window =>*/ new WizardWindow(),
                Part_Wizard.Design_Common,
                MyApp.Prefs.Service,
                MyApp.Updater);

            Show_Service_Plugin(service);
        }

        /// <summary>
        /// Both help links open the same support item.
        /// </summary>
        private void Link_Help1_Click(object sender, RoutedEventArgs e)
        {
            UIUtils.Launch_URL(Constants.SUPPORT_HOME_URL, Constants.SBC_SUPPORT_ITEM_ID);
        }

        private void Link_Help2_Click(object sender, RoutedEventArgs e)
        {
            UIUtils.Launch_URL(Constants.SUPPORT_HOME_URL, Constants.SBC_SUPPORT_ITEM_ID);
        }

        private void Link_Export_Click(object sender, RoutedEventArgs e)
        {
            Part_Wizard.Wizard_Helper.Dashboard_Export();
        }

        /// <summary>
        /// Status text from the engine lands in the same TextBlock that Update_Design_Status_Text
        /// fills during Refresh, so whichever writes last is what the user sees.
        /// </summary>
        private void Wizard_Design_Status_Text_Change (string text)
        {
            TB_Summary_Message.Text = text;
        }

        /// <summary>
        /// Header and button state are updated first because Prompt_For_Write_To_EVB tests
        /// Button_Write_To_EVB.IsEnabled. A suppress of 0.0 means these prompts never extend the
        /// deadline.
        /// </summary>
        private void Wizard_DeviceStateChange(object sender, EventArgs e)
        {
            Update_Summary_Header();
            Set_Write_To_EVB_Button_State();

            if (DateTimeOffset.Now < Write_Prompt_Deadline)
            {
                if (IsVisible)
                {
                    Prompt_For_Write_To_EVB(false, 0.0);
                }
            }
        }

        private void Wizard_DesignNeedsWriteChange(object sender, EventArgs e)
        {
            Set_Write_To_EVB_Button_State();
        }

        private void Button_Launch_EVB_GUI_Click (object sender, RoutedEventArgs e)
        {
            UIUtils.Focus_First(this);
            UIUtils.Do_Events();

            MyApp.Open_Engineering_GUI(Part_Wizard.Device.API, false);
        }

        /// <summary>
        /// Focus is moved and pending UI events are processed before the engine writes the design.
        /// </summary>
        public async void Button_Write_To_EVB_Click(object sender, RoutedEventArgs e)
        {
            UIUtils.Focus_First(this);
            UIUtils.Do_Events();
            await Part_Wizard.Write_Design_To_EVB();
        }

        /// <summary>
        /// Clearing the selected API sends a multi-board header back to the selector view, since
        /// Update_Summary_Header shows the combo only when API is null.
        /// </summary>
        private void Image_Select_EVB_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Part_Wizard.Device.API = null;
            Update_Summary_Header();
        }

        /// <summary>
        /// A null selection changes nothing. A selection that is an ICommonDeviceAPI1 becomes the
        /// device API and marks the design as needing a write; any other item clears both, and the
        /// header and button are refreshed in either case.
        /// </summary>
        private void Combo_EVB_Selector_SelectedItemChanged(object sender, EventArgs e)
        {
            var selected_API = Combo_EVB_Selector.Selection.Item;

            if (selected_API != null)
            {
                if (selected_API as ICommonDeviceAPI1 != null)
                {
                    Part_Wizard.Wizard_Data.Needs_Write = true;
                    Part_Wizard.Device.API = (selected_API as ICommonDeviceAPI1);
                }
                else
                {
                    Part_Wizard.Wizard_Data.Needs_Write = false;
                    Part_Wizard.Device.API = null;
                }

                Update_Summary_Header();
                Set_Write_To_EVB_Button_State();
            }
        }

        private void Panel_Jump_To_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Adjust_Panel_Jump_Sizes();
        }

        private void Link_Save_Project_Unencrypted_Click(object sender, RoutedEventArgs e)
        {
            // The save runs only when the dialog returns true; Cancel or closing the window leaves
            // the design unsaved.
            var confirmDisableEncryption = new MessageWindow
            {
                Markup_Mode = DynamicFlowDocument.ContentMode.HTML,
                Markup = "Saving the <i>design</i> will now disable encryption on accessing the configuration file " +
                "for subsequent saves and new designs. This option should only be used in support of kernel development." +
                "<br/><br/>" +
                "This setting will reset to enable encryption when the <i>discovery application</i> is launched anew.",
                Buttons = MessageWindow.MessageButtons.OKCancel
            }.ShowDialog();

            // This call differs from the normal save in Link_Save_Click only in its second
            // argument being false.
            if (confirmDisableEncryption == true)
                Part_Wizard.Save_Design(true, false);
        }

        #region Layout Rows 7-8 / Column 2-6

        /// <summary>
        /// Only Is_AccuTime parts change layout: the OPN and documentation panels move to row 3,
        /// rows 7 and 8 are hidden, rows 2, 4 and 6 get an empty height value and the lock text
        /// panel is hidden. Other parts keep the XAML layout.
        /// </summary>
        private void Update_Device_Lock_Summary()
        {
            if (Part_Wizard.Is_AccuTime == false)
                return;

            Panel_Program_OPN.Set_Grid_Position(3, 6);
            Panel_Design_Documentation.Set_Grid_Position(3, 2);

            UIUtils.Set_Grid_Row_Visibility(this.Grid_Main, 7, false, "");
            UIUtils.Set_Grid_Row_Visibility(this.Grid_Main, 8, false, "");

            UIUtils.Set_Grid_Row_Height(this.Grid_Main, 2, "");
            UIUtils.Set_Grid_Row_Height(this.Grid_Main, 4, "");
            UIUtils.Set_Grid_Row_Height(this.Grid_Main, 6, "");
            UIUtils.Set_Visible(false, Panel_Device_Lock_Text);
        }

        /// <summary>
        /// Every optional header element is hidden first, so each branch below only has to show its
        /// own elements and no state leaves stale ones visible.
        /// </summary>
        private void Update_Summary_Header()
        {
            DeviceState state            = Part_Wizard.Device;
            var         elements_to_hide =
                new UIElement[] { Horz_Grid_Layout, TB_Status_Detail, Panel_Detected_Device, TB_Status_EVB_Library, TB_Detected_Board, Image_Select_EVB };

            UIUtils.Set_Visible(false, elements_to_hide);

            // Embedded non-profile designs always show the parent-activity message and return
            // before the device state is examined.
            if (Part_Wizard.Embedded.Enabled)
            {
                if (!Part_Wizard.Design_Common.Is_Profile)
                {
                    Run_Design_Status.Text   = "Parent Activity Selected";
                    TB_Status_Detail.Text = "This design will write-to-device inside " + Part_Wizard.Design_Common.Part_Name + " as a library design to " + Part_Wizard.Embedded.Opts.Parent_Activity + ". Once validated and accepted, the design will appear in the output/ directory of the relevant platform for use inside " + Part_Wizard.Design_Common.Part_Name + " within " + Part_Wizard.Embedded.Opts.Parent_Activity + ".";
                    TB_Status_Detail.Visibility = Visibility.Visible;

                    return;
                }
            }

            switch (state.State)
            {
                case DeviceStateID.NoEVB:

                    Run_Design_Status.Text   = "Status: Identifying Device...";
                    TB_Status_Detail.Visibility = Visibility.Visible;

                    break;

                case DeviceStateID.SingleCompatibleEVB:

                    Online_Device_Detected();

                    break;

                case DeviceStateID.MultipleCompatibleEVBs:

                    // With several boards and none chosen the selector is shown, filled with the
                    // compatible APIs; once one is chosen the display matches the single-board
                    // case.
                    if (state.API == null)
                    {
                        Run_Design_Status.Text = "Spy Mode Enabled: Select Evaluation Board";
                        Horz_Grid_Layout.Visibility = Visibility.Visible;

                        Combo_EVB_Selector.Init(state.Compatible_APIs);
                    }
                    else
                    {
                        Online_Device_Detected();
                    }

                    break;

                case DeviceStateID.IncompatibleEVB:

                    Run_Design_Status.Text                                    = "Design Library Accessible";

                    // An incompatible board shows the board's part ID next to the design's part
                    // name.
                    UIUtils.Set_Text(Run_Top_Row_Enum_Name, state.EVB_Part_ID.ToString());
                    UIUtils.Set_Text(Run_Bottom_Row_EVB_Name, Part_Wizard.Design_Common.Part_Name);
                    TB_Status_EVB_Library.Visibility                              = Visibility.Visible;

                    break;

                case DeviceStateID.Error:

                    Run_Design_Status.Text                          = "Detected: Unknown Connection";
                    TB_Detected_Board.Visibility = Visibility.Visible;

                    break;

                default:

                    Run_Design_Status.Text                          = "Detected: Invalid State";
                    TB_Detected_Board.Visibility = Visibility.Visible;

                    Debugger.Assert("Got invalid state = {0}", state.State);

                    break;
            }
        }

        /// <summary>
        /// Shows the Online_Device_Detected group.
        /// </summary>
        private void Online_Device_Detected()
        {
            // Chooses one of three displays: master designs hide the write button at 13 pt, a
            // non-null API_FP shows lock status at 15 pt, and a plain EVB shows its board label at
            // 15 pt for Evaluation boards or 13.5 pt otherwise.
            DeviceState state = Part_Wizard.Device;
            double fontSize;

            if (Part_Wizard.Design_Common.Is_Master)
            {
                Run_Design_Status.Text = "Design Mode (EVB Not Required)";
                fontSize = 13.0;

                TB_Detected_EVB_Type.SetMarginBottom(2);
                Button_Write_To_EVB.Visibility = Visibility.Collapsed;
                TB_Detected_EVB_Type.Text = "(Discovery comes to you)";
                TB_Detected_EVB_Type.Visibility = Visibility.Visible;
                TB_Device_Lock_Text.Visibility = Visibility.Collapsed;
            }
            else
            {
                Button_Write_To_EVB.Visibility = Visibility.Visible;

                var TB_Title_EVB_Name = Part_Wizard.Design_Common.Meta.Type_Label;

                TB_Detected_EVB_Type.SetMarginBottom(5);

                if (state.API_FP != null)
                {
                    Run_Design_Status.Text = Common.Resources.DASHBOARD_RUN_FP;
                    // A wired programmer gets the design's family ID stored in its preferences.
                    if (state.API_FP.FP.Is_Wired)
                    {
                        MyApp.Prefs.FP.Family_ID = Part_Wizard.Design_Common.Field_Programmer_Family_ID;
                    }
                    // The lock status control is bound once; later calls only change its
                    // visibility, so it keeps the programmer, design and preferences it first
                    // received.
                    if (TB_Device_Lock_Text.Is_Bound == false)
                    {
                        TB_Device_Lock_Text.Show_Lock_Status(new DeviceLockStatusControl.LockStatusSource
                        {
                            Prefs      = MyApp.Prefs.FP,
                            Programmer = state.API_FP.FP,
                            Design     = Part_Wizard.Design_Common,
                            Dashboard  = this
                        });
                    }
                    TB_Device_Lock_Text.Visibility = Visibility.Visible;
                    TB_Detected_EVB_Type.Visibility = Visibility.Collapsed;
                    Button_Write_To_EVB.Content     = "Write Device To " + TB_Title_EVB_Name + "...";
                    fontSize                        = 15.0;
                }
                else
                {
                    Run_Design_Status.Text = Common.Resources.DASHBOARD_RUN_EVB;

                    // If reading the board label or type throws, the label falls back to the part
                    // ID plus " EVB" and the size to 15 pt, so fontSize is assigned on every path.
                    try
                    {
                        TB_Detected_EVB_Type.Text = state.API.Board_Label_Long;

                        var board_type           = state.API.Board_Type;

                        fontSize = board_type == BoardTypeID.Evaluation ? 15.0 : 13.5;
                    }
                    catch (Exception ex)
                    {
                        Debugger.Catch(ex, "Trying to determine part meta??");

                        // If we can't get at the board label, use the old style label:

                        TB_Detected_EVB_Type.Text = state.EVB_Part_ID.ToString() + " EVB";
                        fontSize                  = 15.0;
                    }

                    Button_Write_To_EVB.Content     = "Write Device To " + TB_Title_EVB_Name + " EVB...";

                    TB_Detected_EVB_Type.Visibility = Visibility.Visible;
                    TB_Device_Lock_Text.Visibility  = Visibility.Collapsed;
                }
            }

            // The GUI button is enabled for Architect boards or when the family service reports an
            // EVB GUI; with no API both null-conditional tests are false and the button is
            // disabled.
            Button_Launch_EVB_GUI.IsEnabled = state.API?.Board_Type == BoardTypeID.Architect || state.API?.Family_Service?.Has_EVB_GUI == true;

            // One font size is shared by the write button, the GUI button and the board label so
            // they stay aligned.
            Button_Write_To_EVB.FontSize = Button_Launch_EVB_GUI.FontSize = TB_Detected_EVB_Type.FontSize =
                fontSize;

            Panel_Detected_Device.Visibility = Visibility.Visible;
            // The select image appears only when a board is chosen and there is more than one to
            // choose from; for example two boards with one selected show it, while a single board
            // hides it.
            Image_Select_EVB.SetVisible(state.Compatible_APIs.Count > 1 && state.API != null);
        }

        /// <summary>
        /// Sets the design status message above the checklist.
        /// </summary>
        private void Update_Design_Status_Text()
        {
            string design_status_text;

            // Picks the status line from action mode, design mode, embedded state and unsaved
            // changes. Example: an opened design with no unsaved changes, not embedded, in Sample
            // mode shows "Baseline Design by Pattern" followed by its design ID.
            if (Part_Wizard.Wizard_Data.Action_Mode == WizardActionMode.DesignOpened && Part_Wizard.Wizard_Data.Needs_Save == false)
            {
                if (Part_Wizard.Embedded.Enabled)
                {
                    design_status_text = "<b>Baseline</b> Library Design for " + Part_Wizard.Embedded.Opts.Design_Description + ".";
                }
                else
                {
                    switch(Part_Wizard.Wizard_Data.Design_Mode)
                    {
                        case WizardDesignMode.NewDesign:

                            design_status_text = "Baseline Design for EVB " + Part_Wizard.Device.EVB_Part_ID.ToString() + ".";

                            break;
                        case WizardDesignMode.Sample:

                            design_status_text = "Baseline Design by Pattern " + Part_Wizard.Design_Common.Design_ID + ".";

                            break;

                        default:

                            design_status_text = "A <b>Baseline</b> Design of <b>" + Part_Wizard.Design_Common.Part_Name + "</b> created by <b>" + Part_Wizard.Wizard_Data.Filename + "</b>.";

                            break;
                    }
                }

            }
            else if (Part_Wizard.Wizard_Data.Design_Mode == WizardDesignMode.Import)
            {
                // Imported designs report their source while just opened, a temporary label once
                // changed, and the unblocked evaluation label otherwise.
                if (Part_Wizard.Wizard_Data.Action_Mode == WizardActionMode.DesignOpened)
                {
                    design_status_text =
                        "Imported Design from <i>" + Part_Wizard.Design_Common.Imported_From + "</i> Temporary Design (Configuration Unsaved)";
                }
                else if (Part_Wizard.Wizard_Data.Needs_Save)
                {
                    design_status_text = "Temporary Design for Evaluation/Experimentation";
                }
                else
                {
                    design_status_text = "Unblocked Design of " + Part_Wizard.Design_Common.Part_Name + " (Evaluation Mode)";
                }
            }
            else
            {
                // A new design with unsaved changes is labelled by whether every configuration
                // page has been visited.
                if (Part_Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign && Part_Wizard.Wizard_Data.Needs_Save)
                {
                    if (Part_Wizard.Visited_All_Config_Pages())
                    {
                        design_status_text =
                            "Stock Pattern Design of " + Part_Wizard.Design_Common.Part_Name + " (Evaluation Mode)";
                    }
                    else
                    {
                        design_status_text =
                            "Stock Pattern Design of " +
                            Part_Wizard.Design_Common.Part_Name +
                            " (Configuration Unsaved)";
                    }
                }
                else
                {
                    if (Part_Wizard.Wizard_Data.Needs_Save)
                    {
                        if (Part_Wizard.Embedded.Enabled)
                        {
                            design_status_text =
                                "<b>MODIFIED (Library Design)</b> for " +
                                Part_Wizard.Embedded.Opts.Design_Description +
                                " (Configuration Unsaved) for " +
                                Part_Wizard.Embedded.Opts.Parent_Activity +
                                ".";
                        }
                        else if (Part_Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign)
                        {
                            design_status_text = "Staged Template";
                        }
                        else
                        {
                            design_status_text =
                                "<b>MODIFIED (Temporary)</b> Design of " +
                                Part_Wizard.Design_Common.Part_Name +
                                ".";
                        }
                    }
                    else
                    {
                        // With nothing to save, new designs read as stock pattern designs and all
                        // other modes as unblocked designs.
                        if (Part_Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign)
                        {
                            design_status_text = "Stock Pattern Design of " + Part_Wizard.Design_Common.Part_Name + " (Evaluation Mode)";
                        }
                        else
                        {
                            design_status_text =
                                "Unblocked Design of " + Part_Wizard.Design_Common.Part_Name + " (Evaluation Mode)";
                        }
                    }
                }
            }

            TB_Summary_Message.Text = design_status_text;
        }

        #endregion Layout Rows 7-8 / Column 2-6

        private void Prompt_For_Write_To_EVB(bool again, double suppress_seconds)
        {
            // Profile designs are never offered a write.
            if (Part_Wizard.Design_Common.Is_Profile)
                return;

            var wizard_data = Part_Wizard.Wizard_Data;

            // Any prompt within the last five seconds, inclusive, blocks another; the timer tick
            // and a device-state change arriving together therefore produce a single prompt.
            if (wizard_data.When_Last_Prompted_For_Write.HasValue &&
                DateTime.Now.Subtract(wizard_data.When_Last_Prompted_For_Write.Value).TotalSeconds <= 5.0)
            {
                return;
            }

            // Architect boards never get the write prompt. Nor does a device with no API yet,
            // since there is no board to write to.
            if (Button_Write_To_EVB.IsEnabled &&
                Part_Wizard.Device != null &&
                Part_Wizard.Device.State == DeviceStateID.SingleCompatibleEVB &&
                Part_Wizard.Device.API != null &&
                Part_Wizard.Device.API.Board_Type != BoardTypeID.Architect)
            {
                // With both timestamps known, no prompt is shown when the configuration has not
                // changed since the last prompt or has been written since its last change.
                // Example: prompted at 10:00, changed at 10:01, written at 10:00:30 prompts again.
                // A null When_Last_Written makes the lifted comparison false.
                if (wizard_data.When_Last_Prompted_For_Write.HasValue &&
                    wizard_data.When_Config_Last_Updated.HasValue)
                {
                    if (wizard_data.When_Config_Last_Updated <= wizard_data.When_Last_Prompted_For_Write ||
                        wizard_data.When_Last_Written >= wizard_data.When_Config_Last_Updated)
                    {
                        return;
                    }
                }

                // The timestamp is set before the background wait starts, so calls during that
                // wait already hit the five-second guard.
                wizard_data.When_Last_Prompted_For_Write = DateTime.Now;

                ThreadUtils.Run_In_Background(() => Write_Updates_To_EVB(again));
            }

            // A positive suppress moves the deadline even when no prompt was started, because it
            // sits outside the board check.
            if (suppress_seconds > 0)
            {
                Write_Prompt_Deadline = DateTimeOffset.Now.AddSeconds(suppress_seconds);
            }
        }

        /// <summary>
        /// Null shortcuts are dropped, the panel is cleared, and one control is added per remaining
        /// shortcut; every control but the last shows a separator bar, so three shortcuts give bars
        /// on the first two.
        /// </summary>
        private void Populate_Checklist()
        {
            var helper = Part_Wizard.Wizard_Helper;

            IEnumerable<WizardPageShortcut> shortcuts = helper.Define_Dashboard_Shortcuts();

            var shortcuts_usable = shortcuts.Where (item => item != null).ToList();

            UIUtils.Clear_Children (Panel_Jump_To);

            for (int i = 0; i < shortcuts_usable.Count; ++i)
            {
                var wizard_shortcut = shortcuts_usable[i];

                var page_shortcut_control = new PageShortcutControl();

                page_shortcut_control.Link.IsEnabled = wizard_shortcut.Enabled;
                page_shortcut_control.ShortcutBar.SetVisible (i != shortcuts_usable.Count - 1);
                page_shortcut_control.Link.Text = wizard_shortcut.Caption;

                // wizard_shortcut is declared inside the loop, so each handler captures its own
                // shortcut. Pages shown once per PLL reset the PLL index to the first configured
                // PLL before Navigate is raised.
                page_shortcut_control.Link.BeforeNavigate += (s, e) => 
                    {
                        if (Part_Wizard.Show_Page_For_Each_PLL (wizard_shortcut.Page_ID_Token))
                        {
                            Part_Wizard.Reset_PLL_Index_To_First_Configured_PLL (wizard_shortcut.Page_ID_Token);
                        }

                        Navigate?.Invoke (false, wizard_shortcut.Page_ID_Token);
                    };

                Panel_Jump_To.Children.Add(page_shortcut_control);
            }
        }

        /// <summary>
        /// Runs on a background thread and returns only after 250 ms with no busy poll. Example: if
        /// the last busy poll restarts the stopwatch, the later checks see about 100, 200 and then
        /// 300 ms, so the loop ends about 300 ms after that poll.
        /// </summary>
        private void Write_Updates_To_EVB(bool again_prompt)
        {
            var sc = new OperationDurationStopwatch(true);

            while (true)
            {
                // Any busy poll restarts the stopwatch, so a plan computation that keeps running
                // delays the prompt without limit. The window's busy flag is a WPF element's
                // visibility, so it is read on the UI thread.
                bool window_busy = false;
                UIUtils.Run_On_UI_Thread_Sync(() => window_busy = (Part_Wizard.Wizard_Control as PartWizardWindow).Is_Freq_Plan_Calc_Busy);
                if (Part_Wizard.Wizard_Data.Design.Computing_Frequency_Plan || window_busy)
                {
                    sc.Restart();
                }
                else
                {
                    if (sc.ElapsedMilliseconds >= 250)
                    {
                        break;
                    }
                }

                Thread.Sleep(100);
            }

            // The dialog is posted to the UI thread without waiting; a Yes answer starts the
            // engine's write, and again_prompt only adds the word " again" to the question.
            UIUtils.Run_On_UI_Thread_Async( () =>
            {
                var again = again_prompt ? " again" : "";

                var result_id = MessageWindow.Do_Show_Html_Dialog (
                    MessageWindow.MessageButtons.YesNo,
                    DialogPictureID.Info,
                    "Would you like to write your design changes to the EVB" +
                    again + "?",
                    "Although you can write your design changes to hardware at any time, " +
                    "the Discovery application will only suggest it in the" +
                    " Home Dashboard View.");

                if (result_id == MessageWindow.ResultID.Yes)
                {
                    Part_Wizard.Write_Design_To_EVB();
                }
            });
        }

        /// <summary>
        /// An empty document list produces a single sentence; otherwise each document's URL and
        /// caption are formatted into one entry, with &lt;br/&gt; placed between entries but not
        /// before the first.
        /// </summary>
        private void Update_Design_Documentation()
        {
            var document = new SimpleMarkup();
            var documents = Part_Wizard.Design_Common.Documents;

            if (documents.Length == 0)
            {
                document.Append("No internet links are currently attached to the design.");
            }
            else
            {
                for (int i = 0; i < documents.Length; ++i)
                {
                    if (i != 0)
                    {
                        document.Append("<br/>");
                    }

                    var tr = documents[i];
                    document.Append("<link=^> : <a href=\"eyj4uweuwyuefe<link=^>^<link=^>", tr.URL, tr.Caption);
                }
            }

            Box_Design_Supporting_Documents.Markup = document.ToString();
        }

        private void Implement_Device_Is_Meta_Informer()
        {
            // The two flags select exactly one of the four panels. OPN needs helper support and a
            // non-profile design; phase noise needs part support and a non-master design. Example:
            // a profile design whose part supports phase noise shows Panel_PN_Only.
            bool show_opn = Part_Wizard.Wizard_Helper.Supports_OPN != SupportsOPN.No &&
                            !Part_Wizard.Design_Common.Is_Profile;

            var part = Part_Wizard.Design_Common.Part;

            bool show_pn = part.Supports_Phase_Noise_Measurement_Service && !Part_Wizard.Design_Common.Is_Master;

            UIUtils.Set_Visible (show_opn && show_pn, Panel_PN_OPN);
            UIUtils.Set_Visible (!show_opn && show_pn, Panel_PN_Only);

            UIUtils.Set_Visible (show_opn && !show_pn, Panel_OPN_Only);
            UIUtils.Set_Visible (!show_opn && !show_pn, Panel_Neither);
        }

        private void Forward_Home_Click(object sender, RoutedEventArgs e)
        {
            // The event is copied to a local before the null check; with no subscriber the click
            // stays unhandled.
            var handler = Navigate;

            if (handler != null)
            {
                e.Handled = handler (
                    /*navigating_home=*/true,
                    /*page_id_token=*/null);
            }
        }

        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            // With no engine the click is left unhandled and the window stays open.
            if (Part_Wizard != null)
            {
                Part_Wizard.Host_Window.Close();
                e.Handled = true;
            }
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // The embedded flags are set before Close is called, so they are already in place
            // while the window closes: OK skips the close prompt and marks the result not
            // cancelled.
            e.Handled                       = true;
            Part_Wizard.Embedded.Prompt_For_Window_Close = false;
            Part_Wizard.Embedded.Result.Cancelled                  = false;

            Part_Wizard.Host_Window.Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel keeps the close prompt enabled and leaves the result's Cancelled flag
            // unchanged.
            e.Handled                       = true;
            Part_Wizard.Embedded.Prompt_For_Window_Close = true;

            Part_Wizard.Host_Window.Close();
        }

        private void Adjust_Panel_Jump_Sizes()
        {
            // A negative delta means the shortcut panel is taller than the resources panel.
            // Example: 400 versus 450 gives -50, so all shortcut links drop to 13.5; no path here
            // makes them larger again.
            var delta = Resources_Panel.ActualHeight - Panel_Jump_To.ActualHeight;

            if (delta < 0)
            {
                foreach (var page_shortcut_control in UIUtils.Find_Controls<PageShortcutControl>(Panel_Jump_To))
                {
                    page_shortcut_control.Link_Font_Size = 13.5;
                }
            }
        }

        private void PrepareMASettingFile()
        { }

        /// <summary>
        /// Shown by the draft link when the part has no OPN support; it only informs and changes
        /// nothing.
        /// </summary>
        private void Exit_Embedded_Service_Plugin()
        {
            MessageWindow.Do_Show_Dialog (
                MessageWindow.MessageButtons.OK,
                DialogPictureID.Info,
                "Additional Design Needed to Write Device/Resource Configuration to " +
                Part_Wizard.Design_Common.Part_Name + ".",
                "One button in the Outputs row must be set to <b>as-is</b>. " +
                "To write " + Part_Wizard.Design_Common.Part_Name +
                "'s device configuration using a Timing Software Framework, " +
                "the clocks and synthesizers output must be similarly set <b>as-is</b>. " +
                "Your changes were not saved. <br/><br/> Please try again.");
        }

        /// <summary>
        /// Selects both the design-check target and the subject named in the error dialog.
        /// </summary>
        private enum ServiceKind
        {
            OPN,
            Phase_Noise
        }

        private void Show_Service_Plugin(IServiceWizardEngine service)
        {
            // Diagnostic mode blocks every plugin before any design check runs.
            if (DiagnosticMode.Is_Active)
            {
                var result_id =
                    MessageWindow.Do_Show_Dialog(
                        MessageWindow.MessageButtons.OK,
                        DialogPictureID.Info,
                        "ClockBuilder Pro is in Diagnostic Mode. The plugins are disabled since they may fetch online information.",
                        "Disable Diagnostic Mode if you would like to explore (and fully patch in the case of the OPN Wizard) the plugins.");

                return;
            }

            //
            // Data is loaded into this wizard from the Prefs
            // container which was passed into this services constructor.
            //
            var which_svc =
                service is OPNWizardEngine ? ServiceKind.OPN : ServiceKind.Phase_Noise;

            if (!Check_Design_Common(which_svc))
                return;

            //
            // Show the dialog.
            //
            Part_Wizard.Wizard_Data.Showing_OPN_Wizard = true;

            var result = service.Show_Dialog (Part_Wizard.Host_Window);

            // Preferences are saved after the dialog closes, whatever its result.
            MyApp.Engine.Save_Prefs();

            Part_Wizard.Wizard_Data.Showing_OPN_Wizard = false;

            //
            // Refresh in case of profile.
            //
            Part_Wizard.Design_Common.Check (DeviceTarget.PN, true);

            // The service decides on close whether an update is available; the window then uses
            // the service's own update-check result.
            if (service.Show_Software_Update_Window_On_Close)   
                MyApp.Show_Update_Available_Window( 
                    SoftwareUpdateAvailableWindow.ModeID.ShowSkipAndRemind, 
                    service.Update_Check_Result.Info );
        }

        private bool Check_Design_Common(ServiceKind kind)
        {
            // OPN checks use the OPN_Literal target and every other kind uses PN. Only Num_Errors
            // decides the outcome, so a design with warnings but no errors passes.
            DeviceTarget target = kind == ServiceKind.OPN ? DeviceTarget.OPN_Literal : DeviceTarget.PN;
            var          result = Part_Wizard.Design_Common.Check(target, false);

            if (result.Num_Errors > 0)
            {
                var subject       = kind == ServiceKind.OPN ? Common.Resources.OPN : Common.Resources.ORDER_REQUEST;

                // All reported errors are listed, joined with <br/>, beneath a fixed request to
                // edit the design; the method then returns false so the caller stops.
                var result_id =
                    MessageWindow.Do_Show_Error_Html_Dialog (
                        "<b>Please edit your design to be compatible with the " + subject +
                        " feature of ClockBuilder Pro. " +
                        "If you are using an older version, then please consider updating " +
                        "your software to the latest commercial release. </b><br/>" +
                        result.Errors().Join("<br/>") +
                        "<br/>",
                        "Incompatible Design");

                return false;
            }

            return true;
        }

        private void Show_Design_Plan()
        {
            // The design plan viewer belongs to the wizard control's host window, reached through
            // a cast to PartWizardWindow.
            var hostWindow = Part_Wizard.Wizard_Control.Host_Window as PartWizardWindow;

            hostWindow.Design_Plan_Viewer.Show_Plan();
        }
    }
}
