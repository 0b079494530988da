/*
 * Lets the user export a design's custom firmware to a file. Bind stores the window, design,
 * preferences and default file name, and fills the part name into placeholder text. It also ties
 * each radio button to one value of a preference property, so the prefs object holds the chosen
 * contents, export type and format. The export button reads those prefs to build a save dialog and
 * calls the design's firmware saver with the chosen path. It then reports either the exception in
 * a message dialog or success through the owning window.
 */
using System;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Device.IO;
using Microsoft.Win32;
using Com.ValmeRix.Timing.Core.NotifyPropertyChanged;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.ImportExport
{
    /// <summary>
    /// ExportFirmwareControl.xaml
    /// </summary>
    public partial class ExportFirmwareControl : System.Windows.Controls.UserControl
    {
        private Si538xDesign design = null;
        private ExportFirmwarePrefs prefs = null;
        private string default_filename = null;
        private ExportWindow window = null;

        public ExportFirmwareControl()
        {
            InitializeComponent();
        }

        public void Bind(ExportWindow window, Si538xDesign design, ExportFirmwarePrefs prefs, string default_filename)
        {
            this.window = window;
            this.design = design;
            this.prefs = prefs;
            this.default_filename = default_filename;

            this.Update();

            this.run_file_name.Text = this.run_file_name.Text.Replace("<PART_NUMBER>", design.Part_Name);
            this.run_file_blurb.Text = this.run_file_blurb.Text.Replace("<PART_NUMBER>", design.Part_Name);
            this.stack_panel_image_contents.SetVisible(this.design.FW.Show_Export_Flash_Contents_Options);
            // Each pair of buttons shares a property path and differs only by value, which gives
            // one selection per property: contents, type and format.
            this.radio_button_contents_regs_then_input.Bind(prefs, "Recommended.Export.Contents_ID", FlashContents.Regs_Then_Input_Clocks);
            this.radio_button_contents_regs_only.Bind(prefs, "Recommended.Export.Contents_ID", FlashContents.Regs_Only);
            this.radio_button_type_for_srec_updates.Bind(prefs, "Recommended.Export.Type_ID", FirmwareExportType.SREC_Updates);
            this.radio_button_type_for_srec.Bind(prefs, "Recommended.Export.Type_ID", FirmwareExportType.SREC_Paging);
            this.radio_button_type_format_hex.Bind(prefs, "Recommended.Export.Format_ID", Com.ValmeRix.Timing.Device.FirmwareFile.Format.BIN);
            this.radio_button_type_format_eprom.Bind(prefs, "Recommended.Export.Format_ID", Com.ValmeRix.Timing.Device.FirmwareFile.Format.EPROM);

            // Listening to prefs sends every property change to Opts_PropertyChanged, which reruns
            // Update.
            PropertyChangedListener listener = PropertyChangedListener.Create(this.prefs, this.Opts_PropertyChanged);
        }

        private void Button_Export_Click(object sender, RoutedEventArgs e)
        {
            var sfd = new SaveFileDialog();
            string ext;
            string ext_with_star;
            // Format picks the extension: BIN gives ".hex" and EPROM gives ".epr". Any other
            // format throws before a dialog opens, and that throw is outside the try below.
            switch (prefs.Format)
            {
                case Com.ValmeRix.Timing.Device.FirmwareFile.Format.BIN: ext = ".hex"; ext_with_star = "*.hex"; break;
                case Com.ValmeRix.Timing.Device.FirmwareFile.Format.EPROM: ext = ".epr"; ext_with_star = "*.epr"; break;
                default: throw new Exception("Unhandled case");
            }
            // For BIN the filter becomes "*.hex|*.hex", so the label and the pattern are the same
            // text.
            sfd.Filter = ext_with_star + "|*" + ext;
            sfd.AddExtension = true;
            sfd.DefaultExt = ext;
            // Worked example: a default of "C:\out\board" becomes "C:\out\board_", then
            // "C:\out\board__UpdatesOnly" for SREC_Updates, or stays "C:\out\board_" for other
            // types. A null default with SREC_Updates gives just "_UpdatesOnly".
            string filename = this.default_filename;
            if (!string.IsNullOrEmpty(filename))
            {
                filename += "_";
            }
            filename += (this.prefs.Type == FirmwareExportType.SREC_Updates ? "_UpdatesOnly" : "");
            // The suggested path is split into folder and name because the dialog takes them
            // separately. When the name is empty, the dialog keeps its own defaults.
            if (!string.IsNullOrEmpty(filename))
            {
                sfd.InitialDirectory = Path.GetDirectoryName(filename);
                sfd.FileName = Path.GetFileName(filename);
            }
            bool? result = sfd.ShowDialog2(); // null if not set
            // A cancelled or closed dialog (false or null) ends the export without saving or
            // showing any message.
            if (result != true)
            {
                return;
            }
            filename = sfd.FileName; // Can edit, so read back path

            try
            {
                // When the contents options are hidden, the user's choice is ignored and
                // registers-then-input-clocks is always written.
                FlashContents contents = design.FW.Show_Export_Flash_Contents_Options ? prefs.Contents : FlashContents.Regs_Then_Input_Clocks;
                design.FW.Save_Custom_Firmware(contents, prefs.Type, prefs.Format, filename);
            }
            catch (Exception ex)
            {
                // A failed save shows the exception and returns, so the success message below
                // appears only after Save_Custom_Firmware returns normally.
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "The export operation had a problem", "");
                return;
            }

            // The chosen path goes both into the message text and into Target_Path, with a File
            // target, for the window's success display.
            ExportWindow.ExportSuccessMessageOpts opts = new ExportWindow.ExportSuccessMessageOpts()
            {
                Success_Msg = "Export operation succeeded to\n\"" + filename + "\".",
                Target_Type = ExportWindow.ExportTarget.File,
                Target_Path = filename
            };
            this.window.Show_Success_Message(opts);
        }

        private void Opts_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update();
        }

        private void Update()
        {
        }
    }
}
