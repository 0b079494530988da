/*
 * Connects the fields of a request entered for another person to an OPNUserEnteredInformation
 * object through a ServiceRequestInfoController, and passes that controller's validity check and
 * clearing on to the caller. Bind must run before Is_Valid or Clear, because both use the
 * controller that Bind creates. Each Bind replaces the controller, so validity and Clear follow
 * the most recently bound data and callback.
 */
using IRequestInfoControl = Com.ValmeRix.Timing.Device.WPF.OPN.IOPNRequest_Control;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.Controls;
using System;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.Controls {
    public partial class PNForSomeoneElseControl : UserControl, IRequestInfoControl {
        public PNForSomeoneElseControl() {
            InitializeComponent();
        }

        public bool Is_Valid { get { return Controller.Is_Valid; }}

        public void Bind(OPNUserEnteredInformation data, Action check_is_valid_callback) {
            Controller = new ServiceRequestInfoController(data, check_is_valid_callback);

            // The required fields differ from the for-myself form: first name, last name and
            // company are needed, while email and title are optional.
            Controller.Bind(Customer_FirstName,     "customer_firstname", true);
            Controller.Bind(Customer_LastName,      nameof(OPNUserEnteredInformation.Customer_LastName), true);
            Controller.Bind(Customer_Email,         nameof(OPNUserEnteredInformation.Customer_Email), false);
            Controller.Bind(Customer_Title,         nameof(OPNUserEnteredInformation.Customer_Title), false);
            Controller.Bind(Customer_Company,       nameof(OPNUserEnteredInformation.Customer_Company), true);
            // Phone number and country code are optional here, as on the for-myself form.
            Controller.Bind(Customer_PhoneNo,       nameof(OPNUserEnteredInformation.Customer_PhoneNo), false);
            Controller.Bind(Country_Code,           nameof(OPNUserEnteredInformation.Country_Code), false);
        }

        public void Clear() {
            Controller.Clear();
        }

        /// <summary>
        /// Null until the first Bind, so Is_Valid or Clear before it throws.
        /// </summary>
        private ServiceRequestInfoController Controller;
    }
}
