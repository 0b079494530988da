/*
 * PCIe clock controller page: each time it is shown, it sets a title taken from the CSC language
 * service, sets the header, enables Next, and records PCIe as Custom_Create_Mode in the wizard
 * data. Hyperlinks on the page open their target through AppUtils.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
    /// <summary>
    /// Interaction logic for PCIePageControl.xaml
    /// </summary>
    public partial class PCIePageControl : WizardPageControl
    {
        public PCIePageControl()
        {
            this.InitializeComponent();
            this.Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            // Unlike the other pages, the title comes from CSCLanguageServices and not from the
            // wizard Data.Language.
            this.Wizard.Wizard_Control.Title = CSCLanguageServices.Service.CSC_Language.Language_CSC_Wizard;

            this.Wizard.Wizard_Control.Set_Header("PCIe Clock Controller Selection", null);
            this.Wizard[WizardButtonID.Next] = WizardButtonState.Enabled;
            (this.Wizard as CBProWizardEngine).Data.Custom_Create_Mode = WizardCustomCreatePageMode.PCIe;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Passes the full absolute URI of the clicked hyperlink to AppUtils.OpenUrl.
            AppUtils.OpenUrl(e.Uri.AbsoluteUri);
        }
    }
}
