/*
 * Provides the register export panel. Bind stores the window, design, preferences and a base file
 * name, builds the intro document and binds the option controls to the preference properties.
 * Preview and Export both build the register dump from the design using those preferences. A
 * failed dump shows an error and yields an empty string, which stops either action. Export saves
 * through a dialog, using a name made from the base name and the preferences' extension. A weak
 * property-changed subscription keeps the mode-specific controls shown or hidden to match the
 * preferences.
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
    /// This control is for exporting registers
    /// </summary>
    public partial class ExportRegistersControl : UserControl
    {
        private ISingleDeviceDesignWithPlan design;
        private ExportRegistersPrefs opts;
        private Windows.ExportWindow window;
        private string default_filename_no_ext;


        #region Public Methods

        public ExportRegistersControl()
        {
            InitializeComponent();
            // The extra options dock starts collapsed and nothing here shows it again.
            dock_extra_options.Visibility = Visibility.Collapsed;
        }

        public void Bind
            (
              ExportWindow window,
              ISingleDeviceDesignWithPlan design,
              ExportRegistersPrefs prefs,   
              string default_filename_no_ext = ""
            )
        {
            this.window = window;
            this.design = design;
            this.opts = prefs;
            this.default_filename_no_ext = default_filename_no_ext;
            var ui_service = PartFamilyUIServices.Service(design.Part_ID);
            // The part family's intro markup is wrapped between the NoSkin section start and end
            // markers.
            string startup_markup = Markup_Utils.NoSkin_Section_Start;
            startup_markup += ui_service.Create_Export_GUI_Intro(design, StandardExportID.Registers);
            startup_markup += Markup_Utils.NoSkin_Section_End;
            document.Markup = startup_markup;
            cbox_include_header.Bind(prefs, ExportRegistersPrefs.Include_Header_Key);
            cbox_include_config_load_writes.Bind(prefs, ExportRegistersPrefs.Include_Config_Load_Writes_Key);
            // The config load writes option is shown only when the design's metadata has a
            // pre/post write sequence for register export.
            stack_config_load_writes.SetVisible(design.Meta.Has_Register_Export_Pre_Post_Write_Sequence);
            // The three radio buttons all bind to Mode, each with its own value, so checking one
            // sets Mode to that value.
            rbutton_regular.Bind(prefs, nameof(prefs.Mode), ExportRegistersMode.SkyeUI);
            rbutton_reg_pack_gen.Bind(prefs, nameof(prefs.Mode), ExportRegistersMode.RegPack);
            rbutton_no_advanced_reg_format.Bind(prefs, nameof(prefs.Mode), ExportRegistersMode.SkyeUI_Scripting);
            // When the capability check fails, the baseline patch box is hidden and the preference
            // is forced off, so a hidden option cannot stay on.
            bool use_flavors = Feature_Level_12.If_User_CLI_Import_Capable(Feature_Level_12.Import_Level.Level_2, Dependent_Import_Feature_Level_12.SkyeUI_User_Register_Import);
            cbox_python.SetVisible(use_flavors);
            if (use_flavors)
                cbox_python.cbox_include_baseline_patch.Bind(prefs, ExportRegistersPrefs.Include_Pre_Production_Baseline_Patch_Key);
            else
                prefs.Include_Pre_Production_Baseline_Patch = false;
            Update_Control();
            // Subscribed after the first Update_Control, so later changes to opts, such as a mode
            // switch, refresh visibility. The weak handler does not keep this control alive
            // through opts.
            WeakEventUtils.Add_PropertyChanged_Handler(opts, Opts_PropertyChanged);
        }

        #endregion

        #region Event Handlers

        private void Button_Preview_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var text = Create_Register_Dump();
            if (text == "")
                return;
            var win = new SimpleTextWindow(design.Part_Name + " Export ", text, Default_Filename, Dialog_Filter, opts.Filename_Extension);
            // RegPack output gets an 800 by 800 window; every other mode gets 650 by 650.
            int d = opts.Mode == ExportRegistersMode.RegPack ? 800 : 650;
            win.Width = d;
            win.Height = d;
            UIUtils.Show_Dialog(win);
        }

        private void Button_Export_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var text = Create_Register_Dump();
            if (text == "")
                return;
            var filename = UIUtils.Save_Text_File_Via_Dialog
                (
                  text, 
                  Default_Filename, 
                  Dialog_Filter, 
                  opts.Filename_Extension
                );
            // An empty name from the save helper ends the export with no success message.
            if (string.IsNullOrEmpty(filename))
                return;
            var m = new ExportWindow.ExportSuccessMessageOpts()
            {
                Success_Msg = "Done! Register file has been successfully written to (disk):\n" + filename + "\n.",
                Target_Type = ExportWindow.ExportTarget.File,
                Target_Path = filename,
            };
            window.Show_Success_Message(m);
        }

        #endregion

        #region Private Methods

        private string Default_Filename
        {
            get
            {
                // For example, base "board1" with extension "txt" gives "board1.txt". An empty
                // base gives ".txt".
                return default_filename_no_ext + "." + opts.Filename_Extension;
            }
        }

        private string Dialog_Filter
        {
            get
            {
                // Only RegPack mode gets a dialog filter, for .h files; other modes pass an empty
                // filter.
                if (opts.Mode != ExportRegistersMode.RegPack)
                    return "";
                return "Register Write Lines|*.h";
            }
        }

        private string Create_Register_Dump()
        {
            try
            {
                // Any exception is shown to the user and turned into an empty string, which both
                // buttons treat as "stop".
                return design.Export_Registers_Dump(opts);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "An Error occurred while exporting!");
                return "";
            }
        }

        private void Update_Control()
        {
            // The scripting format option is shown only for parts SKY13350 and SKY13351; the
            // SkyeUI-only stack is shown only in SkyeUI mode.
            rbutton_no_advanced_reg_format.SetVisible(design.Part_ID == PartID.SKY13350 || design.Part_ID == PartID.SKY13351);
            stack_skye_ui_only.SetVisible(opts.Mode == ExportRegistersMode.SkyeUI);
        }


        // Called from binding if any changes in opts 
        private void Opts_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on opts re-runs Update_Control. For example, choosing the
            // RegPack radio button hides the SkyeUI-only stack.
            Update_Control();
        }

        #endregion

    }
}
