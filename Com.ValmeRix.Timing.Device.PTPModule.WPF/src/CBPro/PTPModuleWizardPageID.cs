/*
 * Declares the sixteen pages of the PTP module design wizard as enum members, taking values 0
 * through 15 in declaration order. Each member carries two attributes: ExplicitPage names the page
 * control type that backs it, and WizardOverviewTitle gives the text shown for it in the wizard
 * overview.
 */
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro
{
    public enum PTPModuleWizardPageID
    {
        /// <summary>
        /// NewDesignIntro has value 0, so it is also what default(PTPModuleWizardPageID) returns.
        /// </summary>
        [ExplicitPage(typeof(Pages.NewDesignIntroPageControl))]
        [WizardOverviewTitle("Wizard Overview")]
        NewDesignIntro,

        [ExplicitPage(typeof(Pages.NotesPageControl))]
        [WizardOverviewTitle("Design Notes")]
        UserNotes,
        [ExplicitPage(typeof(Pages.RevisionPageControl))]
        [WizardOverviewTitle("Revision")]
        Revision,
        [ExplicitPage(typeof(Pages.ClockRoleAndProfilePage))]
        [WizardOverviewTitle("Clock Role & Profile")]
        ClockRoleProfile,
        [ExplicitPage(typeof(Pages.ProfilePageControl))]
        [WizardOverviewTitle("Profile Settings")]
        Profiles,

        [ExplicitPage(typeof(Pages.NetworkConfigPageControl))]
        [WizardOverviewTitle("Network Environment")]
        NetworkEnvironment,

        [ExplicitPage(typeof(Pages.OscillatorPageControl))]
        [WizardOverviewTitle("Oscillator")]
        Oscillator,

        [ExplicitPage(typeof(Pages.ClockSettingsPageControl))]
        [WizardOverviewTitle("Clock")]
        Clock,
        [ExplicitPage(typeof(Pages.PortsPageControl))]
        [WizardOverviewTitle("Ports")]
        Ports,
        [ExplicitPage(typeof(Pages.SyncEPageControl))]
        [WizardOverviewTitle("SyncE")]
        SyncE,
        /// <summary>
        /// The blank line before PPSIn does not matter, because attributes attach to the next
        /// member that follows them.
        /// </summary>
        [ExplicitPage(typeof(Pages.PPSInPageControl))]
        [WizardOverviewTitle("PPS/TOD-Input")]

        PPSIn,
        [ExplicitPage(typeof(Pages.PPSOutPageControl))]
        [WizardOverviewTitle("PPS/TOD-Output")]
        PPSOut,
        [ExplicitPage(typeof(Pages.InputsPageControl))]
        [WizardOverviewTitle("Clock Inputs")]
        Inputs,


         [ExplicitPage(typeof(Pages.PLLsPageControl))]
        [WizardOverviewTitle("DSPLLs")]
        PLLs,
        [ExplicitPage(typeof(Pages.OutputsPageControl))]
        [WizardOverviewTitle("Clock Outputs")]
        Outputs,

        /// <summary>
        /// The final page is backed by PropertyGridPageControl, whose Show disables Next and then
        /// enables it again only once the design validates.
        /// </summary>
        [ExplicitPage(typeof(Pages.PropertyGridPageControl))]
        [WizardOverviewTitle("Configuration Summary")]
        ConfigSummary
    }

   

}
