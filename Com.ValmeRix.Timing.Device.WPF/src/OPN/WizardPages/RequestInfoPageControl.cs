/*
 * Wizard page that collects the requester's details for an OPN request. Show picks one of four
 * request controls, based on whether the order is for a third party and whether it is for
 * production or samples, and hides the rest. It binds the chosen control to the matching prefs
 * object, passing NotifyValidGlobal as the callback, so the Next button follows the control's
 * Is_Valid. A custom New Request button clears the chosen control.
 */
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages {
    /// <summary>
    /// Interaction logic for RequestInfoPageControl.xaml
    /// </summary>
    public partial class RequestInfoPageControl : OPNWizardPageControl {
        private const int CUSTOM_NEW_REQUEST = 65537;

        /// <summary>
        /// Set on each Show to the one visible request control. NotifyValidGlobal and
        /// Custom_Clicked use it, so they rely on Show having run first.
        /// </summary>
        private IOPNRequest_Control RequestUI;

        public RequestInfoPageControl() {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode) {
            base.Show(mode);
            Wizard.Set_Header("Request Info");
            Wizard[WizardButtonID.Previous] = WizardButtonState.Is_Default;
            // The constant is cast to a button ID for the extra button. Custom_Clicked does not
            // check the ID because this is the only custom button on the page.
            Wizard.Set_Custom_Button((WizardButtonID)CUSTOM_NEW_REQUEST, "New Request");

            UIUtils.Set_Visible(false, OPNForMyselfProductionControl, OPNForMyselfSampleControl, OPNForSomeoneElseProductionControl, OPNForSomeoneElseSamplesControl);
            if (Prefs.Order_Is_For_Third_Party) {
                if (Prefs.Order_Type == OrderType.Production) {
                    RequestUI = OPNForSomeoneElseProductionControl;
                } else {
                    RequestUI = OPNForSomeoneElseSamplesControl;
                }
                RequestUI.Bind(Prefs.Info_For_Other, NotifyValidGlobal);
            } else {
                // Request info may have been blanked out... fill in everything.
                if (string.IsNullOrEmpty(Prefs.Info_For_Me.Customer_Email)) {
                    // A field takes the account value only when it is blank, so anything already
                    // entered is kept.
                    Prefs.Info_For_Me.Customer_Email = Wizard2.Account_Info.Email;
                }
                if (string.IsNullOrEmpty(Prefs.Info_For_Me.Customer_Name)) {
                    Prefs.Info_For_Me.Customer_Name = Wizard2.Account_Info.Name;
                }
                if (string.IsNullOrEmpty(Prefs.Info_For_Me.Customer_Title)) {
                    Prefs.Info_For_Me.Customer_Title = Wizard2.Account_Info.Title;
                }
                if (string.IsNullOrEmpty(Prefs.Info_For_Me.Customer_Company)) {
                    Prefs.Info_For_Me.Customer_Company = Wizard2.Account_Info.Company;
                }
                if (Prefs.Order_Type == OrderType.Production) {
                    RequestUI = OPNForMyselfProductionControl;
                } else {
                    RequestUI = OPNForMyselfSampleControl;
                }
                RequestUI.Bind(Prefs.Info_For_Me, NotifyValidGlobal);
            }

            (RequestUI as System.Windows.Controls.UserControl).Visibility = Visibility.Visible;
            // Sets the Next state right away from the newly bound control's current data.
            NotifyValidGlobal();
        }

        private void NotifyValidGlobal() {
            Wizard[WizardButtonID.Next] = RequestUI.Is_Valid ? WizardButtonState.Is_Default : WizardButtonState.Disabled;
        }

        public override bool Custom_Clicked(WizardButtonID id) {
            // Any custom button clears the current control, and true is returned whatever the ID.
            RequestUI.Clear();
            return true;
        }
    }
}
