/*
 * Defines the wizard page identifiers and the shared base class for the Si5332 wizard pages. Each
 * identifier carries a Page_Type attribute naming its page class, which ties an ID to the control
 * that renders it. The base class fixes the design, API and ID type arguments of
 * CBProPartWizardPageControl. It also adds a Config shortcut that the derived pages use for their
 * Next checks and change subscriptions.
 */
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Wizard.Page;
using Com.ValmeRix.Timing.Device.WPF.CBPro;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Timing_Tool_Wizards.Wizard_Pages
{
    /// <summary>
    /// Numeric values are explicit and do not follow page order. Each value maps to exactly one
    /// page class through its attribute.
    /// </summary>
    public enum Si5332_Wizard_Page_ID
    {
        [Page_Type(typeof(Device_Clock_Configuration_Page))]
        Device_Clock_Configuration = 0,
        [Page_Type(typeof(Dynamic_Configuration_Page))]
        Dynamic_Configuration = 1,
        [Page_Type(typeof(Step_1_Page))]
        Step_1 = 2,
        [Page_Type(typeof(VCO_Settings_Page))]
        VCO_Frequency = 3,
        [Page_Type(typeof(Settings_Page))]
        Settings = 4,
        [Page_Type(typeof(Output_Clock_Polarity_Page))]
        Output_Clock_Polarity = 5,
        [Page_Type(typeof(NVM_Settings_Page))]
        NVM_Settings = 6,
        [Page_Type(typeof(Dynamic_Configuration_Profiles_Page))]
        Dynamic_Configuration_Profiles = 7,
        [Page_Type(typeof(Input_Clock_Config_Page))]
        Input_Clocks = 8,
        [Page_Type(typeof(Si5332_Report_Page))]
        Report = 9,
        [Page_Type(typeof(Save_De_Page))]
        Save = 10,
        [Page_Type(typeof(Additional_Settings_Page))]
        Additional_Settings = 11,
        [Page_Type(typeof(Summary_Page))]
        Summary = 12,
        [Page_Type(typeof(Static_Configuration_Page))]
        Static_Configuration = 13,
        [Page_Type(typeof(Frequency_Plan_Page))]
        Frequency_Plan = 14,
        [Page_Type(typeof(Output_Clock_Config_Page))]
        Output_Clocks = 15
    }

    /// <summary>
    /// Implemented by controls that can render an Si5332Design.
    /// </summary>
    public interface Si5332_Design_Display
    {
        void Display(Si5332Design design);
    }

    public class Si5332_Wizard_Page_Control : CBProPartWizardPageControl<Si5332Design, Si5332API, Si5332_Wizard_Page_ID>
    {
        public Si5332_Wizard_Page_Control()
        { }

        /// <summary>
        /// Reads Design.Config on every access, so it always follows the design currently set.
        /// </summary>
        public Si5332Config Config
        {
            get { return Design.Config; }
        }

    }
}
