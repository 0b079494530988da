/*
 * Export panel that writes a DUT register map to a chosen folder. Init must run first: it stores
 * the owning export window, the design and the prefs, and switches to passive mode when no design
 * is given, in which case the user picks a project file instead. Project selection and pref
 * changes both lead to Update_UI, which gates the export button. The click hands the exporter call
 * to the window's Run_Export.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport
{
    /// <summary>
    /// Interaction logic for DUTRegisterMapCustomerExportControl.xaml
    /// </summary>
    internal partial class DUTRegisterMapCustomerExportControl : UserControl
    {
        private ISingleDeviceDesignWithPlan design;
        private DUTRegisterMapCustomerExportPrefs prefs;
        private bool passive_mode;
        private ExportWindow home;

        public DUTRegisterMapCustomerExportControl()
        {
            this.InitializeComponent();
            this.Project_Selector.SelectionChanged += Project_Selector_SelectionChanged;
        }

        public void Init(
            ExportWindow window, 
            ISingleDeviceDesignWithPlan design, 
            DUTRegisterMapCustomerExportPrefs prefs)
        {
            this.home = window;
            this.design = design;
            this.prefs = prefs;
            // A null design means passive mode: the project group is shown and the project file in
            // prefs becomes the export source.
            this.passive_mode = (design == null);

            this.GroupBox_Project.SetVisible(this.passive_mode);

            // Restores the previously chosen project only in passive mode, where a project file is
            // needed.
            if (this.passive_mode && !string.IsNullOrEmpty(prefs.Project_File)) {
                Project_Selector.Select(prefs.Project_File, false);
            }

            this.Folder_Dest.Bind(prefs, "Dest_Folder");

            this.prefs.Bind_To_Modified(Prefs_PropertyChanged);

            Update_UI();
        }

        private void Project_Selector_SelectionChanged(object sender, Controls.ProjectFileSelectControl.SelectionChangedEventArgs e)
        {
            // Copies the selection into prefs before Update_UI, so the button check sees the new
            // file.
            prefs.Project_File = Project_Selector.Project_Info.Filename;
            Update_UI();
        }

        private void Prefs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Update_UI();
        }

        private async void Button_Export_Click(object sender, RoutedEventArgs e)
        {
            // In passive mode this assigns null, so the project file is the only source the prefs
            // hold.
            prefs.Design = design;

            Action task = () => {
                DUTRegisterMapCustomerExporter.Export(prefs);
            };
            ExportWindow.ExportRunOpts run_opts = new ExportWindow.ExportRunOpts() {
                Action = task,
                Form_Export_Button = this.Button_Export,
                Error_Msg = "Error exporting register map",
                Success_Msg = "Register map exported to: " + prefs.Dest_Folder + ".  Please rename this folder before moving",
                Target_Type = ExportWindow.ExportTarget.Folder,
                Target_Path = prefs.Dest_Folder,
            };
            await home.Run_Export(run_opts);
        }

        // Private methods
        private void Update_UI()
        {
            // Example: with a destination set, a design-backed panel is enabled whatever the
            // project file is, while a passive panel also needs a project file. An empty
            // destination always disables the button.
            this.Button_Export.IsEnabled = !string.IsNullOrEmpty(prefs.Dest_Folder) && (!this.passive_mode || !string.IsNullOrEmpty(prefs.Project_File));
        }
    }
}
