/*
 * Offers factory-oriented exports of a design: debug files holding only factory records, written
 * to a folder or a ZIP, simulation firmware RAM files written to a folder, and Excel plan
 * summaries for the User or ZalvoLix bank. Bind must supply the export window and design before
 * any button is used. The folder and ZIP exports run on the click handler under a busy cursor and
 * report through Show_Export_Success, which lists the returned file names. The simulation and
 * summary exports instead build an ExportRunOpts whose Action the window runs inside the awaited
 * Run_Export call.
 */
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport {
    /// <summary>
    /// Interaction logic for ExportPythonFactoryOnlyControl.xaml
    /// </summary>
    public partial class ExportPythonFactoryOnlyControl : UserControl {

        private IPySingleDeviceDesignWithPlan p_Design;
        private ExportWindow p_Window;

        public ExportPythonFactoryOnlyControl() {
            InitializeComponent();
        }

        public void Bind(ExportWindow window, IPySingleDeviceDesignWithPlan design) {
            p_Window = window;
            p_Design = design;
        }

        private void Button_Export_Dir_Click(object sender, RoutedEventArgs e) {

            // get dir
            VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog();
            bool? ok = dialog.ShowDialog();
            string dir = dialog.SelectedPath;
            // A cancel is detected by an empty selected path rather than by the dialog result.
            if (String.IsNullOrEmpty(dir)) return;

            //
            // export
            //
            try {
                UIUtils.Cursor_Busy();
                // Returns the names of the files written, which the success message lists.
                var filenames = p_Design.Export_Debug_To_Folder(dir, WriteOnlyFactoryRecords:true);
                UIUtils.Cursor_Normal();
                Show_Export_Success(filenames, dir, ExportWindow.ExportTarget.Folder);
            } catch(Exception ex) {
                UIUtils.Cursor_Normal();
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Export Failed: Please verify that no files are in use.", "");
            }

        }

        private void Button_Export_ZIP_Click(object sender, RoutedEventArgs e) {

            // get file
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            string ext = ".zip";
            dialog.Filter = "ZIP|*" + ext;
            dialog.AddExtension = true;
            dialog.DefaultExt = ext;
            // Builds the suggested name: "C:\d\chip.proj" becomes
            // "C:\d\chip.proj.factory_files.zip". With no design file name it is just
            // "factory_files.zip", and the initial directory becomes empty.
            string orig_filename = p_Design.Other_Filename;
            if (!string.IsNullOrEmpty(orig_filename)) orig_filename += ".";
            orig_filename += "factory_files.zip";
            dialog.InitialDirectory = Path.GetDirectoryName(orig_filename);
            dialog.FileName = Path.GetFileName(orig_filename);
            // A null dialog result is treated as a cancel.
            if (!dialog.ShowDialog2(null).GetValueOrDefault(false)) return;
            string filename = dialog.FileName;

            //
            // export
            //
            try {
                UIUtils.Cursor_Busy();
                // Like the folder export, except all files go into the single archive chosen
                // above.
                var filenames = p_Design.Export_Debug_To_ZIP(filename, WriteOnlyFactoryRecords: true);
                UIUtils.Cursor_Normal();
                Show_Export_Success(filenames, filename, ExportWindow.ExportTarget.File);
            } catch (Exception ex) {
                UIUtils.Cursor_Normal();
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Export Failed: Please verify that no files are in use.", "");
            }

        }

        private void Link_Confluence_RequestNavigate(object sender, RequestNavigateEventArgs e) {
            var success = LauncherUtils.Open_URL(e.Uri.AbsoluteUri);
        }

        private async void Button_Export_Sim_File_Click(object sender, RoutedEventArgs e) {

            var window = this.Parent_Window();

            // select output dir
            var folderBrowserDialog = new VistaFolderBrowserDialog();
            folderBrowserDialog.Description = "Please choose a directory for the simulation files :";
            folderBrowserDialog.UseDescriptionForTitle = true;
            var dialogResult = folderBrowserDialog.ShowDialog(window);
            if (dialogResult != true) return;
            string dir = folderBrowserDialog.SelectedPath;

            // export...
            var opts = new ExportWindow.ExportRunOpts() {
                Target_Type = ExportWindow.ExportTarget.Folder,
                Target_Path = dir,
                Success_Msg = "Done. Exported simulation files to " + dir,
                Error_Msg = "Export Failed: Please verify that no files are in use.",
                Action = () => p_Design.Export_RAM_Files(PyRAMFileType.Sim_Firmware, dir, "")
            };
            await p_Window.Run_Export(opts);

        }

        private async void Button_Export_User_Summary_XLS_Click(object sender, RoutedEventArgs e) {
            await Run_Export_Top_Summary(PyBank.User, "User");
        }

        private async void Button_Export_Zalvolix_Summary_XLS_Click(object sender, RoutedEventArgs e) {
            await Run_Export_Top_Summary(PyBank.ZalvoLix, "Zalvolix");
        }

        /// <summary>
        /// Shared by the user and Zalvolix summaries. bank chooses the records, and bank_name goes
        /// into the dialog title and the suggested file name.
        /// </summary>
        private async Task Run_Export_Top_Summary(PyBank bank, string bank_name) {

            // get file
            var filename_dialog = new Microsoft.Win32.SaveFileDialog();
            // With bank_name "User" and design file "C:\d\chip.proj", the title is "Export User
            // Records as :" and the suggested file is "chip.proj.User.xlsx" in "C:\d".
            filename_dialog.Title = "Export " + bank_name + " Records as :";
            filename_dialog.Filter = "Excel|*.xlsx";
            filename_dialog.InitialDirectory = Path.GetDirectoryName(p_Design.Other_Filename);
            filename_dialog.FileName = Path.GetFileName(p_Design.Other_Filename) + "." + bank_name + ".xlsx";
            if (!filename_dialog.ShowDialog2(null).GetValueOrDefault(false)) return;

            // run...
            var opts = new ExportWindow.ExportRunOpts() {
                Target_Type = ExportWindow.ExportTarget.File,
                Target_Path = filename_dialog.FileName,
                Error_Msg = "Failed to save as :\n",
                Success_Msg = "Done. Saved as :\n\n" + filename_dialog.FileName,
                Action = () => p_Design.Export_XLS_Plan_Summary(bank, filename_dialog.FileName, Path.GetFileNameWithoutExtension(p_Design.Other_Filename))
            };
            // The Action reads the chosen file name and passes "chip" (the design name without
            // extension) as the last argument to Export_XLS_Plan_Summary.
            await p_Window.Run_Export(opts);

        }

        private void Show_Export_Success(List<string> filenames, string target_path, ExportWindow.ExportTarget target_type) {

            var opts = new ExportWindow.ExportSuccessMessageOpts() {
                Success_Msg = "Done. Exported to : " + target_path,
                Target_Type = target_type,
                Target_Path = target_path
            };

            // list the files
            if (filenames.Count > 0) {
                opts.Success_Msg += Environment.NewLine + Environment.NewLine + "Exported files :" + Environment.NewLine + Environment.NewLine;
                foreach (string filename in filenames) {
                    opts.Success_Msg += "  " + filename + Environment.NewLine;
                }
                opts.Success_Msg += Environment.NewLine + "Please review the exported files before use.";
                opts.Picture = DialogPictureID.Info;
                opts.Header = "Export Complete";
            }

            p_Window.Show_Success_Message(opts);

        }

    }

}
