/*
 * Final wizard page that reports the requested part number. Show hides every navigation button
 * except Finish and adds a Copy custom button. It adds an Archive button as well when advanced
 * prefs with archiving are in use. It then builds an HTML message whose text depends on whether a
 * non-standard advanced mode was used. Custom_Clicked copies the OPN to the clipboard or opens its
 * archive folder.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.OPN;
using static Com.ValmeRix.Timing.Device.WPF.Services.Common.ServicePrefs;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages {
    /// <summary>
    /// Interaction logic for SuccessPageControl.xaml
    /// </summary>
    public partial class SuccessPageControl : OPNWizardPageControl {
        /// <summary>
        /// Custom button IDs, matched in Custom_Clicked after casting back to int.
        /// </summary>
        private const int CUSTOM_COPY = 65537;
        private const int CUSTOM_OPEN = 65538;

        public SuccessPageControl() {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode) {
            base.Show(mode);
            Wizard.Set_Header("");
            Wizard[WizardButtonID.Previous] = WizardButtonState.Hidden;
            Wizard[WizardButtonID.Next] = WizardButtonState.Hidden;
            Wizard[WizardButtonID.Cancel] = WizardButtonState.Hidden;
            Wizard[WizardButtonID.Finish] = WizardButtonState.Is_Default;
            Wizard.Set_Custom_Button((WizardButtonID)CUSTOM_COPY, "Copy");
            // Archive appears only when advanced prefs are in use and OPN files are archived, so
            // the CUSTOM_OPEN case is reached only then.
            if (Wizard2.Use_Advanced_Prevs) {
                if (Prefs.Advanced.Archive_OPN_Files) {
                    Wizard.Set_Custom_Button((WizardButtonID)CUSTOM_OPEN, "Archive");
                }
            }

            HTML html = new HTML();
            // Any advanced mode other than Standard gets the manual upload text. Without advanced
            // prefs, the standard text is used.
            if (Wizard2.Use_Advanced_Prevs && Prefs.Advanced.Mode != AdvancedPrefs.ModeID.Standard) {
                html.Heading_2("No Reserver Request Done");
                html.Paragraph("Your part number is {0}.", Wizard2.Design.OPN);
                html.Paragraph("OPN information written to '{0}'.  You will need to manually upload the file '{1}' to the server.", Wizard2.No_Server_Mode_OPN_Folder, Wizard2.No_Server_Mode_OPN_Folder);
            } else {
                html.Heading_2("Request Done");
                html.Paragraph("Your part number is {0}.", Wizard2.Design.OPN);

                html.Paragraph("");
                html.Paragraph("");
                html.Paragraph("You will shortly receive a confirmation email to your email, {0}.", Wizard2.Account_Info.Email);
                if (Wizard2.Use_Advanced_Prevs) {
                    // The extra instruction to create a design appears only when advanced prefs
                    // are on and the server type is SWD.
                    if (Prefs.Advanced.Server_Type == ServerType.SWD) {
                        html.Paragraph("Please create a design with the part number {0} before attempting to use this part number.", Wizard2.Design.OPN_ID);
                    }
                }
            }

            HTMLViewer.Mode = DynamicFlowDocument.ContentMode.HTML;
            HTMLViewer.Markup = html.ToString();
        }

        public override bool Custom_Clicked(WizardButtonID id) {
            switch ((int)id) {
            case CUSTOM_COPY:
                UIUtils.Copy_Text_To_Clipboard(Wizard2.Design.OPN);
                break;
            case CUSTOM_OPEN:
                // Builds the path Archive_Folder\OPN\revision and opens it. For example, folder
                // C:\Arch, OPN X1 and revision 2 give C:\Arch\X1\2. The Boolean result is not
                // used.
                bool dummy = UIUtils.Launch_URL(Prefs.Advanced.Archive_Folder + @"\" + Wizard2.Design.OPN + @"\" + Wizard2.Design.OPN_Revision.ToString());
                break;
            default:
                break;
            }
            // True is returned for every ID, including unknown ones.
            return true;
        }
    }
}
