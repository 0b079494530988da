/*
 * Page IDs carry attributes that map each wizard step to its page control type and title. Some
 * control classes serve more than one ID: Input_Clocks and Input_Output_Clocks both use
 * InputClocksPage, and the three profile IDs share ProfilePage, which reads Current_Page_ID to
 * tell them apart. Si533xWizardPageControl fixes the generic CBPro page base to the Si533x design,
 * API and page-ID types and adds a Config shortcut. ISi533xDesignControl declares a single
 * Bind_Design method taking the design.
 */
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;

using V = Com.ValmeRix.Timing.Device.WPF.CBPro.PartWizardPreimpl;

namespace A
{
    //------------------------------------------------------------------------------------------------------
    public enum Si533xWizardPageID
    {
        [V.PageControlClassName      (typeof (OverviewPage))]        [V.PageTitle ("Wizard Overview")]                 Overview,
        [V.PageControlClassName      (typeof (NotesPage))]           [V.PageTitle ("Notes")]                           Notes,
        [V.PageControlClassName      (typeof (UniversalPinsPage))]   [V.PageTitle ("Universal Pin Configuration")]     Universal_Pin_Config,
        [V.PageControlClassName      (typeof (SupplyVoltagesPage))]  [V.PageTitle ("Supply Voltages and Host Interface")] Supply_Voltages,
        [V.PageControlClassName      (typeof (InputClocksPage))]     [V.PageTitle ("Input Clocks")]                    Input_Clocks,
        /// <summary>
        /// Same page class as Input_Clocks, shown under a different title.
        /// </summary>
        [V.PageControlClassName      (typeof (InputClocksPage))]     [V.PageTitle ("Input and Output Clocks")]         Input_Output_Clocks,
        [V.PageControlClassName      (typeof (OutputFreqsPage))]     [V.PageTitle ("Output Frequencies")]              Output_Freqs,
        [V.PageControlClassName      (typeof (OutputDriverPage))]    [V.PageTitle ("Output Driver")]                   Output_Driver,
        [V.PageControlClassName      (typeof (FreqPhaseOffsetPage))] [V.PageTitle ("Frequency and Phase Offset")]      Freq_Phase_Offset,
        [V.PageControlClassName      (typeof (SpreadSpectrumPage))]  [V.PageTitle ("Spread Spectrum")]                 Spread_Spectrum,
        /// <summary>
        /// ProfilePage maps these three IDs to profile indexes in its switch, so renaming or adding
        /// profile IDs requires changing that switch too.
        /// </summary>
        [V.PageControlClassName      (typeof (ProfilePage))]         [V.PageTitle ("Profile 1")]                       Profile_1,
        [V.PageControlClassName      (typeof (ProfilePage))]         [V.PageTitle ("Profile 2")]                       Profile_2,
        [V.PageControlClassName      (typeof (ProfilePage))]         [V.PageTitle ("Profile 3")]                       Profile_3,
    };

    //------------------------------------------------------------------------------------------------------
    public class Si533xWizardPageControl: CBProPartWizardPageControl <Si533xDesign, Si533xAPI, Si533xWizardPageID>
    {
        public Si533xWizardPageControl()
        {
        }

        /// <summary>
        /// Read through Design on each access, so it reflects the current Design and fails if
        /// Design is null.
        /// </summary>
        public Si533xConfig Config { get { return Design.Config; } }
    };

    //------------------------------------------------------------------------------------------------------
    public interface ISi533xDesignControl
    {
        /// <summary>
        /// Takes the design to bind to, matching the Bind_Design(Design) calls the page classes
        /// make on their embedded controls.
        /// </summary>
        void Bind_Design (Si533xDesign design);
    };

    //------------------------------------------------------------------------------------------------------
}
