namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard
{
    /// <summary>
    /// The generic wizard's window titles, per page kind. Their texts are not stated in the code:
    /// each is blank.
    /// </summary>
    public class CBProWizardLanguage
    {
        public string App_Wizard { get; set; } = "";
        public string App_Title { get; set; } = "";
        public string App_Oscillator { get; set; } = "";
        public string App_Sample { get; set; } = "";
    }

    /// <summary>
    /// The PCIe clock controller (CSC) pages' texts; not stated in the code, so blank.
    /// </summary>
    public class CSCLanguageServices
    {
        public class Language
        {
            public string Language_CSC_Wizard { get; set; } = "";
        }

        public static readonly CSCLanguageServices Service = new CSCLanguageServices();

        public Language CSC_Language { get; } = new Language();
    }
}
