/*
 * Defines the timing tool wizard's display pages. Si5332_Display_Page wraps one display control,
 * and each subclass only chooses which control to build. Every time the wizard shows a page, Show
 * passes the page's Design to that control and enables the Next button, so these pages display the
 * design but never hold the user back.
 */
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Timing_Tool_Wizards.Wizard_Pages
{
    /// <summary>
    /// A page of the Si5332 timing tool wizard that shows the design in one view and lets the
    /// user go on.
    /// </summary>
    public class Si5332_Display_Page : Si5332_Wizard_Page_Control
    {
        private readonly Si5332_Design_Display View;

        public Si5332_Display_Page(Si5332_Design_Display view)
        {
            // View is kept in a field as well as set as Content, so Show can call Display on it.
            this.View = view;
            this.Content = view;
            Sizes_To_Parent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            // base.Show runs first, so the view is redrawn only after the base page has handled
            // the show.
            base.Show(mode);
            this.View.Display(Design);
            // Next is enabled on every show, whatever Display found in the design.
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
        }
    }

    public class Step_1_Page : Si5332_Display_Page
    {
        public Step_1_Page() : base(new Si5332_Clock_Configuration_Display()) { }
    }

    public class VCO_Settings_Page : Si5332_Display_Page
    {
        /// <summary>
        /// Si5332_Design_Text_Display backs four pages (VCO_Settings, Si5332_Report, Save_De,
        /// Summary), and Si5332_Static_Settings_Display backs three (Settings, NVM_Settings,
        /// Additional_Settings). Each constructor builds its own instance, so no two pages share
        /// one control.
        /// </summary>
        public VCO_Settings_Page() : base(new Si5332_Design_Text_Display()) { }
    }

    public class Settings_Page : Si5332_Display_Page
    {
        public Settings_Page() : base(new Si5332_Static_Settings_Display()) { }
    }

    public class Output_Clock_Polarity_Page : Si5332_Display_Page
    {
        public Output_Clock_Polarity_Page() : base(new Si5332_Output_Clocks_Display()) { }
    }

    public class NVM_Settings_Page : Si5332_Display_Page
    {
        public NVM_Settings_Page() : base(new Si5332_Static_Settings_Display()) { }
    }

    public class Dynamic_Configuration_Profiles_Page : Si5332_Display_Page
    {
        public Dynamic_Configuration_Profiles_Page() : base(new Si5332_Profiles_Display()) { }
    }

    public class Input_Clock_Config_Page : Si5332_Display_Page
    {
        public Input_Clock_Config_Page() : base(new Si5332_Input_Clocks_Display()) { }
    }

    public class Si5332_Report_Page : Si5332_Display_Page
    {
        public Si5332_Report_Page() : base(new Si5332_Design_Text_Display()) { }
    }

    public class Save_De_Page : Si5332_Display_Page
    {
        public Save_De_Page() : base(new Si5332_Design_Text_Display()) { }
    }

    public class Additional_Settings_Page : Si5332_Display_Page
    {
        public Additional_Settings_Page() : base(new Si5332_Static_Settings_Display()) { }
    }

    public class Summary_Page : Si5332_Display_Page
    {
        public Summary_Page() : base(new Si5332_Design_Text_Display()) { }
    }
}
