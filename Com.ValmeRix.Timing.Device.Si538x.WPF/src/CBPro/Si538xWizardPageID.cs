/*
 * Lists the pages of the Si538x wizard, pairing each page with a title in its Display attribute
 * and a page control type in its Wzd attribute. No values are assigned, so the 25 members are
 * numbered 0 to 24 in declaration order, and moving or inserting a member renumbers every member
 * after it.
 */
using Com.ValmeRix.Timing.Device.Si538x.WPF.Attributes;
using Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.CBPro
{
    /// <summary>
    /// The pages we support in the Si538x wizard.
    /// </summary>
    public enum Si538xWizardPageID
    {
        /// <summary>
        /// The order of Display and Wzd differs from member to member, which has no effect because
        /// C# does not give attribute order any meaning.
        /// </summary>
        [Display("Wizard Overview"), Wzd(typeof(NewDesignIntroPageControl))]
        NewDesignIntro,

        [Wzd(typeof(NotesAndScratchPageControl)), Display("Design ID & Notes")]
        UserScratchAndNotes,

        [Display("Device Revision"), Wzd(typeof(RevisionPageControl))]
        Revision,

        [Wzd(typeof(Si5388ModePageControl)), Display("Device Grade & Operating Mode")]
        Si5388Mode,

        [Display("Host Interface"), Wzd(typeof(CommunicationPageControl))]
        Communication,

        /// <summary>
        /// This title is an @-delimited token rather than fixed wording, like the titles of
        /// InputClockSelection and PLL.
        /// </summary>
        [Display("@EXTERNAL_REFERENCE_LABEL@"), Wzd(typeof(ExternalReferenceSelectorPageControl))]
        ExternalReference,

        [Wzd(typeof(DCODSPLLBDCOEnablePageControl)), Display("DCO DSPLLB Enable")]
        DCO_DSPLLB,

        [Wzd(typeof(FreeRunPageControl)), Display("Free Run Only Mode")]
        FreeRunMode,

        [Display("Zero Delay Mode"), Wzd(typeof(ZDBPageControl))]
        ZeroDelayMode,

        [Wzd(typeof(InputClocksPageControl)), Display("Define Input Clocks")]
        InputClocks,

        /// <summary>
        /// This title names both input clocks and Zero Delay Mode, although InputClocks and
        /// ZeroDelayMode also exist as separate pages.
        /// </summary>
        [Display("Define Input Clocks and Optional Zero Delay Mode (ZDM)"), Wzd(typeof(Si5341InputClocksAndZDBPageControl))]
        Si5341InputClocksAndZDB,

        [Wzd(typeof(InputClockSelectionPageControl)), Display("@VERBOSE_PLL_NAME@ Input Clock Selection")]
        InputClockSelection,

        [Wzd(typeof(OutputClocksPageControl)), Display("Define Output Clocks")]
        OutputClocks,

        [Display("DCO (Digitally Controlled Oscillator)"), Wzd(typeof(DCOPageControl))]
        DCO,

        [Display("DCO - DSPLL D (Digitally Controlled Oscillator)"), Wzd(typeof(Si5383DCOFor1ppsPageControl))]
        DCO1pps,

        [Wzd(typeof(PlannerPriorityPageControl)), Display("Configure Frequency Planner")]
        PlannerPriority,

        /// <summary>
        /// This Display value is angle-bracketed text naming Si538xDesignMeta, not a page title.
        /// </summary>
        [Wzd(typeof(PhaseDelayPageControl)), Display("<via Si538xDesignMeta>")]
        PhaseDelay,

        [Display("Hitless Input Switching Assistant"), Wzd(typeof(HSWHelperPageControl))]
        HSWHelper,

        [Wzd(typeof(PLLPageControl)), Display("DSPLL @COMPACT_PLL_NAME@ Configure")]
        PLL,

        [Wzd(typeof(IODelayPageControl)), Display("Low Input/Output Delay Variation")]
        IODelay,

        [Wzd(typeof(MonitorLOSPageControl)), Display("LOS (Loss of Signal)")]
        MonitorLOS,

        [Wzd(typeof(MonitorOOFPageControl)), Display("OOF (Out-Of-Frequency)")]
        MonitorOOF,

        [Display("LOL (Loss of Lock)"), Wzd(typeof(MonitorLOLPageControl))]
        MonitorLOL,

        [Wzd(typeof(Si5383LOLFor1ppsPageControl)), Display("LOL - DSPLL D (Loss of Lock)")]
        MonitorLOL1pps,

        /// <summary>
        /// MonitorINTR is the last member, so its implicit value of 24 is the highest in the enum.
        /// </summary>
        [Wzd(typeof(MonitorINTRPageControl)), Display("Interrupt Pin")]
        MonitorINTR
    }
}
