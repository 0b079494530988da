/*
 * Request form for a production order placed for the user. Bind creates a
 * ServiceRequestInfoController over the user-entered data and callback, then attaches six text
 * boxes to their data properties by name. Is_Valid and Clear both go to that controller, so Bind
 * must be called before either.
 */
using System;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.Controls;


namespace Com.ValmeRix.Timing.Device.WPF.OPN.Controls
{
    /// <summary>
    /// Interaction logic for OPNForMyselfProductionControl.xaml
    /// </summary>
    public partial class OPNForMyselfProductionControl : UserControl, IOPNRequest_Control
    {
        public bool Is_Valid
        {
            get
            {
                return m_request_info_controller.Is_Valid;
            }
        }


        public OPNForMyselfProductionControl()
        {
            InitializeComponent();
        }


        public void Bind(OPNUserEnteredInformation data, Action check_is_valid_callback)
        {
            // Each call to Bind builds a new controller and replaces any earlier one, along with
            // its bindings.
            m_request_info_controller = new ServiceRequestInfoController(data, check_is_valid_callback);

            // The third argument is false for name and email and true for the other four fields;
            // the controller decides what the flag means.
            m_request_info_controller.Bind(NameTB, OPNUserEnteredInformation.Prop_Name.Name, false);
            m_request_info_controller.Bind(QuantityTB, OPNUserEnteredInformation.Prop_Quantity.Name, true);
            m_request_info_controller.Bind(MarkingTB, OPNUserEnteredInformation.Prop_Likely_Marking.Name, true);
            m_request_info_controller.Bind(PONumberTB, OPNUserEnteredInformation.Prop_PO_Number.Name, true);
            m_request_info_controller.Bind(RequiredDateTB, OPNUserEnteredInformation.Prop_Required_Date.Name, true);
            m_request_info_controller.Bind(EmailTB, OPNUserEnteredInformation.Prop_Email.Name, false);
        }

        
        public void Clear()
        {
            m_request_info_controller.Clear();
        }


        ServiceRequestInfoController m_request_info_controller;
    }
}
