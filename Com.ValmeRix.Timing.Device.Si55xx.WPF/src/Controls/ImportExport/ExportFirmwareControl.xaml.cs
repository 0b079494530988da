/*
 * Lets the user export a design's firmware image to a file. Bind stores the export window, design,
 * preferences and base file name. It also replaces the part name placeholder in the header texts
 * and binds the source, type and format radios to preference properties. The export button then
 * reads those preferences to build the save dialog's filter and default name, and asks the design
 * to write the image. Errors are shown in a message window, and success is reported through the
 * export window.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO;
using Com.ValmeRix.Timing.Device.Data;
using Formats = A.FirmwareImage.Format;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Markup;
using Si55xx = Com.ValmeRix.Timing.Device.Si55xx;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.ImportExport
{
    /// <summary>
    /// Interaction logic for ExportFirmwareControl.xaml
    /// </summary>
    public partial class ExportFirmwareControl : UserControl
    {

        #region Public Methods

        public ExportFirmwareControl()
        {
            InitializeComponent();
        }

        public void Bind(ExportWindow window, Si55xxDesign design, ExportFirmwarePrefs prefs, string default_filename)
        {
            Window = window;

            Design = design;
            Prefs = prefs;
            Default_Filename = default_filename;

            Update_UI();

            // UI Text bindings
            Run_Header.Text = Run_Header.Text.Replace("<PART_NAME>", Design.Part_Name);
            Run_Description.Text = Run_Description.Text.Replace("<PART_NAME>", Design.Part_Name);

            // The source group is shown only when the design offers flash content options. When it
            // is hidden, the export handler uses the design's contents.
            Grp_Source.SetVisible(Design.FW.Show_Export_Flash_Contents_Options);
            // Each radio is bound to one preference property together with one enum value of that
            // property.
            Radio_Source_From_Device.Bind(prefs, PropertyUtils.Get(() => prefs.Contents), FlashContents.FROM_DEVICE);
			Radio_Source_From_Design.Bind(prefs, PropertyUtils.Get(() => prefs.Contents), FlashContents.FROM_DESIGN);
			Radio_Type_RAM.Bind(prefs, PropertyUtils.Get(() => prefs.Type), FirmwareExportType.RAM);
			Radio_Type_Flash.Bind(prefs, PropertyUtils.Get(() => prefs.Type), FirmwareExportType.FLASH);
			Radio_Format_S37.Bind(prefs, PropertyUtils.Get(() => prefs.Format), Formats.SRecord);
			Radio_Format_Hex.Bind(prefs, PropertyUtils.Get(() => prefs.Format), Formats.Hex);

            // The prefs object and Opts_PropertyChanged, which calls Update_UI, are passed to a
            // new AutoUnsub whose reference is discarded.
            _ = new AutoUnsub(prefs, Opts_PropertyChanged);
        }

        #endregion

        #region Non-Public Properties

        private ExportWindow Window;
        private Si55xxDesign Design;
        private ExportFirmwarePrefs Prefs;
        private string Default_Filename;

        #endregion

        #region Event Handlers

        private void Button_Export_Click(object sender, RoutedEventArgs e)
        {
            // Prompt for filename to export to
            SaveFileDialog sd = new SaveFileDialog();

            string filter_ext;
            string filter_name;
            // The format decides the dialog filter and default extension. A format other than
            // SRecord or Hex throws before the dialog opens.
            switch (Prefs.Format)
            {
                case Formats.SRecord:
                    filter_ext = "s37";
                    filter_name = "Contoso S-Record";
                    break;
                case Formats.Hex:
                    filter_ext = "hex";
                    filter_name = "Intel HEX";
                    break;
                default:
                    throw new Exception("Internal Error - Unknown Format");
            }

            sd.Filter = filter_name + " files (*." + filter_ext + ")|*." + filter_ext;
            sd.AddExtension = true;
            sd.DefaultExt = filter_ext;

            // The default name is the stored base name, then a dash if the base is not empty, then
            // a suffix chosen by type. For a base of C:\out\board and RAM this gives
            // C:\out\board-RAM-Export, so the dialog opens in C:\out with board-RAM-Export as the
            // file name. With a null or empty base, only the suffix remains.
            string default_filename = Default_Filename;
            if (!String.IsNullOrEmpty(default_filename))
                default_filename += "-";
            default_filename += Prefs.Type == FirmwareExportType.RAM ? ( "RAM-Export") : ( "Flash-Image");
            sd.InitialDirectory = Path.GetDirectoryName(default_filename);
            sd.FileName = Path.GetFileName(default_filename);

            bool? result = sd.ShowDialog2();
            // Any result other than true, including null, means the dialog was dismissed, and
            // nothing is exported.
            if (result != true)
                return;

            string filename = sd.FileName;
            try
            {
                // If we aren't showing Flash content selection, select From_Design as the default
                FlashContents flash_contents = Design.FW.Show_Export_Flash_Contents_Options ? Prefs.Contents : FlashContents.FROM_DESIGN;
                Design.FW.Save_Custom_Firmware(flash_contents, Prefs.Type, Prefs.Format, filename);
			}
			catch (Exception ex)
            {
                // On failure the error is shown and the success message is skipped.
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Error Exporting Configuration", "");
                return;
            }

            // Success reports the chosen path as a file target through the owning export window.
            ExportWindow.ExportSuccessMessageOpts success_opts = new ExportWindow.ExportSuccessMessageOpts()
            {
                Success_Msg = $@"Firmware image exported to {filename}",
                Target_Type = ExportWindow.ExportTarget.File,
                Target_Path = filename
            };
            Window.Show_Success_Message(success_opts);
        }

        private void Opts_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_UI();
        }

        #endregion

        #region Non-Public Methods

        void Update_UI()
        {
        }

        #endregion

    }
}
