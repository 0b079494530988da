/*
 * Request form for a sample order placed for the user. Bind wraps the entered data and callback in
 * a ServiceRequestInfoController and attaches seven text boxes to properties by name. Is_Valid and
 * Clear go to that controller, so Bind must come first.
 */
using System;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.Controls;


namespace Com.ValmeRix.Timing.Device.WPF.OPN.Controls
{
    /// <summary>
    /// Interaction logic for OPNForMyselfSampleControl.xaml
    /// </summary>
    public partial class OPNForMyselfSampleControl : UserControl, IOPNRequest_Control
    {
        public bool Is_Valid
        {
            get
            {
                return m_request_info_controller.Is_Valid;
            }
        }


        public OPNForMyselfSampleControl()
        {
            InitializeComponent();
        }


        public void Bind(OPNUserEnteredInformation data, Action check_is_valid_callback)
        {
            // Each Bind replaces the controller, so bindings from an earlier call no longer feed
            // Is_Valid or Clear.
            m_request_info_controller = new ServiceRequestInfoController(data, check_is_valid_callback);

            m_request_info_controller.Bind(NameTB, OPNUserEnteredInformation.Prop_Name.Name, false);
            m_request_info_controller.Bind(QuantityTB, OPNUserEnteredInformation.Prop_Quantity.Name, true);
            m_request_info_controller.Bind(MarkingTB, OPNUserEnteredInformation.Prop_Likely_Marking.Name, true);
            m_request_info_controller.Bind(PONumberTB, OPNUserEnteredInformation.Prop_PO_Number.Name, true);
            m_request_info_controller.Bind(RequiredDateTB, OPNUserEnteredInformation.Prop_Required_Date.Name, true);
            
            // Company name is the one field this form adds to the production form's six. Its flag
            // is false, like name and email.
            m_request_info_controller.Bind(CompanyNameTB, OPNUserEnteredInformation.Prop_Company_Name.Name, false);
            m_request_info_controller.Bind(EmailTB, OPNUserEnteredInformation.Prop_Email.Name, false);
        }


        public void Clear()
        {
            m_request_info_controller.Clear();
        }


        ServiceRequestInfoController m_request_info_controller;
    }
}
