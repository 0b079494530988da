/*
 * Drives a field-programmer panel that loads a device design project, scans the socketed part, and
 * burns either the design or a chosen hex file into the part's NVM. On load, a design is restored
 * from the saved project path, then checked by DRC and hashed. The burn button is enabled only
 * when that check passes and a scan reports NVM user space available. Each burn or firmware update
 * opens a modal status window whose Loaded handler runs the device work, while the burner's
 * progress and message events are marshalled onto the UI thread into that same window. A nesting
 * counter keeps the idle panel disabled across overlapping async steps, and pass/fail counts last
 * for the life of the control.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Microsoft.Win32;

using static A.ZRL;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using static Com.ValmeRix.Timing.WPF.Controls.DynamicFlowDocument;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using FileRestoreLevel = Com.ValmeRix.Timing.Misc.EncryptionMode;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.FieldProgrammer
{
	partial class Si5332FieldProgrammerNVMBurnControl :
        UserControl,
        IFieldProgrammerNVMBurnControl
    {
        /// <summary>
        /// Owner for every modal status window this control opens, so those windows stay on top of
        /// the host window.
        /// </summary>
        Window                                                                  UC_Window;
        /// <summary>
        /// Performs all scanning, burning, power and firmware work. Its progress and message events
        /// are wired to this control in the constructor, so it reports through whatever Burn_Window
        /// is current.
        /// </summary>
        private readonly Si5332FieldProgrammerNVMBurner                                        IO_Device;
	    Si5332APIWrapper                                                        IO_API;
                                                                              
        /// <summary>
        /// Running totals for the session, raised by both the design burn and the hex-file burn
        /// handlers and shown by Update_Counts_Status_UI.
        /// </summary>
        int                                                                     NVM_Burned_Pass_Count = 0;
        int                                                                     NVM_Burned_Fail_Count = 0;    

        /// <summary>
        /// Becomes true only in Load_Design_File_Async, after DRC passes and the hash is computed.
        /// Clear_FW_Status and every new load reset it, and without it Update_Buttons_UI keeps the
        /// burn button off.
        /// </summary>
        bool                                                                    Design_Checksum_OK = false;
                                                                                
        /// <summary>
        /// Set only by the hex file dialog and read by the file-burn Loaded handler. It stays null
        /// until the user picks a file, and the file-burn button is enabled only at that point.
        /// </summary>
        String                                                                  NVM_File_Name = null;
                                                                                
        /// <summary>
        /// Shared by the design burn, the hex-file burn and the firmware update. Each flow replaces
        /// it with a fresh window before ShowDialog, and the burner event handlers write into
        /// whichever window was assigned last.
        /// </summary>
        FieldProgrammerNVMBurnStatusWindow                                      Burn_Window = null;
                                                                            
        /// <summary>
        /// Created lazily on the first Config click and then reused. Its control is rebound on
        /// every click so it reflects the current programmer and preferences.
        /// </summary>
        PopupManager<FieldProgrammerConfigControl>                              PopupMgr_Config = null;

        /// <summary>
        /// Read through the application-wide preferences on every access rather than cached, so
        /// changes made elsewhere are seen here.
        /// </summary>
        Si5332FieldProgrammerNVMBurnPrefs                                       Prefs { get { return Si5332GUIApp.API.Prefs.Standard_NVM_Burn_Tool; } }

        FieldProgrammerInterfacePrefs                                 Interface_Prefs = null;

        int                                                                     Disabled_Count                          = 0;
        /// <summary>
        /// Nesting counter, not a flag. For example, Load_Design_File_Async raises it to 1 (busy
        /// cursor, panel off), the nested scan raises it to 2 and lowers it back to 1 with no
        /// cursor change, and the final decrement to 0 restores the cursor and re-enables the
        /// panel.
        /// </summary>
        int                                                                     Disabled
        {
            get { return Disabled_Count; }
            set
            {
                Disabled_Count          = value;

                Panel_Idle.IsEnabled    = Disabled_Count == 0;

                // Cursor changes happen only on the 0 and 1 transitions, so nested increments to 2
                // or more leave the busy cursor alone.
                if (value == 0) UIUtils.Cursor_Normal();
                if (value == 1) UIUtils.Cursor_Busy();
            }
        }

        public Si5332FieldProgrammerNVMBurnControl (
            Window uc_window,
            FieldProgrammerDeviceAPI api 
        )
        {
            InitializeComponent();

            UC_Window = uc_window;
            
            IO_API    = new Si5332APIWrapper((IDUTEVBDeviceAPI)api);
            IO_Device = new Si5332FieldProgrammerNVMBurner(api);

            // The burner and the interface-config UI share the same FP_Prefs object from the API,
            // so a preference change seen by one is seen by the other.
            IO_Device.FP_Prefs                                       = api.FP_Prefs;
            IO_Device.Data_Source                                    = 0;
            // The burner raises these while it works; each handler forwards the data to
            // Burn_Window on the UI thread.
            IO_Device.ProgressBarStart                              += this.Burner_ProgressBarStart;
            IO_Device.ProgressBarUpdate                             += this.Burner_ProgressBarUpdate;
            IO_Device.ProgressBarEnd                                += this.Burner_ProgressBarEnd;
            IO_Device.Message                                       += this.Burner_Message;

            Interface_Prefs = api.FP_Prefs;

            Value_Field_Project_File.Text = "None";

            // Initial state before any design is known: scan labels show None, counts show zero,
            // and the burn button stays disabled because Design_Checksum_OK is false.
            Clear_Scan_Status_UI();
            Update_Interface_Config_UI();
            Update_Buttons_UI();
            Update_Counts_Status_UI();
            Clear_FW_Status();
            Update_Device_Status_UI();

            // Re-evaluates the NVM-file panel's visibility whenever the locked-feature enable
            // state changes.
            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, Locked_Features_Enable_Changed);
            
        }

        /// <summary>
        /// Restores the last project, if its file still exists, before hooking up preference and
        /// socket events. Unloaded removes exactly these three subscriptions.
        /// </summary>
        async Task IFieldProgrammerNVMBurnControl.Loaded()
        {
            if (File.Exists(Prefs.Project_File))
            {
                Exception restore_error = null;

                // A restore failure is held until after Load_Design_File_Async has run, so the UI
                // still shows the file with a failed status and any scan runs before the error
                // dialog appears.
                try
                {
                    // Do_Design_Restore stores the design in IO_Device.Design as a side effect;
                    // the returned value is not used here.
                    var design = await UIUtils.Run_Sync_Task(() => Do_Design_Restore());
                }
                catch (Exception x) 
                {
                    restore_error = x;
                }

                await Load_Design_File_Async(Prefs.Project_File);

                Update_Buttons_UI();

                if (restore_error != null) MessageWindow.Do_Show_Ex_Messages_Dialog("Error", restore_error, "Continue scanning", "", "");
            }

            Prefs.PropertyChanged                                   += Burner_Prefs_PropertyChanged;
            IO_API.FP_Prefs.PropertyChanged                         += FP_Prefs_PropertyChanged;
            IO_API.FP.SocketChanged                                 += FP_SocketChanged;            
        }

        private void Locked_Features_Enable_Changed(VBL value)
        {
            Update_Device_Status_UI();
        }

        void IFieldProgrammerNVMBurnControl.Unloaded()
        {
            Prefs.PropertyChanged                                   -= Burner_Prefs_PropertyChanged;
            IO_API.FP_Prefs.PropertyChanged                         -= FP_Prefs_PropertyChanged;
            IO_API.FP.SocketChanged                                 -= FP_SocketChanged;            
        }

        public void Update_Device_Status_UI()
        {
            // The hex-file burn panel is shown only when the BiasCal locked feature is available;
            // otherwise it is collapsed entirely.
            Panel_NVM_File.Visibility = Locked_Features.Available[LFA.BiasCal] ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Events
        /// <summary>
        /// Opens a project and passes the outcome to Load_Design_File_Async. Cancel leaves
        /// everything unchanged, and any unrecognized result ID throws.
        /// </summary>
        async void Button_Select_Project_Click(object sender, RoutedEventArgs e)
        {
            var result = await TimingUIUtils.Open_Project<Si5332Design>();

            switch (result.Result)
            {
                case OpenFileResultID.Opened:
                    IO_Device.Design        = result.Design;
                    Prefs.Project_File      = result.Filename;
                    break;

                case OpenFileResultID.Cancelled:
                    return;

                case OpenFileResultID.Error:
                    // On error the design and the saved path are cleared, but the load step still
                    // runs with the returned filename, which then shows with a failed status
                    // because there is no design.
                    IO_Device.Design        = null;
                    Prefs.Project_File      = "";
                    break;

                default:
                    throw new Exception("Unexpected result while opening the project");
            }

            await Load_Design_File_Async(result.Filename);

            Update_Buttons_UI();
        }

        /// <summary>
        /// Clears only the design side (design, saved path, checksum, DRC text). Scan results and
        /// burn counts are kept.
        /// </summary>
        void Button_Clear_Project_Click(object sender, RoutedEventArgs e)
        {
            IO_Device.Design       = null;
            Prefs.Project_File     = "";
            Clear_FW_Status();
            Update_Buttons_UI();
        }

        void Button_OPN_Lookup_Click(object sender, RoutedEventArgs e)
        {
            UIUtils.Launch_URL("http://www.valmerix.com/products/development-tools/software/pages/si5332-device-part-number-decoder.aspx", "Part Number Lookup");
        }

        /// <summary>
        /// async void event handler: exceptions are caught here because otherwise they would escape
        /// onto the dispatcher.
        /// </summary>
        async void Button_Burn_NVM_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await Power_Up_Cycle_And_Connect_Burn_Status_Window();
            }
            catch (Exception x)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("Unhandled Error", x, "", "The operation was aborted.", "");
            }
        }

        void Button_Clear_Scan_Click(object sender, RoutedEventArgs e)
        {
            Clear_Scan_Status_UI();
        }

        async void Button_Scan_Click(object sender, RoutedEventArgs e)
        {
            // Passing true clears the pass/fail LED before the scan.
            await Scan_For_File_Burning_Async(true);
        }

        /// <summary>
        /// The burner may raise this off the UI thread, so the window call is marshalled
        /// synchronously. Burn_Window must already be assigned before the burner starts.
        /// </summary>
        void Burner_ProgressBarStart(object sender, Si5332FieldProgrammerNVMBurner.ProgressBarStartEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync
            (
                () => Burn_Window.Start_Progress(e.Minimum, e.Maximum)
            );
        }

        void Burner_ProgressBarUpdate(object sender, Si5332FieldProgrammerNVMBurner.ProgressBarUpdateEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync
            (
                () => Burn_Window.Update_Progress(e.Position)
            );
        }

        void Burner_ProgressBarEnd(object sender, Si5332FieldProgrammerNVMBurner.ProgressBarEndEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync(Do_Burn_ProgressBarEnd);
        }

        void Burner_Message(object sender, Si5332FieldProgrammerNVMBurner.MessageEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync
            (
                () => Burn_Window.Set_Status_Message(e.Message)
            );
        }

        void Burner_Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_Buttons_UI();
        }

        /// <summary>
        /// A change to FW_Check_Disabled_Threshold is ignored; any other interface preference
        /// change makes the previous scan result stale, so it is cleared.
        /// </summary>
        void FP_Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FieldProgrammerInterfacePrefs.FW_Check_Disabled_Threshold)) return;

            Clear_Scan_Status_UI();
            Update_Buttons_UI();
        }

        /// <summary>
        /// Socket changes arrive from the programmer, so the UI reset runs on the UI thread.
        /// </summary>
        void FP_SocketChanged(object sender, SocketChangedEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Sync(FP_Socket_Changed);
        }


        void Button_Config_Click(object sender, RoutedEventArgs e)
        {
            if (PopupMgr_Config == null)
            {
                // Created with null arguments on the first click only; later clicks reuse this
                // manager and its control.
                PopupMgr_Config = new PopupManager<FieldProgrammerConfigControl>(null, null);

                PopupMgr_Config.Control = new FieldProgrammerConfigControl();
            }
                     
            PopupMgr_Config.Control.Bind
            (
                new FieldProgrammerConfigControl.Options
                {
                    FP       = IO_API.FP,
                    Show_Family = false,
                    Prefs       = IO_API.FP_Prefs,
                    Use         = FieldProgrammerUse.Standard_Usage
                }
            );

            PopupMgr_Config.Show(Button_Config);
        }

        void Button_Choose_NVM_File_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = "Hex Files (*.hex)|*.hex";

            // ShowDialog returns a nullable bool, so only an explicit true counts as a chosen
            // file. Cancel keeps the previous file and button state.
            var result = dlg.ShowDialog(); if (result == true)
            {
                Value_Field_NVM_File_Name.Text  = dlg.FileName;
                NVM_File_Name = dlg.FileName;
                Button_Burn_NVM_File.IsEnabled  = true;
            }
        }

        async void Button_Burn_NVM_File_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await Burn_NVM_File_Async();
            }
            catch (Exception x)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("Unhandled Error", x, "", "The operation was aborted.", "");
            }                       
        }
        #endregion Events
        #region Update_UI
        /// <summary>
        /// Fixes the programmer family and hides the family selector, so the shared config editor
        /// can only target this device family in NVM-burner use.
        /// </summary>
        private void Update_Interface_Config_UI()
        {
            Config_Popup_Edit.Bind
            (
                new FieldProgrammerConfigPopupEdit.Options
                {
                    Forced_Family       = FieldProgrammerDeviceFamilyID.Si5332,
                    FP                  = IO_API.FP,
                    Prefs               = IO_API.FP_Prefs,
                    Use                 = FieldProgrammerUse.NVM_Burner,
                    Family_Visibility   = FieldProgrammerConfigPopupEdit.FamilyVisibility.HideAways
                }
            );

            Grid_Interface_Config.Visibility = Visibility.Visible;
        }

        private void Update_Buttons_UI()
        {
            // Burning needs both a design that passed DRC and hashing, and a scan that found NVM
            // user space on the part.
            var can_burn = Design_Checksum_OK && IO_Device.NVM_User_Space_Available;

            Button_Burn_NVM.IsEnabled = can_burn;

            UIElementDepProps.SetInput_Needed(Button_Select_Project, IO_Device.Design == null);
            // The Input_Needed hint on the burn button follows the same can_burn condition that
            // enables it.
            UIElementDepProps.SetInput_Needed(Button_Burn_NVM, can_burn);

            Button_Clear_Project.IsEnabled = !String.IsNullOrEmpty(Prefs.Project_File);
        }

        /// <summary>
        /// Resets the three scan labels to None in black and disables Clear Scan until the next
        /// scan sets it again.
        /// </summary>
        private void Clear_Scan_Status_UI()
        {
            Value_Label_Scan_Status.Text            = "None";
            Value_Label_OPN.Text                    = "None";
            Value_Label_Factory_Revision.Text       = "None";

            var black = new SolidColorBrush(Colors.Black);

            Value_Label_Scan_Status.Foreground      = black;
            Value_Label_OPN.Foreground              = black;
            Value_Label_Factory_Revision.Foreground = black;

            Button_Clear_Scan.IsEnabled             = false;
        }

        /// <summary>
        /// Shows the result of a design load already placed in IO_Device.Design. The name is only
        /// displayed; the file is not read here.
        /// </summary>
        private async Task Load_Design_File_Async(String filename)
        {
            ++Disabled;

            Set_Status_Column(Value_Field_Project_File, filename, IO_Device.Design != null);

            Value_Design_ID.Text = IO_Device.Design != null ? "(CBPro " + IO_Device.Design.CBPro_Version?.ToString() : "None";

            // Reset before validation, so any path that does not reach the end of a successful DRC
            // leaves burning disabled.
            Design_Checksum_OK              = false;

            FieldProgrammerChecksumControl_1.Clear_Checksum();
            FieldProgrammerDesignIDControl_1.Set(IO_Device.Design);
            FieldProgrammerPartNumberControl_1.Set(IO_Device.Design);
            
            if (IO_Device.Design != null)
            {
                // Multiprofile designs are rejected outright. The checksum stays cleared and no
                // scan is run.
                if (IO_Device.Design.Config.Enable_Multiprofile)
                {
                    Text_Box_DRC_Result.Update_With_Error("Multiprofile not supported in Preview Software");
                }
                else
                {
                    // The hash covers the user-space registers compiled for burning, so the
                    // displayed checksum matches what a burn writes.
                    var options = new ExportRegistersOptions
                    {
                        Mode    = ExportRegistersModeID.Compile,
                        Target  = DeviceTarget.User_Space
                    };

                    try
                    {
                        if (await Text_Box_DRC_Result.Update_With_DRC(IO_Device.Design, true))
                        {
                            var hash = new DesignConfigHash(IO_Device.Design, options);

                            FieldProgrammerChecksumControl_1.Set_Checksum(hash.Hash_String_Long);

                            Design_Checksum_OK = true;
                        }                        
                    }
                    catch (Exception x)
                    {
                        // A DRC or hashing exception is shown in the DRC box rather than thrown,
                        // so the rest of the load still runs and Disabled is still decremented.
                        Text_Box_DRC_Result.Update_With_Error(x.Explain_Exception());
                    }

                    // A scan runs after every non-multiprofile load if a part is present, even
                    // when DRC failed, so the part labels stay current.
                    if (IO_Device.DUT_Present)
                    {
                        await Scan_For_File_Burning_Async(true);
                    }                                          
                }
            }
            else
            {
                Clear_FW_Status();
            }

            Update_Buttons_UI();

            --Disabled;
        }

        private void Update_Verification_Status_UI()
        {
            Set_Status_Column(Value_Label_Scan_Status, IO_Device.DUT_Label, IO_Device.DUT_Present);

            // The part-number label has three cases. With a part, free user space and a design, it
            // is forced to plain black. With a part but no design, its status is always true.
            // Otherwise its status follows NVM_User_Space_Available.
            if (IO_Device.DUT_Present && IO_Device.NVM_User_Space_Available && IO_Device.Design != null)
            {
                Value_Label_OPN.Text           = IO_Device.NVM_Label;
                Value_Label_OPN.Foreground     = new SolidColorBrush(Colors.Black);
            }
            else if (IO_Device.DUT_Present && IO_Device.Design == null)
            {
                Set_Status_Column(Value_Label_OPN, IO_Device.NVM_Label, true);
            }
            else
            {
                Set_Status_Column(Value_Label_OPN, IO_Device.NVM_Label, IO_Device.NVM_User_Space_Available);
            }

            Set_Status_Column(Value_Label_Factory_Revision, IO_Device.Design_ID_Label, IO_Device.DUT_Present);

            Update_Buttons_UI();
            Button_Clear_Scan.IsEnabled = true;
        }

        private void Update_Counts_Status_UI()
        {
            // The success count always shows a true status; the error count shows true only while
            // it is zero.
            Set_Status_Column(Value_Label_NVM_Success_Count, NVM_Burned_Pass_Count.ToString(), true);
            Set_Status_Column(Value_Label_NVM_Error_Count, NVM_Burned_Fail_Count.ToString(), NVM_Burned_Fail_Count == 0);
        }

        /// <summary>
        /// Powers the part up, configures it and powers it down again before the status window
        /// opens. The actual burn starts from the window's Loaded handler.
        /// </summary>
        private async Task Power_Up_Cycle_And_Connect_Burn_Status_Window()
        {
            await IO_Device.Power_Up_And_Configure_Async();

            await IO_Device.Power_Down_Async();
                        
            Burn_Window = new FieldProgrammerNVMBurnStatusWindow()
            {
                Owner       = UC_Window
            };

            Burn_Window.Loaded += Burn_Status_Window_Loaded;

            // ShowDialog blocks until the user closes the window. The Loaded handler runs the burn
            // meanwhile, and the handler is detached afterward so the next window starts with no
            // stale subscription.
            Burn_Window.ShowDialog();

            Burn_Window.Loaded -= Burn_Status_Window_Loaded;
        }

        /// <summary>
        /// Burns the chosen hex file while the status window is shown. Unlike the design burn, it
        /// does not rescan afterward.
        /// </summary>
        private async void Burn_NVM_File_Status_Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await IO_Device.Burn_NVM_File_Async(NVM_File_Name);

                Burn_Window.Set_Result(ContentMode.Text, true, "NVM File Burned");

                NVM_Burned_Pass_Count++;
            }
            catch (Exception x)
            {
                Burn_Window.Set_Result(ContentMode.Text, false, x.Explain_Exception());
                NVM_Burned_Fail_Count++;
            }

            Update_Counts_Status_UI();
        }
        
        private void Set_Status_Column(TextBlock field, String text, bool status)
        {
            FieldProgrammerUIUtils.Set_Status_Text(field, text, status);
        }
        #endregion Update_UI

        #region Methods
        /// <summary>
        /// Drops every design-derived display and disables burning by clearing the checksum flag.
        /// Scan labels and counts are left as they are.
        /// </summary>
        private void Clear_FW_Status()
        {
            Design_Checksum_OK                              = false;

            FieldProgrammerChecksumControl_1.Clear_Checksum();

            Text_Box_DRC_Result.Clear();

            FieldProgrammerDesignIDControl_1.Clear();
            FieldProgrammerPartNumberControl_1.Clear();

            Value_Field_Project_File.Text                   = "None";
            Value_Design_ID.Text                            = "None";
            Value_Field_NVM_File_Name.Text                  = "None";
        }
        
        private void Do_Burn_ProgressBarEnd()
        {
            Burn_Window.Hide_Progress();
        }

        private void FP_Socket_Changed()
        {
            Clear_Scan_Status_UI();
            Update_Interface_Config_UI();
            Update_Buttons_UI();
        }
                
        /// <summary>
        /// Restores only the essential level of the saved project and assigns it to the burner in
        /// the same expression.
        /// </summary>
        private Si5332Design Do_Design_Restore()
        {
            return IO_Device.Design = Si5332Design.Restore(Prefs.Project_File, FileRestoreLevel.Essential);
        }

        /// <summary>
        /// Scans the part if the programmer firmware allows burning; otherwise it offers a firmware
        /// update instead of scanning. The verification labels are refreshed whatever the outcome.
        /// </summary>
        private async Task Scan_For_File_Burning_Async(bool clear_led)
        {
            ++Disabled;

            try
            {
                if (IO_Device.FW_Can_Burn())
                {
                    if (clear_led) IO_Device.Clear_Pass_Fail_LED();

                    await IO_Device.Scan_Async();
                }
                else
                {
                    // Declining the update throws, and the outer catch reports it as a scan error.
                    // A failed update is reported separately and does not reach the outer catch.
                    if (MessageWindow.Do_Show_OK_Cancel_Dialog(DialogPictureID.Warning, "Firmware", "Firmware Update Required", "The field programmer firmware must be updated before the part can be scanned.", "Update Firmware", "") != MessageWindow.ResultID.OK)
                    {
                        throw new Exception("The field programmer firmware was not updated.");
                    }

                    try
                    {
                        await Update_Firmware_Async();
                    }
                    catch (Exception x)
                    {
                        MessageWindow.Do_Show_Ex_Messages_Dialog("Firmware Update Error", x, "", "The firmware could not be updated.", "");
                    }
                }
            }
            catch (Exception x)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("Scan Error", x, "", "The part could not be scanned.", "");
            }

            // Runs even after a failure, so the labels and Clear Scan button always reflect the
            // burner's current state.
            Update_Verification_Status_UI();

            --Disabled;
        }

        /// <summary>
        /// Follows the same modal pattern as the design burn: the Loaded handler does the work and
        /// ShowDialog blocks until the window is closed.
        /// </summary>
        private async Task Burn_NVM_File_Async()
        {
            Burn_Window = new FieldProgrammerNVMBurnStatusWindow()
            {
                Owner = UC_Window
            };

            Burn_Window.Loaded += Burn_NVM_File_Status_Window_Loaded;
            Burn_Window.ShowDialog();
            Burn_Window.Loaded -= Burn_NVM_File_Status_Window_Loaded;
        }

        private async Task Update_Firmware_Async()
        {           
            Burn_Window = new FieldProgrammerNVMBurnStatusWindow()
            {
                Owner = UC_Window
            };

            // Sets the busy cursor directly rather than through Disabled, so the counter is not
            // changed.
            UIUtils.Cursor_Busy();
            Burn_Window.Loaded += Update_Firmware_Window_Loaded;
            Burn_Window.ShowDialog();
            Burn_Window.Loaded -= Update_Firmware_Window_Loaded;
        }

        /// <summary>
        /// Runs the firmware update while the status window is open. A failure is shown only as a
        /// generic message in the window; the exception detail is not displayed.
        /// </summary>
        private async void Update_Firmware_Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await IO_Device.Update_Firmware_Async();

                Burn_Window.Set_Result(ContentMode.Text, true, "Firmware Updated");
            }
            catch (Exception)
            {
                Burn_Window.Set_Result(ContentMode.Text, false, "Unhandled Error");
            }
            finally
            {
            UIUtils.Cursor_Busy();
            }
        }

        /// <summary>
        /// Burns the design, records the result in the window and the counts, then rescans the
        /// part.
        /// </summary>
        private async void Burn_Status_Window_Loaded(object sender, RoutedEventArgs e)
        {
            string result;

            try
            {
                await IO_Device.Burn_Async();

                result = "Burn OK";
                Burn_Window.Set_Result(ContentMode.Text, true, result);
                NVM_Burned_Pass_Count++;
            }
            catch (Exception x)
            {
                result = x.Explain_Exception();
                Burn_Window.Set_Result(ContentMode.Text, false, result);
                NVM_Burned_Fail_Count++;
            }

            Update_Counts_Status_UI();

            // Rescans with clear_led false, so the pass/fail LED set by the burn stays lit.
            await Scan_For_File_Burning_Async(false);           
        }
        #endregion Methods

        /// <summary>
        /// Forwards the interface's IsEnabled to the UserControl's own IsEnabled, so the host can
        /// enable or disable the whole control.
        /// </summary>
        bool IFieldProgrammerNVMBurnControl.IsEnabled { get => IsEnabled; set => IsEnabled = value; }
    }
}
