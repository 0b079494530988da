/*
 * Wizard page that gates progress on an export-control choice. Next is enabled only while the
 * Continue radio is checked. That is checked again when the page is shown and whenever either
 * radio becomes checked. Checking the reject radio also opens a modal HTML message. If the dialog
 * returns Custom1, the CLI intro presentation is opened.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using static Com.ValmeRix.Timing.WPF.Controls.DynamicFlowDocument;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Windows;


namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages
{
    /// <summary>
    /// Interaction logic for ITARPageControl.xaml
    /// </summary>
    public partial class ITARPageControl : OPNWizardPageControl
    {
        public ITARPageControl()
        {
            InitializeComponent();
        }


        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            Wizard.Set_Header("ITAR");

            // Previous is always available, so the user can leave the page without choosing.
            Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;

            Update_Next();
        }


        void Check_Reject_Checked(object sender, RoutedEventArgs e)
        {
            // This runs before the modal dialog, so Next already reflects the reject choice while
            // the message is open.
            Update_Next();

            MessageWindow w = new MessageWindow();
            w.Markup_Mode = ContentMode.HTML;
            w.Markup = ""
                + "<p>Okay, please check out our CLI intro class to learn more about distribution trade restrictions https://cli.valmerix.com/class/14795818-distribution-and-export-control. "
                + "You may return to a classification page from the top left of this window.</p><br>"
                + "";
            w.Buttons = MessageWindow.MessageButtons.OK;
            w.Custom1_Caption = "Return to Classification Selections";
            MessageWindow.ResultID resp = w.Show_Dialog();

            // Any other result closes the dialog and leaves the page as it is.
            if (resp == MessageWindow.ResultID.Custom1)
            {
                CBProUIUtils.Open_CLI_Intro_Presentation();
            }
        }


        void Check_Continue_Checked(object sender, RoutedEventArgs e)
        {
            Update_Next();
        }


        void Update_Next()
        {
            // IsChecked is a nullable bool, so comparing with true treats null the same as
            // unchecked.
            Wizard.Set_Button_Enable(WizardButtonID.Next, Continue_Radio.IsChecked == true);
        }
    }
}
