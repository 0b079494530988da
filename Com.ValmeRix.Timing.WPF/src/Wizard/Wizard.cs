using System.Collections;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;
using WpfPageTransitions;

namespace Com.ValmeRix.Timing.WPF.Wizard
{
    /// <summary>
    /// 
    /// </summary>
    public interface IWizard : IActionHandler<WindowAction>, IEnumerable
    {
        /// <summary>
        /// Completed fires through the WizardCompletedEvent delegate.
        /// </summary>
        event WizardCompletedEvent Completed;
        void Reveal();
        bool Show_Dialog(System.Windows.Window owner);
        void Goto_Next();
        void Goto(string page_id_token);
        void Goto<T>(T page_id) where T : struct;
        /// <summary>
        /// Simulate_Goto returns a nullable int for the target page without navigating; null stands
        /// for no result.
        /// </summary>
        int? Simulate_Goto(string page_id_token);

        string Header { get; }
        void Set_Header(string title, string subtitle = null);
        /// <summary>
        /// The indexer gets or sets each button's enabled, disabled or hidden state.
        /// </summary>
        WizardButtonState this[WizardButtonID button_id] { get; set; }
        IWizardControl Wizard_Control { get; }
        System.Windows.Window Host_Window { get; }
        /// <summary>
        /// Goto_Direction is null when no navigation direction applies.
        /// </summary>
        WizardDirection? Goto_Direction { get; }
        bool Is_Page_Present {get;}
        void Set_Custom_Button(
            WizardButtonID id, string caption, double width,
            WizardButtonState state, string tooltip = "");
        void Set_Button_Enable(WizardButtonID id, bool enabled);
        WpfPageTransitions.PageTransitionType Default_Page_Transition_Type { get;}
        string Current_Page_ID { get;}
    }

    /// <summary>
    /// 
    /// </summary>
    public interface IStepListWizardEngine : IWizard, IActionHandler<WindowAction>, IEnumerable
    {
        /// <summary>
        /// Generic overloads are constrained to struct so that enums can serve as page and step
        /// ids, alongside string tokens.
        /// </summary>
        void Set_Step<T>(T step_id) where T : struct;
        void Set_Step(string step_id_token);
    }

    /// <summary>
    /// 
    /// </summary>
    public interface IWizardControl
    {
        WizardPagesControl Get_Pages_Control(IWizard wizard_engine);
        void Set_Header(string title, string subtitle);
        void Set_Content_And_Buttons_Enable(bool enabled);
        /// <summary>
        /// Bind receives the wizard while it is still being built and returns the buttons control
        /// it will drive.
        /// </summary>
        WizardButtonsControl Bind(IWizard nascent_wizard, bool dashboard_style_reveal);
        void Page_Swap_Starting(object new_page_id, bool first_time_for_page);
        /// <summary>
        /// These three calls mark the stages of a page swap, in order: starting, ready to swap in,
        /// and swapped in.
        /// </summary>
        void Page_Ready_To_Swap_In(object new_page_id, bool genuine_swap,
            bool first_time_for_page, bool use_alternate_banner);
        void Page_Swapped_In(object new_page_id);
        System.Windows.Window Host_Window { get; }
        double Height { get; set; }
        double MinHeight { get; set; }
        double MaxHeight { get; set; }
        double Width { get; set; }
        double MinWidth { get; set; }
        double MaxWidth { get; set; }
        string Title { get; set; }
        System.Windows.Input.Cursor Cursor { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    public enum AnimateTo
    {
        /// <summary>
        /// Always and Never force the animation choice, while Mimic copies it from elsewhere.
        /// </summary>
        Always,
        Mimic,
        Never,
        /// <summary>The ClockBuilder app's application page's choice: a value of its own.</summary>
        Top
    }

  /// <summary>
  /// 
  /// </summary>
    public enum WizardButtonID
    {
        // standard buttons

        Next,
        Previous,
        Finish,
        Cancel,
        Close,
        CopyToClipboard,

        /// <summary>The bit every custom button's ID carries.</summary>
        Custom = 0x10000,

        // custom buttons, left toolbar

        CustomLeft1 = 0x10000 | 0x1,
        CustomLeft2 = 0x10000 | 0x2,
        CustomLeft3 = 0x10000 | 0x4,
        CustomLeft4 = 0x10000 | 0x8,

        // custom buttons, right toolbar

        CustomRight1 = 0x10000 | 0x10,
        CustomRight2 = 0x10000 | 0x20,
        CustomRight3 = 0x10000 | 0x40,
        CustomRight4 = 0x10000 | 0x80,

        /// <summary>
        /// The B row continues the same bit pattern at 0x100 to 0x800, so it stays distinct from
        /// the right-toolbar ids.
        /// </summary>
        CustomRightB1 = 0x10000 | 0x100,
        CustomRightB2 = 0x10000 | 0x200,
        CustomRightB3 = 0x10000 | 0x400,
        CustomRightB4 = 0x10000 | 0x800
    }

    /// <summary>
    /// 
    /// </summary>
    public enum WizardButtonMode
    {
        /// <summary>
        /// HideAll hides every button, and RestoreState puts back the states saved before that.
        /// </summary>
        HideAll,
        RestoreState,
        /// <summary>A revisit through this button sets the default button states again.</summary>
        Normal
    };

    /// <summary>
    /// 
    /// </summary>
    public enum WizardButtonState
    {
        Enabled,
        Disabled,
        Hidden,
        // Enabled, and the button that Enter presses.
        Is_Default,
        // Next turned into Finish: the Next button reads Finish and stays enabled.
        Finish
    }

    /// <summary>
    /// 
    /// </summary>
    internal static class WizardStatics
    {
        /// <summary>
        /// A static field holds a single button id shared across the whole assembly.
        /// </summary>
        internal static WizardButtonID Button_ID;
    }

    /// <summary>The pages' short form of the custom button: the caption alone, enabled at its own width.</summary>
    public static class WizardCustomButtonExtensions
    {
        public static void Set_Custom_Button(this IWizard wizard, WizardButtonID id, string caption)
        {
            wizard.Set_Custom_Button(id, caption, double.NaN, WizardButtonState.Enabled, "");
        }
    }
}
