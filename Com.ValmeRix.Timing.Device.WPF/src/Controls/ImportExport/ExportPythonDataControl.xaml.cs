/*
 * Exports the design's burn or boot programming files into a folder the user picks. Bind must run
 * before the export button is used: it stores the window, design, category and prefs, sets every
 * caption from the category, and ties the checkboxes to the prefs object. On export,
 * Export_Bank_Files reads the prefs as they stand at click time to choose factory records, a file
 * name prefix and the formats, then hands them to Save_All. Success is reported through the export
 * window; any exception becomes an error dialog.
 */
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Ookii.Dialogs.Wpf;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using FeatureFlagUtils = Com.ValmeRix.Timing.Device.Si55xx.FeatureFlags;
using FeatureFlagID = Com.ValmeRix.Timing.Device.Si55xx.FeatureFlag;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport {
    /// <summary>
    /// Interaction logic for ExportPythonDataControl.xaml
    /// </summary>
    public partial class ExportPythonDataControl : UserControl {

        private IPySingleDeviceDesignWithPlan p_Design;
        private ExportWindow p_Window;

        /// <summary>
        /// "Burn" or "Boot", set by Bind and reused in the captions, the checkbox text and the
        /// failure message.
        /// </summary>
        private string p_Data_Bank_Name;
        private PyProgrammingFileCategory p_File_Category;
        private ExportPythonDataPrefs p_Prefs;
        /// <summary>
        /// Project file name plus a trailing dot, applied only when the prepend pref is on.
        /// </summary>
        private string p_Prepend_Project_Name;

        public ExportPythonDataControl() {
            InitializeComponent();
        }

        public void Bind(ExportWindow window, IPySingleDeviceDesignWithPlan design, PyProgrammingFileCategory category, ExportPythonDataPrefs prefs) {

            p_Window = window;
            p_Design = design;
            p_File_Category = category;
            p_Prefs = prefs;

            // Only Burn and Boot are handled; any other category throws after the fields above are
            // already set but before any caption or binding is done.
            switch (category) {
                case PyProgrammingFileCategory.Burn:
                    p_Data_Bank_Name = "Burn";
                    TextBlockType.Text = "Export burn file(s) for programming";
                    break;
                case PyProgrammingFileCategory.Boot:
                    p_Data_Bank_Name = "Boot";
                    TextBlockType.Text = "Export boot file(s) for configuration";
                    break;
                default:
                    throw new NotSupportedException();
            }

            // Path.GetFileName keeps the extension, so a design file "C:\d\chip.proj" gives the
            // prefix "chip.proj.".
            p_Prepend_Project_Name = Path.GetFileName(p_Design.Other_Filename) + ".";

            ButtonExport.Content = "Export " + p_Data_Bank_Name + "...";

            GroupBoxExport.Header = "Export " + p_Data_Bank_Name + " Files";

            ((HelpTooltipControl) HelpTooltip).ToolTip =
                "Will prepend the project name (\"" + p_Prepend_Project_Name +
                "\") to filename.";

            CheckBoxIncludeFactoryRecords.Content = "Include factory only " + p_Data_Bank_Name.ToLower() + " records when exporting";

            // bind prefs
            BitFlagCheckBinding binding =
                new BitFlagCheckBinding(prefs,
                    nameof(ExportPythonDataPrefs.Formats));
            // Each checkbox stands for one PyProgrammingFileSaveFormat value inside prefs.Formats,
            // and Formats is later passed to Save_All unchanged.
            binding.Add(CheckBoxTextual, PyProgrammingFileSaveFormat.TextLines);
            binding.Add(CheckBoxRaw, PyProgrammingFileSaveFormat.RawIdx);
            binding.Add(CheckBoxPython, PyProgrammingFileSaveFormat.Python);
            CheckBoxIncludeFactoryRecords.Bind(prefs, nameof(prefs.Include_Factory_Only));
            CheckBoxPrependProjectName.Bind(prefs, nameof(prefs.Prepend_Project_Name_To_Output_Files));

            // init
            Update_Include_Factory_UI();

        }

        private void Button_Export_Click(object sender, RoutedEventArgs e) {

            // get dir
            var folderBrowserDialog = new VistaFolderBrowserDialog();
            folderBrowserDialog.Description = "Please choose a directory.";
            folderBrowserDialog.UseDescriptionForTitle = true;
            var dialogResult = folderBrowserDialog.ShowDialog(this.Parent_Window());
            // ShowDialog returns a nullable bool, so both false and null count as a cancel and
            // nothing is written.
            if (dialogResult != true) return;
            string dir = folderBrowserDialog.SelectedPath;

            // write files
            try {
                // The cursor is reset on both paths, and the catch returns early so no success
                // message follows a failed export.
                UIUtils.Cursor_Busy();
                Export_Bank_Files(dir);
                UIUtils.Cursor_Normal();
            } catch(Exception ex) {
                UIUtils.Cursor_Normal();
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Failed to export " + p_Data_Bank_Name + " files. Please verify that no files are in use.", "");
                return;
            }

            // notification
            var opts = new ExportWindow.ExportSuccessMessageOpts() {
                Success_Msg = "Done. Saved To Directory : " + dir,
                Target_Type = ExportWindow.ExportTarget.Folder,
                Target_Path = dir
            };

            // Uses the window stored by Bind.
            p_Window.Show_Success_Message(opts);
        }

        private void Link_Confluence_RequestNavigate(object sender, RequestNavigateEventArgs e) {
            bool success = LauncherUtils.Open_URL(e.Uri.AbsoluteUri);
        }

        private void Update_Include_Factory_UI() {
            // Hides the whole factory option when the flag is off, but the stored pref keeps its
            // value.
            StackPanelIncludeFactory.SetVisible(FeatureFlagUtils.Is_Enabled(FeatureFlagID.Factory_Records));
        }

        private void Export_Bank_Files(string dir) {

            // The flag is checked again here, so a pref saved as true is ignored while the feature
            // is disabled.
            bool include_factory = p_Prefs.Include_Factory_Only && FeatureFlagUtils.Is_Enabled(FeatureFlagID.Factory_Records);
            // With the pref off the prefix is empty and the files keep their plain names.
            string prepend = p_Prefs.Prepend_Project_Name_To_Output_Files ? p_Prepend_Project_Name : "";

            switch (p_File_Category) {
                case PyProgrammingFileCategory.Burn:
                    p_Design.Export_Burnfiles(include_factory).Save_All(dir, p_Prefs.Formats, prepend, true);
                    break;
                case PyProgrammingFileCategory.Boot:
                    p_Design.Export_Bootfiles(include_factory).Save_All(dir, p_Prefs.Formats, prepend, true);
                    break;
                default:
                    throw new NotSupportedException();
            }

        }

    }

}
