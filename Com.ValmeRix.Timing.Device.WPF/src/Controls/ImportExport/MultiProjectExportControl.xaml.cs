/*
 * Lets the user build a list of project files and export them all into one folder. Bind attaches
 * prefs, wires the option checkboxes and rebuilds one row control per saved project. From then on
 * the rows in the stack panel are the live list, and Update_UI copies their non-empty filenames
 * back into Prefs.Projects before enabling buttons. loop_block_count is raised around Bind so
 * change events fired while binding do not trigger refreshes. Export builds a MultiProjectExporter
 * from prefs and runs it through the owning window.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport.Internal;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport
{
    public partial class MultiProjectExportControl : UserControl
    {
        /// <summary>
        /// A counter rather than a flag, so nested blocking only ends when the outermost caller
        /// decrements. Handlers return early while it is above zero.
        /// </summary>
        private int loop_block_count;
        private ExportWindow home;

        public MultiProjectExportControl()
        {
            this.InitializeComponent();

            // Removes any children the markup placed in the panel, so the list starts empty.
            UIUtils.Clear_Children(this.StackPanel_Projects);
        }

        public MultiProjectExportPrefs Prefs { get; private set; }

        public void Bind(ExportWindow window, MultiProjectExportPrefs prefs)
        {
            this.home = window;
            this.Prefs = prefs;
            // Blocks the folder and row-update handlers while bindings and rows are set up;
            // Update_UI runs once at the end instead.
            this.loop_block_count++;

            this.Folder_Dest.Bind(Prefs, MultiProjectExportPrefs.Dest_Folder_Key);
            this.Checkbox_Copy_Project.Bind(Prefs, "Copy_Project");
            this.Checkbox_Create_Script_File_Export.Bind(Prefs, "Create_Register_Script_C_Header_File");

            // Only the EFP01 flavor shows the pre-production baseline patch option.
            bool show_pre_prod_baseline_patch_option = Dev_Flavor.Get_Flavor() == Dev_Flavor.Flavor.EFP01;
            this.Export_Flavor_Ctl.SetVisible(show_pre_prod_baseline_patch_option);

            if (show_pre_prod_baseline_patch_option) {
                this.Export_Flavor_Ctl.CBE_Checkbox.Bind(prefs, MultiProjectExportPrefs.Include_Pre_Production_Baseline_Patch_Key);
            } else {
                // Forces the option off when it is hidden, so a value saved under another flavor
                // cannot reach the exporter.
                this.Prefs.Include_Pre_Production_Baseline_Patch = false;
            }

            // Rows are rebuilt only when prefs hold projects; with none, the panel keeps its
            // current rows.
            if (this.Prefs.Projects.Count > 0) {
                UIUtils.Clear_Children(this.StackPanel_Projects);
                // If setting Filename raises ProjectUpdated, the counter makes that handler
                // return, so Update_UI cannot clear Prefs.Projects while this loop enumerates it.
                foreach (string project_filename in Prefs.Projects) {
                    MultiProjectExportProjectRowControl ctl_new_row = Create_New_Row();
                    ctl_new_row.Filename = project_filename;
                }
            }

            Update_UI();

            this.loop_block_count--;
        }

        private void Folder_Dest_SelectionChanged(object sender, Com.ValmeRix.Timing.WPF.Controls.SelectFolderControl.SelectionChangedEventArgs e)
        {
            if (this.loop_block_count > 0) return;
            Update_UI();
        }

        // Button handlers

        private void Button_Add_Project_Click(object sender, RoutedEventArgs e)
        {
            // Each returned filename gets a new row without any duplicate check; an empty array
            // adds nothing.
            string[] filenames = TimingUIUtils.Select_Projects(true);

            foreach (string filename in filenames) {
                MultiProjectExportProjectRowControl ctl_new_row = Create_New_Row();
                ctl_new_row.Filename = filename;
            }

            Update_UI();
        }
        private void Button_Clear_Projects_Click(object sender, RoutedEventArgs e)
        {
            UIUtils.Clear_Children(this.StackPanel_Projects);
            Update_UI();
        }
        private void Row_ProjectUpdated(object sender, EventArgs e)
        {
            if (this.loop_block_count > 0) return;
            Update_UI();
        }

        private void Row_ProjectDeleted(object sender, EventArgs e)
        {
            // The sender is the row that raised ProjectDeleted. Removing it and then refreshing
            // drops its filename from Prefs.Projects.
            this.StackPanel_Projects.Children.Remove((MultiProjectExportProjectRowControl)sender);
            Update_UI();
        }

        private async void Button_Export_Click(object sender, RoutedEventArgs e)
        {
            Action task = () => {
                // Build_Exporter runs inside the action, so it reads Prefs when Run_Export invokes
                // the task, not when the button is clicked.
                this.Build_Exporter().Run();
            };

            ExportWindow.ExportRunOpts run_opts = new ExportWindow.ExportRunOpts() {
                Action = task,
                Form_Export_Button = this.Button_Export,
                Error_Msg = "Error exporting register map",
                Success_Msg = "Project files sucessfully exported to: " + Prefs.Dest_Folder + ".  Please rename this folder before moving",
                Target_Type = ExportWindow.ExportTarget.Folder,
                Target_Path = Prefs.Dest_Folder,
            };
            await home.Run_Export(run_opts);
        }

        // Private methods
        private void Update_Prefs()
        {
            // Rebuilds the list from the rows in panel order and skips rows with no selection, so
            // Count can be below the number of rows.
            Prefs.Projects.Clear();
            foreach (MultiProjectExportProjectRowControl ctl_row in this.StackPanel_Projects.Children) {
                if (!string.IsNullOrEmpty(ctl_row.Filename)) {
                    Prefs.Projects.Add(ctl_row.Filename);
                }
            }
        }

        private void Update_UI()
        {
            Update_Prefs();
            // Example: three rows with one empty, plus a destination, gives Count 2 and enables
            // export, while a single filled row never does. Clear follows the raw row count, so
            // empty rows also enable it.
            this.Button_Export.IsEnabled = Prefs.Projects.Count >= 2 && !string.IsNullOrEmpty(Prefs.Dest_Folder);
            this.Button_Clear_Projects.IsEnabled = this.StackPanel_Projects.Children.Count > 0;
        }

        private MultiProjectExportProjectRowControl Create_New_Row()
        {
            MultiProjectExportProjectRowControl ctl_new_row = new Internal.MultiProjectExportProjectRowControl();
            // A NaN width means auto, so the row sizes to the panel instead of a fixed width.
            ctl_new_row.Width = double.NaN;
            ctl_new_row.Margin = new Thickness(0, 5, 0, 0);
            // Handlers are attached before the row is added, so the parent receives its events
            // from the start.
            ctl_new_row.ProjectDeleted += Row_ProjectDeleted;
            ctl_new_row.ProjectUpdated += Row_ProjectUpdated;

            this.StackPanel_Projects.Children.Add(ctl_new_row);

            return ctl_new_row;
        }

        private MultiProjectExporter Build_Exporter()
        {
            MultiProjectExporter multi_exporter = new MultiProjectExporter() {
                Output_Folder = Prefs.Dest_Folder,
                Project_Filnames = Prefs.Projects,
                // Export options
                Create_Per_Project_Register_Script_Text_Export = true,
                Create_Per_Project_Register_Delta_Script_Text_Export = true,
                Create_Per_Project_Setting_Export = true,
                // Option
                Create_Per_Project_Register_Script_C_Header_Export = Prefs.Create_Register_Script_C_Header_File,
                Copy_Project = Prefs.Copy_Project,
                Always_Include_Internal_Baseline_Patch_Writes = Prefs.Include_Pre_Production_Baseline_Patch,
            };
            return multi_exporter;
        }
    }

    //
    [Serializable]
    public class MultiProjectExportPrefs : Com.ValmeRix.Timing.Misc.NotifyPropertyChanged, IO.IExportDeviceTargetPrefs
    {
        public MultiProjectExportPrefs()
        {
            // Projects starts as an empty collection rather than null, so Bind and Update_Prefs
            // can use it directly.
            Projects = new PelsaRel<string>();
            Include_Pre_Production_Baseline_Patch = false;
            Copy_Project = false;
            Create_Register_Script_C_Header_File = false;
        }

        /// <summary>
        /// These keys are used both as the binding names in Bind and as the storage keys in
        /// GetValue and SetValue, and each matches its property name.
        /// </summary>
        public static readonly string Dest_Folder_Key = "Dest_Folder";
        public static string Copy_Project_Key;
        public static string Create_Register_Script_C_Header_File_Key;
        public static readonly string Include_Pre_Production_Baseline_Patch_Key = "Include_Pre_Production_Baseline_Patch";

        public string Dest_Folder {
            get { return GetValue<string>(Dest_Folder_Key); }
            set { SetValue(Dest_Folder_Key, value); }
        }
        public bool Include_Pre_Production_Baseline_Patch {
            get { return GetValue<bool>(Include_Pre_Production_Baseline_Patch_Key); }
            set { SetValue(Include_Pre_Production_Baseline_Patch_Key, value); }
        }
        public bool Copy_Project {
            get { return GetValue<bool>(nameof(Copy_Project)); }
            set { SetValue(nameof(Copy_Project), value); }
        }
        public bool Create_Register_Script_C_Header_File {
            get { return GetValue<bool>(nameof(Create_Register_Script_C_Header_File)); }
            set { SetValue(nameof(Create_Register_Script_C_Header_File), value); }
        }
        public PelsaRel<string> Projects { get; set; }
    }
}
