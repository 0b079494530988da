/*
 * Lets the user pick a DUT register dump file and turns it into text reports written beside it.
 * The constructor binds the path edit box to the shared prefs object and re-evaluates the Create
 * button whenever any pref changes, so the button is enabled only while a non-blank path is set.
 * Clicking Create derives four output paths from the dump path and asks before overwriting any
 * that already exist. It then parses the dump, writes three reports and a decrypted copy inside a
 * task, and offers to open the results. A second class stores firmware download choices under
 * string keys.
 */
using Com.ValmeRix.Timing.Device.Si538x.UI;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SiError = Com.ValmeRix.Timing.Misc.FormattedException;
using System.Windows;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    /// <summary>
    /// Interaction logic for Si538xCreateDUTDumpReportWindow.xaml
    /// </summary>
    public partial class Si538xCreateDUTDumpReportWindow : Window
    {
        private readonly Si538xCreateDUTDumpReportPrefs Report_Prefs;

        public Si538xCreateDUTDumpReportWindow(Si538xCreateDUTDumpReportPrefs prefs)
        {
            InitializeComponent();
            Report_Prefs = prefs;
            Dump_File_Edit.Bind(prefs, "Dump_File");
            // Any property change on the prefs, not only Dump_File, re-runs the enable check; the
            // call after it sets the initial state.
            prefs.PropertyChanged += delegate { Update_Create_Button_State(); };
            Update_Create_Button_State();
        }
        /// <summary>
        /// Uses the application-wide DUT dump report prefs, so the chosen path is shared with other
        /// users of that object.
        /// </summary>
        public Si538xCreateDUTDumpReportWindow() : this(Si538xUIUtils.Prefs.DUT_Dump_Report) { }

        private void Button_Select_Dump_File_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = "Dump Files|*.txt;*.dump;*.si538xdump|All Files (*.*)|*.*";
            dialog.Title = "Select DUT Register Dump File";
            if (dialog.ShowDialog2(null) == true)
            {
                // Setting the pref also updates the bound edit box and, through PropertyChanged,
                // the Create button.
                Report_Prefs.Dump_File = dialog.FileName;
            }
        }

        private async void Button_Create_Click(object sender, RoutedEventArgs e)
        {
            Si538xDUTDump dump = null;
            UIUtils.Cursor_Busy();
            // Disabled here so a second click cannot start another run; every exit path below
            // calls Restore_UI to re-enable it.
            Button_Create.IsEnabled = false;
            var directory = System.IO.Path.GetDirectoryName(Report_Prefs.Dump_File);
            string basePath;
            // For a dump at C:\data\run1.dump, directory is C:\data and basePath is C:\data\run1,
            // so the settings report becomes C:\data\run1_settings_with_non_defaults.txt.
            basePath = System.IO.Path.Combine(directory, System.IO.Path.GetFileNameWithoutExtension(Report_Prefs.Dump_File));
            var mimiFile = basePath + "_return_to_mimi.txt";
            var settingsFile = basePath + "_settings_with_non_defaults.txt";
            var decodedFile = basePath + "_decoded_prefilter.txt";
            var characterizationFile = basePath + "_charactarization.txt";
            {// check for existing files
                var existingFiles = new List<string>();
                foreach (var file in new[] { mimiFile, settingsFile, decodedFile, characterizationFile })
                {
                    if (File.Exists(file))
                        existingFiles.Add(Path.GetFileName(file));
                }
                // The prompt appears only when at least one of the four outputs already exists;
                // answering No leaves all files untouched.
                if (existingFiles.Count > 0 && MessageWindow.Do_Show_Html_Dialog(MessageWindow.MessageButtons.YesNo, DialogPictureID.Help,
                     "<span class='mono'><i><b>" + directory + @"</b></i> already contains one or more output files from a prior analysis:</span><br />"
                        + "" + directory + @"<br />" + "&nbsp;&nbsp;&nbsp;&nbsp;" + existingFiles.Join("<br />&nbsp;&nbsp;&nbsp;&nbsp;") + @"<br />",
                                            "Replace these DUT Data Dump File Analysis Output files?") == MessageWindow.ResultID.No)
                {
                    Restore_UI();
                    return;
                }
            }
            try
            {
                // The parse and report writing run in this delegate; an exception thrown inside it
                // reaches the catch below through the await.
                await TaskEx.Run(delegate
                {
                    dump = new Si538xDUTDump(Report_Prefs.Dump_File);
                    var options = new Si538xDUTDump.SettingsReportOptions()
                    {
                        Current_NVM_Bank_Only = dump.Non_Volatile_Mode == Si538xDUTDump.NonVolatileReadMode.CurrentBankOnly,
                        Customer_Documented_Only = false,
                        Format = LineOutputFormat.Mimi_Return_To_Mimi,
                        Setting_Name_Mode = SettingNameMode.Name_Only,
                    };
                    // One options object is reused for all three reports; only Format changes
                    // between calls, so name mode and bank filtering stay the same.
                    dump.Report(options, characterizationFile);
                    options.Format = LineOutputFormat.Setting_With_Nondefault;
                    dump.Report(options, settingsFile);
                    options.Format = LineOutputFormat.Table_View_And_Text;
                    dump.Report(options, decodedFile);

                    try
                    {
                        // A FormattedException from decryption is swallowed, so the reports above
                        // are kept and only the decrypted copy is not written.
                        var decrypted = Si538xDUTDump.Decrypt(Report_Prefs.Dump_File);
                        File.WriteAllText(mimiFile, decrypted);
                    }
                    catch (SiError) { }
                });
            }
            catch (Exception ex)
            {
                Restore_UI();
                Log.Error(ex, "green='-Create Mimi Script From DUT Data Dump-'");
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "<b><u><span class='green'>Create Mimi Script From DUT Data Dump</span></u> Failure</b>");
                return;
            }
            Restore_UI();
            var messageWindow = new MessageWindow();
            messageWindow.Custom1_Caption = "Open Settings Report";
            // The second button, which opens the decrypted copy, is offered only when the dump
            // came from an encrypted file.
            if (dump.Via_Encrypted_File)
            {
                messageWindow.Buttons = MessageWindow.MessageButtons.Custom1And2Cancel;
                messageWindow.Custom2_Caption = "Open Decrypted<br/>Dump File";
            }
            else
                messageWindow.Buttons = MessageWindow.MessageButtons.Custom1Cancel;
            messageWindow.Picture = DialogPictureID.Info;
            messageWindow.Owner = this;
            messageWindow.Markup_Mode = DynamicFlowDocument.ContentMode.HTML;
            messageWindow.Markup = @"<b><u>Output file paths are as follows:</u></b><br/>"
                + directory + @"<br />" + directory + @"<br />";
            messageWindow.Header = "Create Mimi Script From DUT Data Dump";
            MessageWindow.ResultID result = messageWindow.Show_Dialog();
            if (result == MessageWindow.ResultID.Custom1 || result == MessageWindow.ResultID.Custom2)
            {
                // Custom1 opens the settings report and Custom2 opens the decrypted dump copy;
                // Cancel opens nothing.
                var fileToOpen = result == MessageWindow.ResultID.Custom1 ? settingsFile : mimiFile;
                try
                {
                    Misc.Misc.FileVia(fileToOpen);
                }
                catch (Exception openException)
                {
                    // Shows a failure to open the chosen file in its own dialog, so it is not
                    // reported as a failure of the report run.
                    MessageWindow.Do_Show_Ex_Messages_Dialog("Exception while trying to open '" + fileToOpen + "'", openException, "", "Open File Failure", "");
                }
            }
        }

        private void Update_Create_Button_State()
        {
            // A null, empty or whitespace-only path keeps Create disabled.
            Button_Create.IsEnabled = !string.IsNullOrWhiteSpace(Report_Prefs.Dump_File);
        }

        /// <summary>
        /// Called on success, on cancel and on failure, restoring the normal cursor and the
        /// path-based button state.
        /// </summary>
        private void Restore_UI()
        {
            UIUtils.Cursor_Normal();
            Update_Create_Button_State();
        }
    }

    [Serializable]
    public class Si538xFirmwareDownloadPrefs : NotifyPropertyChanged
    {
        /// <summary>
        /// These key strings name the stored values read and written by the property accessors
        /// below.
        /// </summary>
        public static string Firmware_Type_Key = "Firmware_Type";
        public static string Dont_Warn_About_Firmware_Mismatch_Key = "Dont_Warn_About_Firmware_Mismatch";

        public Si538xFirmwareDownloadPrefs()
        { }

        public FirmwareExportType Firmware_Type { get { return Get<FirmwareExportType>(Firmware_Type_Key); } set { Set(Firmware_Type_Key, value); } }
        public bool Dont_Warn_About_Firmware_Mismatch { get { return Get<bool>(Dont_Warn_About_Firmware_Mismatch_Key); } set { Set(Dont_Warn_About_Firmware_Mismatch_Key, value); } }
    }
}
