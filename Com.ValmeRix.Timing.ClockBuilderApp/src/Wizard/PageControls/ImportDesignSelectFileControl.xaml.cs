/*
 * Lets the user choose a design file for the part picked on the previous page, imports it, and
 * opens a part wizard on the result. Show creates a DesignImporter from
 * Data.Import_Target_Part_ID, so that ID must be set before this page is shown. The importer's
 * Scheme decides whether the Open button shows a project dialog or an NVM file dialog, and it also
 * decides which import routine Go_To_Next_Page calls. A failed import shows a dialog and stops
 * there. A successful import creates the part wizard and then lists any design errors in an HTML
 * warning, which the user may still proceed past.
 */
using static Com.ValmeRix.Timing.ClockBuilderApp.Wizard.CBProWizardEngine;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
    /// <summary>
    /// Interaction logic for ImportDesignSelectFileControl.xaml
    /// </summary>
    public partial class ImportDesignSelectFileControl : WizardPageControl
    {
        #region Constructors

        public ImportDesignSelectFileControl()
        {
            this.InitializeComponent();
            this.Sizes_To_Parent();
        }

        #endregion

        #region Public Properties

        protected CBProWizardEngineData Data => ((CBProWizardEngine)this.Wizard).Data;

        /// <summary>
        /// Replaced on every Show; both click handling and Go_To_Next_Page read its Scheme and
        /// To_Part, so Show must run first.
        /// </summary>
        private DesignImporter Design_Importer;

        #endregion

        #region Public Methods

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Wizard.Wizard_Control.Title = this.Data.Language.App_Wizard;

            this.Design_Importer = PartFamilyServices.Service(this.Data.Import_Target_Part_ID).Create_Design_Importer(this.Data.Import_Target_Part_ID);
            this.Wizard.Set_Header("Select a Design Import File from Disk", null);

            this.Intro_TextBlock.Text = this.Design_Importer.Intro_Text();

            // The leading spaces indent the values under their labels.
            this.Open_Project_Name_TextBlock.Text = "     " + this.Design_Importer.To_Part.Import_Source_Long;
            this.Openen_Project_Target_Part_TextBlock.Text = "     " + this.Data.Import_Target_Part.Name_Friendly + " (" + this.Data.Import_Target_Part.Name + ")";

            this.Open_Project_Button.Content = "   Open " + this.Design_Importer.To_Part.Import_Source_Long + " File   ";

            // Next stays disabled on this page; progress is made through the Open button and
            // Go_To_Next_Page.
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// An async void event handler; only the project branch awaits, and a scheme other than the
        /// two known ones throws NotImplementedException.
        /// </summary>
        private async void Button_Select_File_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            switch (this.Design_Importer.Scheme)
            {
                case DesignImporter.SchemeID.CBProProjectFile:
                    OpenDesignResult result = await TimingUIUtils.Open_Project(false);
                    // Any result other than Opened, such as a cancelled dialog, leaves the page
                    // unchanged.
                    if (result.Result == OpenFileResultID.Opened)
                        this.Go_To_Next_Page(result.Filename);
                    break;
                case DesignImporter.SchemeID.CBDesktopNVMFile:
                    string filename = TimingUIUtils.Open_NVM_File("   Select a " + this.Design_Importer.To_Part.Import_Source_Long);
                    // A null or empty name is treated as a cancelled dialog.
                    if (!string.IsNullOrEmpty(filename))
                    {
                        this.Go_To_Next_Page(filename);
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        private void Go_To_Next_Page(string filename)
        {
            ISingleDeviceDesignWithPlan import_design;
            switch (this.Design_Importer.Scheme)
            {
                case DesignImporter.SchemeID.CBProProjectFile:
                    import_design = this.Do_Project_Import(filename);
                    break;
                case DesignImporter.SchemeID.CBDesktopNVMFile:
                    import_design = this.Do_NVM_Import(filename);
                    break;
                default:
                    throw new NotImplementedException();
            }

            // Null means the import failed and its error dialog was already shown, so no wizard is
            // created.
            if (import_design != null)
            {
                var part_wizard_bridge_core = new PartWizardBridge(this.Wizard.Host_Window as PartWizardWindow);
                PartWizardEngineOptions wizard_options = new PartWizardEngineOptions(string.Empty, WizardDesignMode.EditExisting);

                // The wizard is created before the design is checked, so errors only produce a
                // warning and do not block the import.
                PartFamilyUIServices.Create_Wizard(this.Wizard.Wizard_Control, import_design, part_wizard_bridge_core, wizard_options, true);

                // Only errors from a check against DeviceTarget.Make are collected; with none, no
                // dialog appears.
                var errors = import_design.Check(DeviceTarget.Make).Errors();

                if (errors.Any())
                {
                    // Builds HTML: the intro text, then one <li> per error inside a <ul>; for
                    // example, two errors give two list items, followed by the closing note.
                    var mb = new System.Text.StringBuilder("The imported design for the "
                        + this.Design_Importer.To_Part.Name_Friendly
                        + " appears to contain errors.<br><br>Information captured from the original design is incomplete or invalid.<br>Review of all pages in this wizard is required:"
                        );

                    mb.Append("<ul style=\"margin-bottom: 0px; \">");

                    foreach (var error in errors)
                    {
                        mb.AppendFormat("<li>{0}</li>", error);
                    }
                    mb.Append("</ul>");
                    mb.Append("You may proceed, but the design will be flagged invalid when transferred to the device.<br>");

                    MessageWindow.Do_Show_Error_Html_Dialog(mb.ToString(), "Design Import Compatibility Warning", "");
                }
            }
        }

        private ISingleDeviceDesignWithPlan Do_Project_Import(string filename)
        {
            try
            {
                UIUtils.Cursor_Busy();

                var import_design = this.Design_Importer.Import_Project(filename);
                // The Filename is blanked, so the imported design does not carry a file name from
                // the import source.
                import_design.Filename = "";

                UIUtils.Cursor_Normal();
                return import_design;
            }
            catch (Exception ex)
            {
                // The busy cursor is reset on both paths before any dialog is shown; returning
                // null tells Go_To_Next_Page to stop.
                UIUtils.Cursor_Normal();
                MessageWindow.Do_Show_Ex_Messages_Dialog("Not able to open the selected project file:" + filename, ex, "", "Error", "");
                return null;
            }
        }

        private ISingleDeviceDesignWithPlan Do_NVM_Import(string filename)
        {
            try
            {
                UIUtils.Cursor_Busy();
                // If the importer returns a design of another type, the cast throws here and the
                // catch reports it as an open failure.
                var import_design = (ISingleDeviceDesignWithPlan)this.Design_Importer.Import_NVM(filename);
                import_design.Filename = "";

                UIUtils.Cursor_Normal();
                return import_design;
            }
            catch (Exception ex)
            {
                UIUtils.Cursor_Normal();
                MessageWindow.Do_Show_Ex_Messages_Dialog("Not able to open the selected NVM file:" + filename, ex, "", "Error", "");
                return null;
            }
        }
        #endregion
    }
}
