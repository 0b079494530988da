/*
 * Provides the chip settings export panel, set up through Bind with the window, the design, the
 * preferences and a default file name. Bind builds the intro document, binds the header and
 * baseline patch check boxes, and sets the preferences' mode to the settings export mode before
 * registering for changes. Preview shows the settings dump in a text window. Export saves it
 * through a dialog and reports success through the stored window. A failed dump shows an error and
 * returns an empty string, which ends either action.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Features;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport
{
    /// <summary>
    /// This control is for exporting chip settings.
    /// </summary>
    public partial class ExportSettingsControl : UserControl
    {
        private ISingleDeviceDesignWithPlan design;
        private ExportSettingsPrefs opts;
        private Windows.ExportWindow window;
        private string default_filename;

        #region Public Methods

        public ExportSettingsControl()
        {
            InitializeComponent();
        }

        public void Bind
            (
              ExportWindow window,
              ISingleDeviceDesignWithPlan design,
              ExportSettingsPrefs prefs,
              string default_filename
            )
        {
            this.window = window;
            this.design = design;
            this.opts = prefs;
            this.default_filename = default_filename;
            var ui_service = PartFamilyUIServices.Service(design.Part_ID);
            // The part family's intro markup for settings export is wrapped between the NoSkin
            // section markers.
            string startup_markup = Markup_Utils.NoSkin_Section_Start; 
            startup_markup += ui_service.Create_Export_GUI_Intro(design, StandardExportID.Settings);
            startup_markup += Markup_Utils.NoSkin_Section_End;
            document.Markup = startup_markup;
            cbox_include_header.Bind(prefs, ExportSettingsPrefs.Include_Header_Key);
            bool use_flavors = Feature_Level_12.If_User_CLI_Import_Capable(Feature_Level_12.Import_Level.Level_2, Dependent_Import_Feature_Level_12.SkyeUI_User_Register_Import);
            cbox_python.SetVisible(use_flavors);
            if (use_flavors)
            {
                cbox_python.cbox_include_baseline_patch.Bind(prefs, ExportRegistersPrefs.Include_Pre_Production_Baseline_Patch_Key);
            }
            else
            {
                // Without the capability, the hidden baseline patch option is forced off.
                prefs.Include_Pre_Production_Baseline_Patch = false;
            }
            // Mode is set to SkyeConfig on every Bind, whatever value the preferences held before.
            prefs.Mode = ExportRegistersModeID.SkyeConfig;
            Update_Control();
            // Registered after the preferences are adjusted above, so those assignments do not
            // reach the handler.
            WeakEventUtils.Add_PropertyChanged_Handler(opts, Opts_PropertyChanged);
        }

        #endregion

        #region Event Handlers

        private void Button_Preview_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var text = Create_Settings_Dump();
            // An empty dump means an error was already shown, so no window opens.
            if (text == "")
                return;
            // The preview uses a fixed 650 by 650 window, and the dialog result is not used.
            var win = new SimpleTextWindow(design.Part_Name + " CBPro Project Import/Export File", text, default_filename)
            {
                Width = 650,
                Height = 650,
            };
            var d = UIUtils.Show_Dialog(win);
        }

        private void Button_Export_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var text = Create_Settings_Dump();
            if (text == "")
                return;
            // The save dialog uses default_filename as given; an empty result means nothing was
            // written and no message is shown.
            var filename = UIUtils.Save_Text_File_Via_Dialog(text, default_filename);
            if (string.IsNullOrEmpty(filename))
                return;
            var m = new ExportWindow.ExportSuccessMessageOpts()
            {
                Success_Msg = "Setting File successfully written to (disk):\n" + filename + "\n.",
                Target_Type = ExportWindow.ExportTarget.File,
                Target_Path = filename,
            };
            window.Show_Success_Message(m);
        }

        #endregion

        #region Private Methods

        private string Create_Settings_Dump()
        {
            try
            {
                // Exceptions are shown to the user and turned into an empty string, which both
                // buttons check for.
                return design.Export_Settings_Dump(opts);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "An Error occurred while exporting!");
                return "";
            }
        }

        // Called from binding if any changes in opts 
        private void Opts_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Has an empty body; Bind calls it but it changes nothing.
        /// </summary>
        private void Update_Control()
        {
        }

        #endregion

    }
}
