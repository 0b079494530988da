namespace Com.ValmeRix.Timing.WPF.Wizard
{
    /// <summary>
    /// The header with a title only, as the family pages set it.
    /// </summary>
    public static class WizardHeaderExtensions
    {
        public static void Set_Header(this IWizard wizard, string title)
        {
            wizard.Set_Header(title, null);
        }
    }
}
