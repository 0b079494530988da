/*
 * Drives a firmware window over an adapter object: a button either runs an adapter operation
 * (discover, download an image, program a board EEPROM, clone the EEPROM to a file, compare it to
 * files) or opens a file dialog. Every operation goes through Run_Action_Async, which runs it on a
 * pool thread with the window disabled and turns any exception into a red status and a warning
 * dialog. The user's choices live in Controller_Data, bound to the controls. Any property change
 * on Controller_Data or the adapter, or a change to the compare list, calls Update_UI, which sets
 * which controls are enabled.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Com.ValmeRix.Timing.Device.Firmware;

namespace A
{
    /// <summary>
    /// Interaction logic for FirmwareUpgradeWindow.xaml
    /// </summary>
    public partial class FirmwareUpgradeWindow : Window
    {

        /// <summary>
        /// Gives the window its own new adapter when none is passed in.
        /// </summary>
        public FirmwareUpgradeWindow()
            : this(new BradeFen_USBX_FirmwareUpgrade_View())
        {
        }

        /// <summary>
        /// Until the constructor assigns the passed adapter, this field holds the instance made by
        /// its initializer, and the first Update_UI call reads that instance.
        /// </summary>
        private BradeFen_USBX_FirmwareUpgrade_View Adapter_Local = new BradeFen_USBX_FirmwareUpgrade_View();  // adapter
        /// <summary>
        /// Owned by this window; its constructor starts Build_File_Type at AZ and
        /// Compare_File_Names as an empty collection, so both the file and standard build choices
        /// begin disabled.
        /// </summary>
        private FirmwareUpgradeWindowData          Controller_Data = new FirmwareUpgradeWindowData(); // controller's data

        public FirmwareUpgradeWindow(BradeFen_USBX_FirmwareUpgrade_View adapter)
        {
            InitializeComponent();

            this.Icon = SiApp.Engine.Icon;
            // The title suffix is read from the engine cast to WindowedAppEngine, so the app engine must be a
            // WindowedAppEngine or construction throws.
            this.Title = this.Title + JWZ.ZZ(3392) + ((WindowedAppEngine)SiApp.Engine).Model_Number;

            // Sets the initial enabled state before any handlers are connected.
            Update_UI();

            this.Adapter_Local = adapter;   // set adapter

            // connect the controller's data
            Controller_Data.PropertyChanged                      += Controller_Data_PropertyChanged;
            // Adapter events can be raised on the pool thread while an action runs, which is why
            // every handler goes through Update_UI.
            this.Adapter_Local.PropertyChanged                   += Adapter_Local_PropertyChanged;
            Controller_Data.Compare_File_Names.CollectionChanged += Controller_Data_CompareFiles_CollectionChanged;
            this.Adapter_Local.Message                           += On_Status_Update;
            Adapter_Text_1          .SetBinding(TextBlock.TextProperty            , new Binding(JWZ.ZZ(362)) { Source = adapter });
            Adapter_Text_2          .SetBinding(TextBlock.TextProperty            , new Binding(JWZ.ZZ(387)) { Source = adapter });
            // PropertyChanged pushes each keystroke into File_Path, so the Download button's
            // enabled state follows typing rather than waiting for focus loss.
            File_Path_TextBox       .SetBinding(TextBox.TextProperty              , new Binding(JWZ.ZZ(3435)) { Source = Controller_Data, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Standard_Build_ComboBox .SetBinding(Selector.SelectedItemProperty     , new Binding(JWZ.ZZ(3454)) { Source = Controller_Data });
            // Both radios bind the same Build_File_Type property, each to its own enum value, so
            // checking one selects WZ or ZZ.
            File_Build_Radio.Bind(Controller_Data, JWZ.ZZ(3483), FirmwareUpgradeWindowData.BuildFileType.WZ);
            Standard_Build_Radio.Bind(Controller_Data, JWZ.ZZ(3483), FirmwareUpgradeWindowData.BuildFileType.ZZ);
            EEPROM_Board_ComboBox   .SetBinding(Selector.SelectedItemProperty     , new Binding(JWZ.ZZ(3514)) { Source = Controller_Data });

            Standard_Build_Help.ToolTip = JWZ.ZZ(3545) + adapter.Standard_Firmware_Image_Filenames_Folder + JWZ.ZZ(3763);

            // init. the std build list
            if (adapter.Standard_Firmware_Image_Filenames != null)
                foreach (var i in adapter.Standard_Firmware_Image_Filenames)
                    Standard_Build_ComboBox.Items.Add(i);

            // init. the EEPROM build list
            foreach (var i in adapter.Board_ID_Table)
                EEPROM_Board_ComboBox.Items.Add(i.Key);
        }

        /// <summary>
        /// Any Controller_Data property change, including those from the bindings, refreshes the
        /// enabled state.
        /// </summary>
        private void Controller_Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_UI();
        }

        private void Adapter_Local_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_UI();
        }

        private void Controller_Data_CompareFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Update_UI();
        }

        /// <summary>
        /// Before discovery, clears the compare text, clone path and both compare result lists, and
        /// sets the build type to AZ, which disables both build choices and the Download button
        /// until one is picked again.
        /// </summary>
        private async void Discover_Button_Click(object sender, RoutedEventArgs e)
        {
            Compare_Results_Text.Text = "";
            Controller_Data.Clone_File_Path = "";
            Controller_Data.Build_File_Type = FirmwareUpgradeWindowData.BuildFileType.AZ;
            Controller_Data.File_Compare_Results.Matching.Clear();
            Controller_Data.File_Compare_Results.Mismatching.Clear();
            await Run_Action_Async(Discover_Devices);
        }

        private void Choose_File_Button_Click(object sender, RoutedEventArgs e)
        {
            // Nothing changes if the dialog is cancelled.
            var o = new Microsoft.Win32.OpenFileDialog();
            o.DefaultExt = JWZ.ZZ(3106)    ;
            o.Filter     = JWZ.ZZ(3115)    ;

            if (o.ShowDialog() == true)
            {
                File_Path_TextBox.Text = o.FileName ;
                Controller_Data.File_Path = o.FileName ;
            }
        }

        /// <summary>
        /// The image path is picked here on the UI thread so the pool-thread action only uses a
        /// local string. For example, with ZZ selected it uses Standard_Build.FullName.
        /// Download_Button is enabled only for WZ or ZZ.
        /// </summary>
        private async void Download_Button_Click(object sender, RoutedEventArgs e)
        {
            string filename;

            switch (Controller_Data.Build_File_Type)
            {
                case FirmwareUpgradeWindowData.BuildFileType.WZ     : filename = Controller_Data.File_Path         ; break;
                case FirmwareUpgradeWindowData.BuildFileType.ZZ     : filename = Controller_Data.Standard_Build.FullName ; break;
                default             : throw new Exception(JWZ.ZZ(3903));
            }

            await Run_Action_Async(() =>
            {
                Adapter_Local.Perform_Update(Adapter_Local.Mode, filename, 0, JWZ.ZZ(3916));
            });
        }

        private async void EEPROM_Button_Click(object sender, RoutedEventArgs e)
        {
            await Run_Action_Async(Program_EEPROM);
        }

        private async void Clone_Firmware_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog o = new Microsoft.Win32.SaveFileDialog();
            o.Filter        = JWZ.ZZ(3940);
            o.AddExtension  = true;
            o.Title         = JWZ.ZZ(3985);
            o.DefaultExt    = JWZ.ZZ(4018);

            // A cancelled dialog leaves the path empty, not the previous target.
            Controller_Data.Clone_File_Path = ""; // clear previous clone file location for later validation
            if (o.ShowDialog2() == true)
            {

                // Set before the action starts because Clone_Firmware reads it on the pool thread.
                Controller_Data.Clone_File_Path = o.FileName;

                // Shown only when the clone ran without an exception; a failed clone was already
                // reported as an error.
                if (await Run_Action_Async(Clone_Firmware))
                    MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Complete, JWZ.ZZ(4025) + Controller_Data.Clone_File_Path, JWZ.ZZ(4072), "");

            }
        }


        private async void Compare_Button_Click(object sender, RoutedEventArgs e)
        {
            await Run_Action_Async(Compare_Files);

            // Runs whatever Run_Action_Async returned, so after a failed compare this shows the
            // results object that was already in Controller_Data.
            Compare_Results_Text.Text = JWZ.ZZ(4101) + Controller_Data.File_Compare_Results.Matching.LZ(JWZ.ZZ(525)) + JWZ.ZZ(525);
            Compare_Results_Text.Text += JWZ.ZZ(4120) + Controller_Data.File_Compare_Results.Mismatching.LZ(JWZ.ZZ(525));



        }

        private void Compare_Choose_File_Control_Click(object sender, RoutedEventArgs e)
        {
            // The whole window stays disabled while the dialog is open.
            Window_Root.IsEnabled = false;
            var o = new Microsoft.Win32.OpenFileDialog();
            o.DefaultExt = JWZ.ZZ(3106);
            o.Filter = JWZ.ZZ(3115);
            o.Multiselect = true ;

            if (o.ShowDialog() == true)
            {
                // Only a confirmed selection replaces the list. Each Clear and Add raises
                // CollectionChanged and so calls Update_UI, which enables Compare once the list
                // has items and a device is detected.
                Controller_Data.Compare_File_Names.Clear();
                Compare_File_Names_Text.Text = "";

                foreach (var x in o.FileNames)
                    Controller_Data.Compare_File_Names.Add(x);

                Compare_File_Names_Text.Text = Controller_Data.Compare_File_Names.LZ(JWZ.ZZ(525));
            }
            Window_Root.IsEnabled = true;
        }


        /// <summary>
        /// Runs the action on a pool thread and keeps the whole window disabled until it ends; any
        /// exception is reported here, so callers never see it, and the result says whether the
        /// action ran without one.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> Run_Action_Async(Action action)
        {
            try
            {
                // The finally block re-enables the window on success and on failure. The await
                // resumes on the calling UI thread, so the finally block and Handle_Exception
                // touch controls from that thread.
                Window_Root.IsEnabled = false;
                await System.Threading.Tasks.Task.Run(action);
                return true;
            }
            catch (Exception ex)
            {
                Handle_Exception(ex);
                return false;
            }
            finally
            {
                Window_Root.IsEnabled = true;
            }
        }
      
        /// <summary>
        /// Logs the exception with EPK.DZ, sets the red error status, then shows a modal warning
        /// with the text from IBL.WA.
        /// </summary>
        private void Handle_Exception(Exception ex)
        {
            EPK.DZ(ex);

            UIUtils.Run_On_UI_Thread_Sync(Reset_Status_On_Error);

            MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Warning, IBL.WA(ex), JWZ.ZZ(3202), "");
        }

        private void On_Status_Update(object sender, BradeFen_USBX_FirmwareUpgrade_View.MessageArgs args)
        {
            UIUtils.Run_On_UI_Thread_Sync(() =>
            {
                // Resets the colour so a red error status turns black again on the next adapter
                // message.
                Status_Text.Foreground = Brushes.Black;
                Status_Text.Text = args.msg;
            });
        }

        /// <summary>
        /// Marshals to the UI thread because callers include adapter events raised on the pool
        /// thread.
        /// </summary>
        private void Update_UI()
        {
            UIUtils.Run_On_UI_Thread_Sync(Update_Controls_Enabled);
        }

        /// <summary>
        /// This method and the next three run on the pool thread through Run_Action_Async, so they
        /// use only the adapter and Controller_Data, not controls.
        /// </summary>
        private void Discover_Devices()
        {
            Adapter_Local.Discover(); // this discovers available devices
        }

        private void Program_EEPROM()
        {
            // Throws if no board is selected or the ID is not a key of Board_ID_Table; the EEPROM button is
            // enabled only with a non-empty ID.
            Adapter_Local.Perform_Board_Ini(Adapter_Local.Board_ID_Table[Controller_Data.EEPROM_Board_ID], 0);
        }

        private void Clone_Firmware()
        {
            // Uses the path set by Clone_Firmware_Click just before the action started.
            Adapter_Local.Save_EEPROM_To_File(Adapter_Local.Mode, Controller_Data.Clone_File_Path, "");
        }

        private void Compare_Files()
        {
            // File_Compare_Results is a plain auto-property with no change notification, so this
            // assignment does not call Update_UI.
            Controller_Data.File_Compare_Results = Adapter_Local.Compare_EEPROM_To_Files(Adapter_Local.Mode, Controller_Data.Compare_File_Names, "");
        }

        private void Reset_Status_On_Error()
        {
            // we got an exception, reset the UI
            Status_Text.Foreground = Brushes.Red;
            Status_Text.Text = JWZ.ZZ(3357);
        }

        private void Update_Controls_Enabled()
        {
            // Clone and choosing compare files need a detected device. Compare also needs at least
            // one chosen file. The EEPROM button needs write enable and a board ID whose OZ() is
            // above zero.
            Clone_Button.IsEnabled = Adapter_Local.DA_Detected;
            Compare_Choose_File_Button.IsEnabled = Adapter_Local.DA_Detected;
            EEPROM_Board_ComboBox.IsEnabled = Adapter_Local.EEPROM_Write_Enable;
            Compare_Button.IsEnabled = Controller_Data.Compare_File_Names.Any() & Adapter_Local.DA_Detected;
            Choose_File_Button.IsEnabled = Controller_Data.Build_File_Type == FirmwareUpgradeWindowData.BuildFileType.WZ;
            EEPROM_Button.IsEnabled = Adapter_Local.EEPROM_Write_Enable && Controller_Data.EEPROM_Board_ID.OZ() > 0;
            File_Path_TextBox.IsEnabled = Controller_Data.Build_File_Type == FirmwareUpgradeWindowData.BuildFileType.WZ;
            Standard_Build_ComboBox.IsEnabled = Controller_Data.Build_File_Type == FirmwareUpgradeWindowData.BuildFileType.ZZ;
            // Download needs a selected device plus a complete source. WZ needs a File_Path whose
            // OZ() is above zero, and ZZ needs a non-null Standard_Build. AZ matches neither, so
            // it always disables Download.
            Download_Button.IsEnabled = Adapter_Local.Selected_Device.OZ() > 0 && ((Controller_Data.Build_File_Type == FirmwareUpgradeWindowData.BuildFileType.WZ && Controller_Data.File_Path.OZ() > 0) ||
                                                               (Controller_Data.Build_File_Type == FirmwareUpgradeWindowData.BuildFileType.ZZ && Controller_Data.Standard_Build != null));
        }
    }
}
