/*
 * Gives one identifier to each page of the Si55xx design wizard, and ties each to a page control
 * type through WizardPageControl and to a caption through LabelText.
 */
using Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls;
using Com.ValmeRix.Timing.WPF.CBPRO;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro
{
    /// <summary>
    /// No member sets a value, so values follow declaration order, from 0 for NewDesignIntro to 23
    /// for INTR; inserting or moving a member renumbers every member after it.
    /// </summary>
    public enum Si55xxWizardPageID
    {
        /// <summary>
        /// Attribute order on a member has no effect in C#, so members that list LabelText first
        /// behave the same as those that list it second.
        /// </summary>
        [WizardPageControl(typeof(NewDesignIntroPageControl)),LabelText("Wizard Overview")]
        NewDesignIntro,

        [LabelText("Design ID & Notes"), WizardPageControl(typeof(NotesAndScratchPageControl))]
        UserScratchAndNotes,

        [WizardPageControl(typeof(RevisionPageControl)), LabelText("Device Revision")]
        Revision,

        [LabelText("Host Interface"), WizardPageControl(typeof(CommunicationPageControl))]
        Communication,

        /// <summary>
        /// This caption is a token between @ signs rather than literal text, like the
        /// VERBOSE_PLL_NAME captions on InputClockSelection and PLL.
        /// </summary>
        [WizardPageControl(typeof(ReferencePageControl)), LabelText("@EXTERNAL_REFERENCE_LABEL@")]
        Reference,

        [WizardPageControl(typeof(AdvancedModesPageControl)), LabelText("Advanced Modes")]
        AdvancedModes,

        [WizardPageControl(typeof(TopologyPageControl)), LabelText("Topology")]
        Topology,
        
        [WizardPageControl(typeof(InputClocksPageControl)), LabelText("Define Input Clocks")]
        InputClocks,

        [WizardPageControl(typeof(PHRDPageControl)), LabelText("Phase Read Back")]
        PHRD,

        [WizardPageControl(typeof(STHOPageControl)), LabelText("STHO (Short-Term Holdover)")]
        STHO,

        [WizardPageControl(typeof(InputClockSelectionPageControl)), LabelText("@VERBOSE_PLL_NAME@ Input Clock Selection")]
        InputClockSelection,

        [LabelText("Output Dividers"),WizardPageControl(typeof(OutputDividersPageControl))]
        OutputDividers,
        
        [WizardPageControl(typeof(OutputClocksPageControl)), LabelText("Define Output Clocks")]
        OutputClocks,

        [WizardPageControl(typeof(DCOPageControl)), LabelText("DCO (Digitally Controlled Oscillator)")]
        DCO,
        
        /// <summary>
        /// The caption reads Output Skew Control while the member and its control are named
        /// PhaseDelay, so searching the UI text will not find this name.
        /// </summary>
        [LabelText("Output Skew Control"), WizardPageControl(typeof(PhaseDelayPageControl))]
        PhaseDelay,
        
        [WizardPageControl(typeof(PLLPageControl)), LabelText("@VERBOSE_PLL_NAME@ Configure")]
        PLL,
                
        [WizardPageControl(typeof(LOSPageControl)), LabelText("LOS (Loss of Signal)")]
        LOS,

        [WizardPageControl(typeof(PHMONPageControl)), LabelText("PHMON (Phase Monitor)")]
        PHMON,

        [LabelText("OOF (Out-Of-Frequency)"), WizardPageControl(typeof(OOFPageControl))]
        OOF,

        [WizardPageControl(typeof(FrequencyLOLPageControl)), LabelText("Frequency LOL (Loss of Lock)")]
        FrequencyLOL,

        [WizardPageControl(typeof(PhaseLOLPageControl)), LabelText("Phase LOL (Loss of Lock)")]
        PhaseLOL,

        [WizardPageControl(typeof(GPIOPageControl)), LabelText("GPIO - General Purpose Input & Output Pins")]
        GPIO,

        [WizardPageControl(typeof(OutputSelectsPageControl)), LabelText("Output Selects (OE)")]
        OutputSelects,

        /// <summary>
        /// As the last member, INTR holds the highest value, 23.
        /// </summary>
        [LabelText("Interrupt Pin"), WizardPageControl(typeof(INTRPageControl))]
        INTR,
    }
}
