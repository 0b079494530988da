/*
 * Hosts one PageTransition as its content and passes each page shown to it, together with the
 * wizard's transition type and whether the move is backward.
 */
namespace Com.ValmeRix.Timing.WPF.Wizard
{
    using System.Windows.Controls;
    using WpfPageTransitions;

    /// <summary>
    /// Shows the wizard's current page, through the page transition that the wizard names.
    /// </summary>
    public class WizardPagesControl : ContentControl
    {
        readonly PageTransition mTransition = new PageTransition();
        IWizard mWizard;

        public WizardPagesControl()
        {
            // The transition is set as content once, and every page is shown inside it afterwards.
            Content = mTransition;
        }

        public WizardPagesControl(IWizard wizard) : this()
        {
            Init(wizard);
        }

        public void Init(IWizard wizard)
        {
            mWizard = wizard;
        }

        public void Show_Page_Control(WizardPageControl control, WizardDirection direction)
        {
            // Before Init, or with a null wizard, pages change with PageTransitionType.None.
            PageTransitionType type = mWizard != null ? mWizard.Default_Page_Transition_Type : PageTransitionType.None;
            // Passes true for every direction other than Forward.
            mTransition.ShowPage(control, direction != WizardDirection.Forward, type);
        }
    }
}
