/*
 * Hosts a modal window that sets up and launches an Si538x DUT analysis, either on a part read
 * through a field programmer on the selected evaluation board or on a saved dump file. The two
 * preference objects are bound to the window's controls, and their PropertyChanged events rerun
 * UpdateUI, which decides whether Start is enabled. Each device selection runs Layout_Control,
 * which rebuilds the API wrapper, hooks socket changes, creates the NVM burner and scans. The scan
 * then reads identifier settings into the text fields. The _id_settings and _ready_to_read_write
 * fields carry scan results into the Start button's enabled rule.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;

using Microsoft.Win32;

using Ookii.Dialogs.Wpf;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    public partial class Si538xDUTTesterWindow : Window
    {
        #region Data

        // ---------------------------------------------------------------------------
        //  PROPERTIES
        // ---------------------------------------------------------------------------

        private readonly Si538xDUTTesterPrefs _prefs;
        /// <summary>
        /// Handed to the burner as FP_Prefs; any change to it clears the identifier fields through
        /// FP_Prefs_PropertyChanged.
        /// </summary>
        private readonly FieldProgrammerInterfacePrefs _fp_prefs;

        /// <summary>
        /// Rebuilt on every Layout_Control call; Release_API unhooks the previous wrapper's socket
        /// event first.
        /// </summary>
        private Si538xAPIWrapper _api;
        /// <summary>
        /// Null when the selected API exposes no field programmer; the scan methods test for null
        /// before using it.
        /// </summary>
        private Si538xFieldProgrammerNVMBurner _field_programmer;
        /// <summary>
        /// Set true by Set_Identifier_Fields and by any FP preference change, and set false when a
        /// busy phase ends; in Device mode Start is enabled only while it is false.
        /// </summary>
        private bool _ready_to_read_write;
        /// <summary>
        /// Result of the last identifier read, or null after a failed scan, which keeps Start
        /// disabled in Device mode.
        /// </summary>
        private Si538xIdentifierSettings _id_settings;

        // ---------------------------------------------------------------------------
        //  UI VARIABLES
        // ---------------------------------------------------------------------------

        private double _base_width;      // Initial width

        // ---------------------------------------------------------------------------
        //  STATIC VARIABLES
        // ---------------------------------------------------------------------------

        private static string Scan_Error_Label = "Scan Error";

        #endregion

        #region Construction

        /// <summary>
        /// The preference objects are stored by reference, so edits made through the bound controls
        /// land directly in the caller's preferences.
        /// </summary>
        public Si538xDUTTesterWindow (Si538xDUTTesterPrefs  prefs, 
                                      FieldProgrammerInterfacePrefs fp_prefs)
        {

            InitializeComponent ( );
            this.Icon = SiApp.Engine.Icon;

            this._prefs = prefs;
            this._fp_prefs = fp_prefs;

            // Bind
            RadioButton_Field_Programmer.Bind (prefs, nameof (Si538xDUTTesterPrefs.Source_Mode), Si538xDUTAnalyzer.DUTSourceMode.Device);
            // Both radio buttons bind to the same Source_Mode property with different values, so
            // checking one switches the mode that UpdateUI reads.
            RadioButton_File.Bind (prefs, nameof (Si538xDUTTesterPrefs.Source_Mode), Si538xDUTAnalyzer.DUTSourceMode.DumpFile);

            DUT_Dump_File.Bind (prefs, nameof (Si538xDUTTesterPrefs.DUT_Dump_File));
            NVM_File.Bind (prefs, nameof (Si538xDUTTesterPrefs.NVM_File));
            Compare_NVM_Check.Bind (prefs, nameof (Si538xDUTTesterPrefs.Compare_To_NVM_File));

            // Added property changed
            this._prefs.PropertyChanged += this.Prefs_PropertyChanged;
            // A field-programmer setting change invalidates shown identifiers, so the handler
            // resets them to placeholders.
            this._fp_prefs.PropertyChanged += this.FP_Prefs_PropertyChanged;

            // Select Si538x devices and the supported board
            API_Selector.Selector = (d) => d.Part_Family_ID == PartFamilyID.Si538x_4x || d.Board_Type == BoardTypeID.EVB_Si5380_C__EVB_Si5383_C;

            // Device changed
            API_Selector.DeviceSelectionChanged += API_Selector_DeviceSelectionChanged;
            API_Selector.DeviceListChanged += API_Selector_DeviceListChanged;

            // Init UI
            this.UpdateUI ( );


            // Width
            this._base_width = this.Width;

            // Other
            Loaded          += this.Si538xDUTTesterWindow_Loaded;
            // Closing unhooks the socket event so the field programmer no longer calls back into
            // this window.
            this.Closed     += this.Si538xDUTTesterWindow_Closed;
            // Content-driven growth can push the window past the screen, so every size change
            // rechecks the height limit.
            SizeChanged     += Si538xDUTTesterWindow_SizeChanged;

        }

        /// <summary>
        /// Blocks until the window closes; the dialog result is discarded.
        /// </summary>
        public static void Show_Dialog (Window owner, Si538xDUTTesterPrefs prefs, FieldProgrammerInterfacePrefs fp_prefs)
        {

            _ = new Si538xDUTTesterWindow (prefs, fp_prefs) { Owner = owner }.ShowDialog ( );

        }

        public static void Show_Dialog (Window owner, FieldProgrammerInterfacePrefs fp_prefs)
        {

            // Uses the shared DUT_Tester preferences, so choices persist between openings of the
            // tester.
            Show_Dialog (owner, Si538xUIUtils.Prefs.DUT_Tester, fp_prefs);

        }

        #endregion

        #region Events

        private void Si538xDUTTesterWindow_Loaded (Object sender, RoutedEventArgs e)
        {

            // Runs the first device layout and scan once the window is shown, then clamps its
            // height.
            Layout_Control();
            Check_Max_Sizing();

        }

        private void Si538xDUTTesterWindow_Closed (Object sender, EventArgs e)
        {

            Release_API();

        }

        private void FP_SocketChanged (Object sender, SocketChangedEventArgs e)
        {

            Logger.Write ("FP_SocketChanged: {0}", e.New_Socket);
            // Layout_Control touches controls, so it is queued onto the UI thread rather than run
            // inline in the socket event.
            UIUtils.Run_On_UI_Thread_Async(() => Layout_Control());

        }

        private void Si538xDUTTesterWindow_SizeChanged (Object sender, SizeChangedEventArgs e)
        {
            Check_Max_Sizing();
        }

        private void API_Selector_DeviceListChanged (Object sender, DeviceAPISelectorControl.DeviceListChangedEventArgs e)
        {
        }

        private void API_Selector_DeviceSelectionChanged (Object sender, DeviceAPISelectorControl.DeviceSelectionChangedEventArgs e)
        {

            Logger.Write ("Selected device: {0}", e.API);
            // Every selection change fully rebuilds the wrapper, burner and identifier display.
            Layout_Control ( );

        }

        private void Button_Scan_FP_Click (Object sender, RoutedEventArgs e)
        {

            Scan_FP_And_Update_UI();

        }

        private void Button_Select_NVM_File_Click (Object sender, RoutedEventArgs e)
        {

            OpenFileDialog dlg = new OpenFileDialog
            {
                Filter = "Beyond IDE Project (.xspj)|*.xspj",
                Title = "Select PTE Design File",
            };

            OpenDesignResult s = new OpenDesignResult();
            // Only an explicit OK changes the NVM_File preference; cancelling leaves the previous
            // path.
            if (dlg.ShowDialog2(null) == true)
            {

                _prefs.NVM_File = dlg.FileName;

            }

        }

        private void Button_Select_Dump_File_Click (Object sender, RoutedEventArgs e)
        {

            OpenFileDialog dlg = new OpenFileDialog
            {
                Filter = "Device Dump Files (.dump)|*.dump",
                Title = "Select Dump File",
            };

            OpenDesignResult s = new OpenDesignResult();
            if (dlg.ShowDialog2(null) == true)
            {

                // Stores the chosen path in the preference the DUT_Dump_File field is bound to.
                _prefs.DUT_Dump_File = dlg.FileName;

            }

        }

        private void Button_Start_Click (Object sender, RoutedEventArgs e)
        {

            // The dialog opens at the saved Dest_Directory; the chosen folder goes only into the
            // options, and cancelling starts nothing.
            VistaFolderBrowserDialog dlg = new VistaFolderBrowserDialog();
            dlg.Description = "Select report output directory";
            dlg.UseDescriptionForTitle = true;
            dlg.SelectedPath = _prefs.Dest_Directory;
            if (dlg.ShowDialog(this) == true)
            {

                Si538xDUTAnalyzer.Options opts = new Si538xDUTAnalyzer.Options()
                {

                    DUT_Source_Mode = _prefs.Source_Mode,
                    PTE_NVM_File = _prefs.Compare_To_NVM_File ? _prefs.NVM_File : "",
                    Dest_Directory = dlg.SelectedPath,

                };

                // Device mode passes the live API, the burner and the identifiers from the last
                // scan; dump mode passes only the file path.
                if (_prefs.Source_Mode == Si538xDUTAnalyzer.DUTSourceMode.Device)
                {
                    opts.API        = _api.API;
                    opts.Burner     = _field_programmer;
                    opts.ID_Settings    = _id_settings;
                }

                else

                {
                    opts.DUT_Dump_File = _prefs.DUT_Dump_File;
                }

                // The status window is modal and owned by this window, so the tester stays blocked
                // until the run window closes.
                _ = new Internal.Si538xDUTTesterStatusWindow(opts) { Owner = this }.ShowDialog();

            }

        }

        private void Text_NVM_File_EditValueChanged (Object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {

            // Scrolls the field to its end so the file name, not the leading folders, stays
            // visible.
            UIUtils.Scroll_To_End(NVM_File, Start_Button);

        }

        private void Text_DUT_Dump_EditValueChanged (Object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {

            UIUtils.Scroll_To_End(DUT_Dump_File, Start_Button);

        }

        private void Hyperlink_RequestNavigate (Object sender, RequestNavigateEventArgs e)
        {

            // Opens the link's URI through UIUtils with a fixed label.
            UIUtils.Launch_URL(e.Uri.ToString(), "Northwind Timing");

        }

        private void Link_Copy_PN_RequestNavigate (Object sender, RequestNavigateEventArgs e)
        {
            // Nothing
        }


        private void Link_Copy_PN_Click (Object sender, RoutedEventArgs e)
        {
            
            // Copies the full part number shown after a scan; the confirmation dialog repeats it.
            String pn = PN_Full_Text.Text;
            UIUtils.Copy_Text_To_Clipboard(pn);

            var result = MessageWindow.Do_Show_Dialog(pn + " Part Number has been copied to the clipboard.", "", "");

        }


        #endregion

        #region Delegates

        private void FP_Prefs_PropertyChanged (Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Clears identifiers and flags the state as changed before UpdateUI, so Start stays
            // disabled until a new scan completes.
            _ready_to_read_write = true;
            Set_Identifier_Fields();
            UpdateUI();
        }

        private void Prefs_PropertyChanged (Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any preference change, such as mode, dump path or compare flag, re-evaluates
            // visibility and Start.
            UpdateUI();
        }

        #endregion

        #region Device

        /// <summary>
        /// Null-safe, so it can run before any device was selected and again when the window
        /// closes.
        /// </summary>
        private void Release_API()
        {

            if (_api?.FP != null)
            {
                _api.FP.SocketChanged -= FP_SocketChanged;
            }

        }

        /// <summary>
        /// Rebuilds everything for the current selection: unhook the old wrapper, wrap the new API,
        /// show or hide panels, then scan through the field programmer or read the DUT directly.
        /// </summary>
        private void Layout_Control()
        {
            // Release API
            Release_API();

            // Init API
            _api = new Si538xAPIWrapper((IDUTEVBDeviceAPI)API_Selector.Selection);

            Logger.Write("Selected Device = {0}", API_Selector.Selection);

            // Update UI
            API_Panel.SetVisible(_api.API != null);
            // With no usable API, only the panel is hidden and UpdateUI runs; the old burner and
            // identifiers are kept.
            if (_api.API != null)
            {
                if (_api.FP != null)
                {
                    _api.FP.SocketChanged += this.FP_SocketChanged;
                }

                Set_Identifier_Fields();

                // The identifier grid and programmer panel are shown only for the
                // EVB_Si5380_C__EVB_Si5383_C board.
                Identifier_Grid.SetVisible(_api.API.Board_Type == BoardTypeID.EVB_Si5380_C__EVB_Si5383_C);
                FP_Panel.SetVisible(_api.API.Board_Type == BoardTypeID.EVB_Si5380_C__EVB_Si5383_C);

                if (_api.FP != null)
                {
                    // Force_SPI_If_Socketed is false, and the burner shares this window's FP
                    // preferences.
                    _field_programmer = new Si538xFieldProgrammerNVMBurner(_api.API_FP)
                    {
                        Force_SPI_If_Socketed = false,
                        FP_Prefs = _fp_prefs
                    };

                    // The configuration popup is locked to the Si538xStandard family for
                    // read-and-write use, and the family shows in the caption only.
                    FP_Config.Bind
                    (
                        new FieldProgrammerConfigPopupEdit.Options()
                        {

                            Forced_Family = FieldProgrammerDeviceFamilyID.Si538xStandard,
                            FP = _api.FP,
                            Prefs = _api.FP_Prefs,
                            Use = FieldProgrammerUse.READ_AND_WRITE,
                            Family_Visibility = FieldProgrammerConfigPopupEdit.FamilyVisibility.ShowInCaptionButNotEditor,

                        }
                    );
                    Scan_FP_And_Update_UI();
                }
                else
                {
                    // Without a programmer, the DUT is read straight from the API and the flag is
                    // cleared so Start can enable.
                    _field_programmer = null;
                    Scan_DUT_And_Update_UI();
                    _ready_to_read_write = false;
                }
            }

            UpdateUI();
        }

        /// <summary>
        /// Shows busy state, resets fields, powers up, rejects an unknown part ID, scans the socket
        /// and reads identifiers. Any exception powers down, ends busy state and shows an error
        /// dialog instead of propagating.
        /// </summary>
        private void Scan_FP_And_Update_UI ( )
        {

            try
            {

                Executing_Status_UI_Update ( true );

                Set_Identifier_Fields ( );

                _field_programmer.Power_Up_And_Configure ( );

                // An unknown part ID after power-up is reported as an unprogrammed device and goes
                // straight to the error path.
                if (_api.DUT.Part_ID == PartID.Unknown) 
                {
                    throw new Exception("Device is not programmed");
                }
                _field_programmer.Scan ( );

                // This read powers the programmer up again and powers it down when done.
                Scan_DUT_And_Update_UI ( );

                Executing_Status_UI_Update ( false );

            }
            catch ( Exception e )
            {

                _field_programmer?.Power_Down ( );
                Executing_Status_UI_Update ( false );

                MessageWindow.Do_Show_Ex_Messages_Dialog ( "ERROR: Cannot complete scan of the design in the field programmer socket.", e, "", "Scan Error" );

            }

            // Reached after success or failure; with no burner there is no mode to report.
            if (_field_programmer == null)
            {
                return;
            }
            // The mode label is black when the target is OP_V2 or the socket is ready, otherwise
            // red; for example, a non-OP_V2 target with an unready socket shows red.
            Display_UI_Message(Mode_Text, _field_programmer.Mode_Label, _field_programmer.Target == FieldProgrammerTarget.OP_V2 || _field_programmer.Socket_State.Is_Ready);
            if (_field_programmer.Socket_State.Has_Socket == true)
            {
                // With a socket present and an OP_V2 target, the user is told the connected target
                // is used, and the flag set here disables Start.
                if (_field_programmer.Target == FieldProgrammerTarget.OP_V2)
                {
                    _ready_to_read_write = true;
                    MessageWindow.ResultID result = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Warning,
                                                    "The design in the field programmer for this device is different than the connected target." + Environment.NewLine + Environment.NewLine +
                                                    "The connected target will be used.", "Using Connected Target");
                }
            }
        }


        private void Scan_DUT_And_Update_UI()
        {

            try
            {

                // With a programmer, a missing DUT throws an empty exception that the catch turns
                // into the error text.
                if (_field_programmer != null)
                {

                    if (_field_programmer.DUT_Present == false)
                    {
                        throw new System.Exception();
                    }

                    _field_programmer.Power_Up_And_Configure();

                }

                // All four identifier fields come from this one read; any failure here or in
                // formatting falls to the catch.
                _id_settings = _api.DUT.Read_ID_Settings();

                PN_Text.Text = _id_settings.Part_And_Grade.Part_Name_Base;
                DSN_ID_Text.Text = _id_settings.DESIGN_ID.To_HEX_String();
                PN_Full_Text.Text = _id_settings.Part_Number.To_Display_String();
                Baseline_Text.Text = _id_settings.BASELINE_ID.ToString();

            }
            catch
            {

                // Clearing the settings keeps Start disabled after a failed read.
                _id_settings = null;

                // This exact text is what UpdateUI checks to hide the copy link.
                PN_Text.Text = Baseline_Text.Text = DSN_ID_Text.Text = PN_Full_Text.Text = "Scan Error";

            }

            if (_field_programmer != null)
            {

                // Runs after success and failure alike, so the programmer is powered down after
                // every scan.
                _field_programmer.Power_Down();

            }

        }

        /// <summary>
        /// The "------" placeholder is treated as neutral by Display_UI_Message and hides the copy
        /// link in UpdateUI.
        /// </summary>
        private void Set_Identifier_Fields()
        {
            // Set defaults
            _ready_to_read_write = true; 
            Mode_Text.Text = PN_Text.Text = PN_Full_Text.Text = Baseline_Text.Text = DSN_ID_Text.Text = "------";
            Mode_Text.Foreground = PN_Text.Foreground = DSN_ID_Text.Foreground = new SolidColorBrush(Colors.Black);
        }
        private void Display_UI_Message(TextBlock tb, String s, Boolean is_ok)
        {
            tb.Text = s;

            // Red only for a real message that is not OK; for example, is_ok false with "------"
            // still gives black.
            tb.Foreground = !is_ok && s != "------" ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black);
        }

        private void UpdateUI()
        {
            RadioButton_Group___Field_Programmer.SetVisible(_prefs.Source_Mode == Si538xDUTAnalyzer.DUTSourceMode.Device);
            RadioButton_Group___File.SetVisible(_prefs.Source_Mode == Si538xDUTAnalyzer.DUTSourceMode.DumpFile);
            // In dump mode Start needs only a non-empty dump path. In Device mode it needs an API,
            // identifiers whose Part_ID is neither Unknown nor None, and a cleared flag.
            Start_Button.IsEnabled = _prefs.Source_Mode != Si538xDUTAnalyzer.DUTSourceMode.Device ? !String.IsNullOrEmpty(_prefs.DUT_Dump_File) : (_api?.API != null && _id_settings != null && _id_settings.Part_ID != PartID.Unknown && _id_settings.Part_ID != PartID.None && !_ready_to_read_write);
            Select_NVM_File_Button.IsEnabled = NVM_File.IsEnabled = _prefs.Compare_To_NVM_File;
            // Copying is offered only when the full part number holds a real scan result.
            Copy_PN_Text.SetVisible(PN_Full_Text.Text != "Scan Error" && PN_Full_Text.Text != "------");
        }

        // UI
        private void Executing_Status_UI_Update(Boolean is_busy)
        {

            // Scan and Start are disabled for the duration of a scan.
            Scan_FP_Button.IsEnabled = !is_busy;
            Start_Button.IsEnabled = !is_busy;
            if (!is_busy)
            {
                UIUtils.Cursor_Normal();
                // Ending a busy phase clears the flag, which is what lets Start enable after a
                // successful scan.
                _ready_to_read_write = false;
            }

            if (is_busy)
            {
                UIUtils.Cursor_Busy();
            }

            // Runs last, so its Start rule overrides the plain enable set above once work is
            // finished.
            UpdateUI();

        }

        private void Check_Max_Sizing ( )
        {

            // Leaves a 40-pixel margin; for example, a 1040-pixel work area gives a 1000-pixel
            // limit.
            Double screen_height = SystemParameters.WorkArea.Height - 40;
            if (this.Height > screen_height)
            {

                // Only while sizing to content: switches to manual sizing, clamps the height and
                // sets the width to the initial width plus 20. Later calls leave the size alone.
                if ( SizeToContent == SizeToContent.Height )
                {

                    SizeToContent = SizeToContent.Manual;
                    this.Height = screen_height;
                    this.Width = _base_width + 20;
                }
            }
        }

        #endregion

    }
}
