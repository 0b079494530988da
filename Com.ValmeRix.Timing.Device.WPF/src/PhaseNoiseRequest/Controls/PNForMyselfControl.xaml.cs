/*
 * Collects the requester's own contact details. Bind wraps the entered-information object and a
 * validity callback in a ServiceRequestInfoController, then attaches each input box to one named
 * property of that data. Is_Valid and Clear pass straight through to that controller, so Bind must
 * run before either of them is used.
 */
using IRequestInfoControl = Com.ValmeRix.Timing.Device.WPF.OPN.IOPNRequest_Control;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.Controls;
using System;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.Controls {
    public partial class PNForMyselfControl : UserControl, IRequestInfoControl {
        public PNForMyselfControl() {
            InitializeComponent();
        }

        public bool Is_Valid { get { return Controller.Is_Valid; }}

        /// <summary>
        /// Each call creates a new controller that replaces the previous one, so bindings from an
        /// earlier call no longer affect Is_Valid or Clear.
        /// </summary>
        public void Bind(OPNUserEnteredInformation data, Action check_is_valid_callback) {
            Controller = new ServiceRequestInfoController(data, check_is_valid_callback);

            Controller.Bind(Customer_FirstName, "customer_firstname", false);
            Controller.Bind(Customer_LastName,  nameof(OPNUserEnteredInformation.Customer_LastName), true);
            Controller.Bind(Customer_Email,     nameof(OPNUserEnteredInformation.Customer_Email), true);
            Controller.Bind(Customer_Title,     nameof(OPNUserEnteredInformation.Customer_Title), true);
            Controller.Bind(Customer_Company,   nameof(OPNUserEnteredInformation.Customer_Company), true);
            Controller.Bind(Customer_PhoneNo,   nameof(OPNUserEnteredInformation.Customer_PhoneNo), false);
            Controller.Bind(Country_Code,       nameof(OPNUserEnteredInformation.Country_Code), false);
        }

        public void Clear() {
            Controller.Clear();
        }

        /// <summary>
        /// Null until Bind runs; Is_Valid and Clear both dereference it.
        /// </summary>
        private ServiceRequestInfoController Controller;
    }
}
