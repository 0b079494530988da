/*
 * Lets the wizard engine create a page control for an ID through PageControlFactory.
 */
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>The wizard engine's name for PageControlFactory.</summary>
    public static class Form_Factory
    {
        public static TForm New_Form_By_ID_Type<TID, TForm>(TID id) where TForm : class
        {
            return PageControlFactory.Create<TID, TForm>(id);
        }
    }
}
