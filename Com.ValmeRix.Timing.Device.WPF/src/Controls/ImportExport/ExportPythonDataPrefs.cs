/*
 * Holds the Python export preferences (an output format and two flags) as change-notifying
 * properties, and provides a control that compares a design with a planner output JSON file and
 * saves the comparison. The control must be set up through Bind, which stores the export window,
 * the design and a default file name. Picking a JSON file enables the run button. Running reads
 * that file, compares it with the design, asks where to save using a name derived from the default
 * file name, writes the result as JSON and reports success through the stored window.
 */
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport
{
    [Serializable]
    public class ExportPythonDataPrefs : NotifyPropertyChanged
    {
        /// <summary>
        /// Sets the defaults: JSON output with both flags off.
        /// </summary>
        public ExportPythonDataPrefs()
        {
            Formats = PyProgrammingFileSaveFormat.JSON;
            Include_Factory_Only = false;
            Prepend_Project_Name_To_Output_Files = false;
        }

        #region Props

        /// <summary>
        /// Each static key holds its property's name, so callers can bind to the property by
        /// string, the way the other export controls bind check boxes to preference keys.
        /// </summary>
        public static string Formats_Key = nameof(Formats);
        public PyProgrammingFileSaveFormat Formats
        {
            // Values are read and written through the NotifyPropertyChanged base rather than a
            // backing field.
            get { return GetValue<PyProgrammingFileSaveFormat>(); }
            set { SetValue(value); }
        }

        public static string Include_Factory_Only_Key = nameof(Include_Factory_Only);
        public bool Include_Factory_Only
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public static string Prepend_Project_Name_To_Output_Files_Key = nameof(Prepend_Project_Name_To_Output_Files);
        public bool Prepend_Project_Name_To_Output_Files
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        #endregion
    }

    /// <summary>
    /// This control compares the design with a planner output JSON file and saves the comparison.
    /// </summary>
    public partial class ExportPythonPlannerCompareControl : UserControl
    {
        /// <summary>
        /// These three fields are set only by Bind, and Run reads them, so Bind must be called
        /// before the run button is used.
        /// </summary>
        private IPySingleDeviceDesignWithPlan design;
        private string default_filename;
        private Windows.ExportWindow window;


        #region Public Methods

        public ExportPythonPlannerCompareControl()
        {
            InitializeComponent();
        }

        public void Bind
            (
              ExportWindow window,
              IPySingleDeviceDesignWithPlan design,
              string default_filename
            )
        {
            this.window = window;
            this.design = design;
            this.default_filename = default_filename;
            Update_Control();
        }

        #endregion

        #region Event Handlers

        private void Button_Select_JSON_File_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var d = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = "*.JSON|*.JSON",
                Title = "Select Software Device Properties File" // leave this a bit generic
            };
            // Update_Control runs below even when the dialog is cancelled, so the run button
            // always follows whatever is in the text box.
            if (d.ShowDialog2().GetValueOrDefault(false))
            {
                control_filename.Text = d.FileName;
            }

            // Reset
            Update_Control();
        }

        private void Button_Run_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The file is read before the busy cursor is shown; a missing or unreadable file
                // is reported by the outer catch.
                var planner_output_json = System.IO.File.ReadAllText(control_filename.Text);
                UIUtils.Cursor_Busy();
                // If the comparison throws, Cursor_Normal is skipped here, and the outer catch
                // restores the cursor instead.
                var com = PyDesignUtils.Compare_CBPro_To_CLI_Planner_Output(design, planner_output_json);
                UIUtils.Cursor_Normal();
                var d = new Microsoft.Win32.SaveFileDialog();
                const string ext = PyProgrammingFileSaveFormatUtils.JSON_Ext;
                d.Filter = PyProgrammingFileSaveFormatUtils.JSON_Default_Dialog_Filter + " " + ext + "|*." + ext;
                d.AddExtension = true;      // necessary to add ext
                d.DefaultExt = ext;
                // The suggested name is default_filename, then an underscore, then
                // JSON_Compared_Ext. For example, "C:\work\board" becomes "C:\work\board_"
                // followed by that extension. An empty default gives the extension alone.
                var filename = default_filename;
                if (!string.IsNullOrEmpty(filename))
                {
                    filename += "_";
                }
                filename += PyProgrammingFileSaveFormatUtils.JSON_Compared_Ext;
                // The path is split into a folder and a bare name for the dialog; a name with no
                // folder part gives an empty initial directory.
                d.InitialDirectory = System.IO.Path.GetDirectoryName(filename);
                d.FileName = System.IO.Path.GetFileName(filename);
                // Cancelling the save dialog ends the run silently, with no message.
                if (!d.ShowDialog2().GetValueOrDefault(false))
                {
                    return;
                }
                filename = d.FileName;
                try
                {
                    // Save errors are reported here and return early, so the success message
                    // appears only after a write that did not throw.
                    com.Save(Check_Planner_Comparsions_Object.OutputFormat.JSON_File, filename);
                }
                catch (Exception ex)
                {
                    MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "An Error has Occurred!");
                    return;
                }
                var opts = new ExportWindow.ExportSuccessMessageOpts()
                {
                    Success_Msg = "Done! The compared planner JSON saved to (disk):\n" + filename + "\n.",
                    Target_Type = ExportWindow.ExportTarget.File,
                    Target_Path = filename,
                };
                window.Show_Success_Message(opts);
            }
            catch (Exception ex)
            {
                // Restores the cursor in case the exception came between Cursor_Busy and
                // Cursor_Normal.
                UIUtils.Cursor_Normal();
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "An Error has Occurred during Planner Compare!");
            }
        }

        /// <summary>
        /// Opens the link's absolute URI.
        /// </summary>
        private void Link_Confluence_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) => UIUtils.Open_URL(e.Uri.AbsoluteUri);

        #endregion

        #region Private Methods

        private void Update_Control()
        {
            // This only checks that a name was entered, not that the file exists; a bad path fails
            // later in Run's read and is reported there.
            button_run.IsEnabled = !string.IsNullOrEmpty(control_filename.Text);
        }

        #endregion

    }
}
