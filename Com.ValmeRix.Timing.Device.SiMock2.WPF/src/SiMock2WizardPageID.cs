/*
 * Lists the wizard pages. Each value carries a short label and the page control type that
 * implements it.
 */
using Com.ValmeRix.Timing.Core.Attribute;
using Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro.Pages;

namespace Com.ValmeRix.Timing.Device.SiMock2.WPF.CBPro
{
    public enum SiMock2WizardPageID
    {
        [Short_Description("Wizard Overview")]
        [Page_Type(typeof(NewDesignIntroPageControl))]
        NewDesignIntro = 0,

        [Short_Description("Design ID & Notes")]
        [Page_Type(typeof(NotesAndScratchPageControl))]
        UserScratchAndNotes,

        [Short_Description("Define Input Clocks")]
        [Page_Type(typeof(InputClocksPageControl))]
        InputClocks,

        [Short_Description("Define Output Frequencies")]
        [Page_Type(typeof(OutputClocksPageControl))]
        OutputClocks,
    }
}
