/*
 * Wizard page that collects the requester's contact details through one of two controls, chosen by
 * whether the order is for a third party. Show hides both controls, binds the chosen one to its
 * part of Prefs with Update___ as the validity callback, and makes it visible. Update___ then
 * enables Next only while that control reports valid input. The custom Clear Form button empties
 * whichever control is active.
 */
using IRequestInfoControl = Com.ValmeRix.Timing.Device.WPF.OPN.IOPNRequest_Control;
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.WizardPages {
    public partial class RequestInfoPageControl : PNWizardPageControl {
        public RequestInfoPageControl() {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode) {
            base.Show(mode);

            Wizard.Set_Header("Provide your name and company information.", null);
            Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;
            Wizard.Set_Custom_Button(WizardButtonID.CustomLeft1, "Clear Form", Double.NaN, WizardButtonState.Enabled, "");

            // Both start hidden so that only the control picked below becomes visible, even if the
            // third-party choice changed since the last visit.
            UIUtils.Set_Visible(false, Info_For_Me, Info_For_Other);

            if (Prefs.Order_Is_For_Third_Party) {
                Info = Info_For_Other;
                Info.Bind(Prefs.Info_For_Other, Update___);
            } else {
                // Let's set some default values
                if (String.IsNullOrEmpty(Prefs.Info_For_Me.Customer_Email)) Prefs.Info_For_Me.Customer_Email = Wizard2.Account_Info.Email;
                // Like the e-mail line above, each field is filled from the account info only when
                // it is empty, so values the user already typed survive a return to this page.
                if (String.IsNullOrEmpty(Prefs.Info_For_Me.Customer_Name)) Prefs.Info_For_Me.Customer_Name = Wizard2.Account_Info.Name;
                if (String.IsNullOrEmpty(Prefs.Info_For_Me.Customer_Title)) Prefs.Info_For_Me.Customer_Title = Wizard2.Account_Info.Title;
                if (String.IsNullOrEmpty(Prefs.Info_For_Me.Customer_Company)) Prefs.Info_For_Me.Customer_Company = Wizard2.Account_Info.Company;

                Info = Info_For_Me;
                Info.Bind(Prefs.Info_For_Me, Update___);
            }
            (Info as UserControl).Visibility = Visibility.Visible;

            // Sets Next from the freshly bound data at once instead of waiting for the first edit.
            Update___();
        }
        private void Update___() {
            Wizard[WizardButtonID.Next] = Info.Is_Valid ? WizardButtonState.Enabled : WizardButtonState.Disabled;
        }

        /// <summary>
        /// Clears the active control for any button id and always returns true.
        /// </summary>
        public override bool Custom_Clicked(WizardButtonID id) {
            Info.Clear();
            return true;
        }

        /// <summary>
        /// Reassigned on every Show to Info_For_Me or Info_For_Other; Update___ and Custom_Clicked
        /// act on whichever was chosen.
        /// </summary>
        private IRequestInfoControl Info;
    }
}
