/*
 * Decides which pages of a clock-device design wizard are shown, and which dashboard shortcuts
 * exist, from the current Design's architecture, part, variant, firmware and meta flags. Show_Page
 * is the central test: Create_Flow_Page_List filters page IDs through it for Peek_Page_Order, and
 * Make_Shortcut consults it so Define_Dashboard_Shortcuts only builds shortcuts for visible pages.
 * Property overrides hand the base class its page groups, while Available_PLL_Tags and
 * Show_PLL_Page drive per-PLL visibility using integer PLL indices as tags. Caption and tooltip
 * methods only build text. After_Dashboard_Shown is the one member that changes the design,
 * editing LOS and enhanced phase delay settings and showing warning dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
//-------------------------------------------------------------------------------------
namespace A
{
    /// <summary>
    /// Every page decision reads the base class's current Design, so results change as the user
    /// edits the design and are recomputed on each call.
    /// </summary>
    class Si538xWizardHelper : PartFamilyWizardHelper<Si538xDesign, Si538xAPI, Si538xWizardPageID>
    {
        /// <summary>
        /// The wizard engine is passed to the base class; Show_Page later reads Wizard.Wizard_Data
        /// through it to tell a new design from other modes.
        /// </summary>
        internal Si538xWizardHelper(IPartWizardEngine<Si538xDesign, Si538xAPI, Si538xWizardPageID> wizard) : base(wizard)
        {
        }

        /// <summary>
        /// The single intro page is listed here, but Show_Page still hides it unless the wizard is
        /// in NewDesign mode.
        /// </summary>
        protected override IEnumerable<Si538xWizardPageID> Intro_Pages
        {
            get
            {
                yield return Si538xWizardPageID.NewDesignIntro;
            }
        }

        /// <summary>
        /// The same intro page is the only one listed as exempt from the frequency plan.
        /// </summary>
        protected override IEnumerable<Si538xWizardPageID> Frequency_Plan_Exempt_Pages
        {
            get
            {
                yield return Si538xWizardPageID.NewDesignIntro;
            }
        }

        /// <summary>
        /// Both checks are independent, so a single-PLL Si5383 yields no per-PLL pages, a
        /// single-PLL non-Si5383 part yields only InputClockSelection, and a multi-PLL non-Si5383
        /// part yields both.
        /// </summary>
        protected override IEnumerable<Si538xWizardPageID> Per_PLL_Pages
        {
            get
            {
                if (Design.Part.Num_PLLs > 1)
                {
                    yield return Si538xWizardPageID.PLL;
                }
                if (Design.Part_ID != PartID.Si5383)
                {
                    yield return Si538xWizardPageID.InputClockSelection;
                }
            }
        }

        /// <summary>
        /// The PLL page is dropped when every available PLL is free-run, but OutputClocks and
        /// ZeroDelayMode are always yielded; Show_Page filters ZeroDelayMode further.
        /// </summary>
        protected override IEnumerable<Si538xWizardPageID> PLL_Assignment_Required_Pages
        {
            get
            {
                if (!Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun))
                {
                    yield return Si538xWizardPageID.PLL;
                }
                yield return Si538xWizardPageID.OutputClocks;
                yield return Si538xWizardPageID.ZeroDelayMode; // Only shows for relevant parts
            }
        }

        /// <summary>
        /// The checks run in priority order and the first match wins, so a part that is both Gen2
        /// mixed and supports embedded XAXB gets "Input Clock or XO". A null Design makes every ?.
        /// comparison false and leaves the base label.
        /// </summary>
        protected override string External_Reference_Label
        {
            get
            {
                string lbl = base.External_Reference_Label;
                if (Design?.Meta.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part == true)
                {
                    lbl = "Input Clock or XO";
                }
                else if (Design?.Part.Supports_Embedded_XAXB == true)
                {
                    lbl = "Input Clock, XO, or Crystal";
                }
                else if (Design?.Arch_ID == Si538xArchID.GAPLL)
                {
                    lbl = "Input Clock or/and Crystal";
                }
                return lbl;
            }
        }

        /// <summary>
        /// Read by Show_Page for the Revision page.
        /// </summary>
        bool Default_To_Device_Revision_For_Write
        {
            get
            {
                // Firmware based parts always allow the device revision page.
                if (!Design.Meta.Is_Firmware_Based)
                {
                    // Non-firmware parts show the page only when the write revision is older than
                    // the default revision.
                    return Design.Device_Revision_For_Write < Design.Default_Device_Revision;
                }
                return true;
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour; it only forwards the page ID.
        /// </summary>
        protected override Com.ValmeRix.Timing.WPF.Wizard.WizardPageControl Create_Page_Control(Si538xWizardPageID page_id)
        {
            return base.Create_Page_Control(page_id);
        }

        /// <summary>
        /// The set of visible pages is built first, and the base class turns that set into the
        /// ordered flow.
        /// </summary>
        protected override IEnumerable<WizardPageFlowInfo<Si538xWizardPageID>> Peek_Page_Order()
        {
            var show_page_hashset = Create_Flow_Page_List();
            return base.Create_Peek_Page_Order_Via_Show_Page_Hashset(show_page_hashset);
        }

        private HashSet<Si538xWizardPageID> Create_Flow_Page_List()
        {
            HashSet<Si538xWizardPageID> page_flow = new HashSet<Si538xWizardPageID>();

            // Each ID in the sequence that passes Show_Page is added. The hash set drops repeats
            // and keeps no order, so ordering is left entirely to the base class.
            var pages = IBL.WF<Si538xWizardPageID>().Where(PG => Show_Page(PG));
            foreach (var P in pages)
            {
                page_flow.Add(P);
            }

            return page_flow;
        }

        /// <summary>
        /// Tags are boxed ints from 0 to Num_PLLs_Avail minus 1; with zero available PLLs, no tags
        /// and so no per-PLL pages are produced.
        /// </summary>
        protected override IEnumerable<object> Available_PLL_Tags(Si538xWizardPageID page_id)
        {
            for (int k = 0; k < Design.Meta.Num_PLLs_Avail; ++k)
            {
                yield return k;
            }
        }

        protected override bool Show_PLL_Page(Si538xWizardPageID page_id, object pll_tag)
        {
            // The tag is unboxed as an int to index Config.PLLs, so it must be a tag from
            // Available_PLL_Tags; any other type fails the cast.
            Si538xPLLConfig pll = Design.Config.PLLs[(int)pll_tag];
            // An unused PLL is hidden on the same terms as a free-run one.
            if (!pll.Is_Used || pll.Free_Run_Enable)
            {
                return false; // Never show any PLL page if PLL configured for free run.
            }
            // InputClockSelection depends on the PLL's InputClockAssignment feature rather than on
            // its general availability.
            if (page_id == Si538xWizardPageID.InputClockSelection)
            {
                return pll.Is_Feature_Available(Si538xPLLFeature.InputClockAssignment);
            }
            // Every other per-PLL page follows the PLL's Is_Available flag.
            return pll.Is_Available;
        }

        /// <summary>
        /// Shortcuts are built per architecture; has_plls is true when Num_PLLs_Used(true) reports
        /// at least one PLL.
        /// </summary>
        public override IEnumerable<WizardPageShortcut> Define_Dashboard_Shortcuts()
        {
            bool has_plls = Design.Meta.Num_PLLs_Used(true) > 0;
            // Only the six architectures listed below are handled.
            switch (Design.Arch_ID)
            {
                case Si538xArchID.Si5345:
                case Si538xArchID.Si5347:
                case Si538xArchID.Si5380:
                case Si538xArchID.Si5381:
                    {
                        // For the Si5347 arch, PLL-dependent shortcuts stay enabled only when some PLL is
                        // used or the design is free run only; the other arches in this group
                        // always enable them.
                        bool pll_pages_enabled = Design.Arch_ID != Si538xArchID.Si5347 || has_plls || Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun);

                        // Each entry goes through Make_Shortcut, which returns null for a page
                        // Show_Page hides, so the sequence can contain null entries in place of
                        // hidden pages.
                        yield return Make_Shortcut(Si538xWizardPageID.UserScratchAndNotes, "User Scratch Pad and Project Notes", true);
                        yield return Make_Shortcut(Si538xWizardPageID.Revision, "Device Revision", true);
                        yield return Make_Shortcut(Si538xWizardPageID.DCO_DSPLLB, "DCO (DSPLL B)", true);
                        yield return Make_Shortcut(Si538xWizardPageID.Communication, "Communication", true);

                        // This label choice follows the first two branches of
                        // External_Reference_Label, but the fallback is the fixed text "External
                        // Reference" instead of the base label.
                        if (Design.Meta.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part)
                        {
                            yield return Make_Shortcut(Si538xWizardPageID.ExternalReference, "Input Clock or XO", true);
                        }
                        else if (Design.Part.Supports_Embedded_XAXB)
                        {
                            yield return Make_Shortcut(Si538xWizardPageID.ExternalReference, "Input Clock, XO, or Crystal", true);
                        }
                        else
                        {
                            yield return Make_Shortcut(Si538xWizardPageID.ExternalReference, "External Reference", true);
                        }

                        yield return Make_Shortcut(Si538xWizardPageID.FreeRunMode, "Derivative Options", true);
                        // The shortcuts that depend on a working PLL, namely zero delay, input
                        // clock selection, output clocks, HSW helper, advanced and enhanced phase
                        // delay, take pll_pages_enabled; the others are always enabled.
                        yield return Make_Shortcut(Si538xWizardPageID.ZeroDelayMode, "Zero Delay Mode", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.InputClocks, "Input Clocks", true);
                        // InputClocks and InputClockSelection both carry the label "Input Clocks".
                        yield return Make_Shortcut(Si538xWizardPageID.InputClockSelection, "Input Clocks", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.OutputClocks, "Output Clocks", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.DCO, "DCO", true);
                        yield return Make_Shortcut(Si538xWizardPageID.PlannerPriority, "Planner Priority", true);
                        yield return Make_Shortcut(Si538xWizardPageID.PhaseDelay,
                            Design.Meta.IO_Delay_Label_Short, true); // "Phase Delay (IO Skew)"
                        yield return Make_Shortcut(Si538xWizardPageID.HSWHelper, "HSW Helper", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.PLL, "Advanced", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.IODelay, "Enhanced Phase Delay", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorLOS, "LOS", true);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorOOF, "OOF", true);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorLOL, "LOL", true);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorINTR, "Pin Config", true);
                    }
                    break;
                // PILL uses Si5341InputClocksAndZDB where other arches use ZeroDelayMode, omits
                // FreeRunMode, OOF and LOL, and enables every shortcut unconditionally.
                case Si538xArchID.PILL:
                    {
                        yield return Make_Shortcut(Si538xWizardPageID.UserScratchAndNotes, "User Scratch Pad and Project Notes", true);
                        yield return Make_Shortcut(Si538xWizardPageID.Revision, "Device Revision", true);
                        yield return Make_Shortcut(Si538xWizardPageID.Communication, "Communication", true);

                        yield return Make_Shortcut(Si538xWizardPageID.ExternalReference, "Input Clock or XO", true);
                        yield return Make_Shortcut(Si538xWizardPageID.Si5341InputClocksAndZDB, "Zero Delay Mode", true);
                        yield return Make_Shortcut(Si538xWizardPageID.InputClockSelection, "Input Clocks", true);
                        yield return Make_Shortcut(Si538xWizardPageID.OutputClocks, "Output Clocks", true);
                        yield return Make_Shortcut(Si538xWizardPageID.DCO, "DCO", true);
                        yield return Make_Shortcut(Si538xWizardPageID.PlannerPriority, "Planner Priority", true);
                        yield return Make_Shortcut(Si538xWizardPageID.PhaseDelay,
                            Design.Meta.IO_Delay_Label_Short, true); // "Phase Delay (IO Skew)"
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorLOS, "LOS", true);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorINTR, "Pin Config", true);
                    }
                    break;
                // Unlike the first group, GAPLL has no architecture exemption: PLL-dependent
                // shortcuts are enabled only when some PLL is used or all available PLLs are
                // free-run.
                case Si538xArchID.GAPLL:
                    {
                        bool pll_pages_enabled = has_plls || Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun);

                        yield return Make_Shortcut(Si538xWizardPageID.UserScratchAndNotes, "User Scratch Pad and Project Notes", true);
                        yield return Make_Shortcut(Si538xWizardPageID.Revision, "Device Revision", true);
                        // Show_Page keeps this shortcut only for the Si5388 variant.
                        yield return Make_Shortcut(Si538xWizardPageID.Si5388Mode, "Si5388B/C/D", true);
                        yield return Make_Shortcut(Si538xWizardPageID.Communication, "Communication", true);

                        yield return Make_Shortcut(Si538xWizardPageID.ExternalReference, "Input Clock", true);

                        yield return Make_Shortcut(Si538xWizardPageID.FreeRunMode, "Derivative Options", true);
                        yield return Make_Shortcut(Si538xWizardPageID.InputClocks, "Input Clocks", true);
                        yield return Make_Shortcut(Si538xWizardPageID.InputClockSelection, "Input Clocks", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.OutputClocks, "Output Clocks", pll_pages_enabled);
                        // DCO1pps and DCO are both labelled "DCO"; Show_Page shows DCO1pps only in
                        // 1PPS mode with general-purpose DCO support.
                        yield return Make_Shortcut(Si538xWizardPageID.DCO1pps, "DCO", true);
                        yield return Make_Shortcut(Si538xWizardPageID.DCO, "DCO", true);
                        yield return Make_Shortcut(Si538xWizardPageID.HSWHelper, "HSW Helper", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.PLL, "Advanced", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.IODelay, "Enhanced Phase Delay", pll_pages_enabled);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorLOS, "LOS", true);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorOOF, "OOF", true);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorLOL, "LOL", true);
                        yield return Make_Shortcut(Si538xWizardPageID.MonitorINTR, "Pin Config", true);
                    }
                    break;
                default:
                    // Because this method is an iterator, the exception for an unhandled
                    // architecture is raised when enumeration starts, not when the method is
                    // called.
                    throw new Exception("PMF missed something!");
            }
        }

        /// <summary>
        /// Returns null whenever no custom caption applies; the PhaseDelay caption is the only one
        /// that does not need FW1pps.
        /// </summary>
        public override string Format_Step_Caption(Si538xWizardPageID page_id, object pll_id)
        {
            if (page_id == Si538xWizardPageID.PhaseDelay)
            {
                return Design.Meta.IO_Delay_Label_Long;
            }
            if (Design.FW1pps != null)
            {
                // For Si5383, both DCO pages get a fixed caption before the LOL and DCO branches
                // below are reached.
                if (Design.Part_ID == PartID.Si5383)
                {
                    if (page_id == Si538xWizardPageID.DCO || page_id == Si538xWizardPageID.DCO1pps)
                    {
                        return "DCO (Digitally Controlled Oscillator)";
                    }
                }
                string pll_names;
                // For the three handled part IDs, PPS_Mode true gives "Loss of Lock (DSPLLs and
                // 1PPS)" and false gives "Loss of Lock (DSPLLs)"; any other part returns null.
                if (page_id == Si538xWizardPageID.MonitorLOL)
                {
                    switch (Design.Part.ID)
                    {
                        case (PartID)58:
                            pll_names = Design.FW1pps.PPS_Mode ? "DSPLLs and 1PPS" : "DSPLLs";
                            break;
                        case PartID.Si5383:
                            pll_names = Design.FW1pps.PPS_Mode ? "DSPLLs and 1PPS" : "DSPLLs";
                            break;
                        case (PartID)57:
                            pll_names = Design.FW1pps.PPS_Mode ? "DSPLLs and 1PPS" : "DSPLLs";
                            break;
                        default:
                            return null;
                    }
                    return "Loss of Lock (" + pll_names + ")";
                }
                // Reached by non-Si5383 parts only, since Si5383 returned earlier for DCO.
                if (page_id == Si538xWizardPageID.DCO)
                {
                    // Example: with PPS_Mode true and PLL index 2 unavailable, " (DSPLL A/C,
                    // 1PPS)" becomes " (DSPLL A, 1PPS)", giving "Digitally Controlled Osc. (DSPLL
                    // A, 1PPS)".
                    pll_names = Design.FW1pps.PPS_Mode ? " (DSPLL A/C, 1PPS)" : " (DSPLL A/C)";
                    if (!Design.Meta.Is_PLL_Available(2))
                    {
                        pll_names = pll_names.Replace("/C", "");
                    }
                    string caption = "Digitally Controlled Osc." + pll_names;
                    // The firmware note is appended last, after any PLL name trimming.
                    if (Design.FW == null)
                    {
                        caption += " (no firmware)";
                    }
                    return caption;
                }
            }
            // Reached for any other page, or when FW1pps is null.
            return null;
        }

        /// <summary>
        /// The tooltip is built up in M in order from header, assumptions, footnote and closing
        /// note, and M's string form is returned.
        /// </summary>
        public override string Create_Estimated_Power_Tooltip()
        {
            MGL M = new MGL();

            M.GZ("Estimated Power Usage: {0} (rev {1})", Design.Part_Name, Design.Device_Revision_For_Write);
            M.GZ();

            // Without RegexOptions.Multiline, ^ and $ anchor to the whole string, so the
            // assumptions text is replaced only when all of it is the "Estimated Power" heading
            // with optional surrounding whitespace.
            M.OZ(Regex.Replace(Design.Plan.Power.Assumptions_Text(), @"^\s*Estimated Power\s*$", "The following assumptions are used to calculate estimated power consumption."));
            M.GZ();

            M.GZ(Design.Plan.Power.Footnote((EstimatedPower.FootnoteFormat)0));
            M.GZ();

            M.OZ("See data sheet for more details and other operating conditions.");
            return M.ToString();
        }

        /// <summary>
        /// The base handling runs first; then LOS inputs are checked, and then a pending enhanced
        /// phase delay notice is handled.
        /// </summary>
        public override void After_Dashboard_Shown(WizardActionMode action_mode)
        {
            base.After_Dashboard_Shown(action_mode);

            //--------------------------
            Si538xLOSConfig los = Design.Config.Monitor.LOS;
            // Names(false) gives the LOS inputs the warning below lists; an empty list skips both
            // the config changes and the dialog.
            IList<String> names = los.Names(false);
            if (names.Count > 0)
            {
                UFL.WZ<Si538xLOSClockConfig>(los.Clocks, X => X.Enable = true);
                // The XAXB LOS enable is set together with the LOS clock configs, before the
                // warning is shown.
                los.LOS_XAXB_Enable = true;
                //--------------------------
                MessageWindow.Do_Show_Html_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Warning,
                     "<p>Important Note for the following LOS related inputs of " + Design.Part_Name + ":</p>" +
                     QGL.LZ(names, ", ") +
                     "<p>These inputs are by default ignored by the software which may not reflect how you are assembling the part.</p>" +
                     "If you have floated these input connections, then do nothing. Otherwise, you must open the LOS section and enable each of the above clocks otherwise do not evaluate the hardware.</p>",
                     "IMPORTANT: LOS CLOCK MONITORS DISABLED BY DEFAULT FOR THE FOLLOWING:\r\n" + QGL.LZ(names, ", "), "");
            }
            //-------------------------
            if (Design.Meta.Show_Enhanced_Static_Delay)
            {
                // The notice needs three conditions: the part shows enhanced static delay, the
                // pending-notice flag is set, and static enable is exactly true.
                if (Design.Config.Enhanced_Phase_Delay.May_Need_IO_Skew_To_OO_Skew_Notice)
                {
                    if (Design.Config.Enhanced_Phase_Delay.Static_Enable == true)
                    {
                        //-------------
                        foreach (Si538xEnhancedPhaseDelayForDivider P in Design.Config.Enhanced_Phase_Delay.Delays)
                        {
                            // Every divider's static goal is overwritten with
                            // RationalFraction.OA(0) before the dialog appears, so the notice
                            // reports a change already made.
                            P.Static.Goal = RationalFraction.OA(0);
                        }
                        //-------------
                        String doc = "<p>One or more static phase delays have been detected while switching to this page.</p>" +
                            "<p>Because the IO Delay register behaves differently from the Static Enhanced Phase Delays, any unadjusted clock phases relative to an affected phase set in this page may have jumped.</p>";
                        // The JESD204 sentence is included only for parts that support enhanced
                        // JESD204.
                        doc += Design.Meta.Supports_Enhanced_JESD204 ? "<p>Note that the JESD204 phases use the same hardware resource.</p>" : "";
                        doc += "<p>For any non-delayed cases, try running the Add > Phase Comparison tool after writing the current configuration.</p>";
                        new MessageWindow()
                        {
                            Markup = doc,
                            Markup_Mode = (DynamicFlowDocument.ContentMode)1,
                            Header = "Phase Jump Notice",
                            Buttons = MessageWindow.MessageButtons.OK,
                            Picture = DialogPictureID.Warning,
                            Show_Copy_To_Clipboard = true,
                        }.ShowDialog();
                    }
                }
            }
            // The flag is cleared whenever the config exists, whether or not the notice was shown,
            // so a later dashboard show will not repeat it unless something sets the flag again.
            if (Design.Config.Enhanced_Phase_Delay != null)
            {
                Design.Config.Enhanced_Phase_Delay.May_Need_IO_Skew_To_OO_Skew_Notice = false;
            }
        }

        /// <summary>
        /// Returns null instead of a disabled shortcut when the page is hidden; the enabled flag
        /// only matters for visible pages.
        /// </summary>
        private WizardPageShortcut Make_Shortcut(Si538xWizardPageID page_id, String label, Boolean enabled)
        {
            if (!Show_Page(page_id))
            {
                return null;
            }
            return new WizardPageShortcut(page_id, label, enabled);
        }

        /// <summary>
        /// For the given page_id, consider if the associated page is available to be displayed based on current design settings.
        /// </summary>
        public bool Show_Page(Si538xWizardPageID page_id)
        {
            // Any page ID without a case falls to default and is hidden.
            switch (page_id)
            {
                case Si538xWizardPageID.NewDesignIntro:
                    // The intro page appears only for a new design, not in other wizard modes.
                    return Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign;
                case Si538xWizardPageID.UserScratchAndNotes:
                    {
                        return true;
                    }
                case Si538xWizardPageID.Revision:
                    {
                        // Shown when the design has configurable revisions, or when
                        // Default_To_Device_Revision_For_Write holds.
                        return (Design.Has_Configurable_Device_Revisions || Default_To_Device_Revision_For_Write);
                    }
                case Si538xWizardPageID.Si5388Mode:
                    return Design.Variant_ID == Si538xVariantID.Si5388;
                case Si538xWizardPageID.DCO_DSPLLB:
                    return Design.Meta.Show_DSPLLB_DCO_MB_Mode;
                case Si538xWizardPageID.Communication:
                    return true;
                case Si538xWizardPageID.Si5341InputClocksAndZDB:
                    {
                        // This page exists only on PILL, and there it is hidden when
                        // Inner_Loop_Cal equals (InnerLoopCalibration)1.
                        if (Design.Arch_ID == Si538xArchID.PILL)
                        {
                            return Design.Meta.Inner_Loop_Cal != (InnerLoopCalibration)1;
                        }
                        return false;
                    }
                case Si538xWizardPageID.InputClocks:
                    {
                        // PILL never shows InputClocks; the other arches hide it only when all
                        // available PLLs are free-run.
                        if (Design.Arch_ID != Si538xArchID.PILL)
                        {
                            return !Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun);
                        }
                        return false;
                    }
                case Si538xWizardPageID.InputClockSelection:
                    {
                        // The Si5384_NonADPLL variant uses the inner-loop calibration test in
                        // place of the free-run test.
                        if (Design.Variant_ID == Si538xVariantID.Si5384_NonADPLL)
                        {
                            return Design.Meta.Inner_Loop_Cal != (InnerLoopCalibration)1;
                        }
                        return !Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun);
                    }
                case Si538xWizardPageID.ExternalReference:
                    // PILL parts show this page only if they are Gen2 mixed PICAL and GAINCAL
                    // parts.
                    return Design.Arch_ID != Si538xArchID.PILL || Design.Meta.Is_Gen2_Mixed_PICAL_And_GAINCAL_Part;
                case Si538xWizardPageID.FreeRunMode:
                    return (Design.Arch_ID != Si538xArchID.PILL);
                case Si538xWizardPageID.IODelay:
                    {
                        // Both IO delay support and the ZRL.MZ check must hold.
                        return (Design.Meta.Supports_IO_Delay && ZRL.MZ((ZRL.UBL)32, (WXK)1));
                    }
                case Si538xWizardPageID.ZeroDelayMode:
                    {
                        if (Design.Arch_ID != Si538xArchID.PILL)
                        {
                            // Needs ZDB support and at least one available PLL that is not
                            // free-run.
                            return Design.Meta.Supports_ZDB && !Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun);
                        }
                        return false;
                    }
                case Si538xWizardPageID.OutputClocks:
                    return true;
                case Si538xWizardPageID.PlannerPriority:
                    // Four conditions must all hold: the part supports planner priority, the
                    // config object exists, the mode is not fixed, and the global switch is on.
                    return (Design.Meta.Supports_Planner_Priority && Design.Config.Planner_Priority != null) && !Design.Meta.Has_Fixed_Planner_Priority_Mode && Si538xGlobals.Enable_Planner_Priority;
                case Si538xWizardPageID.DCO:
                    {
                        if (Design.Part_ID == PartID.Si5383)
                        {
                            // The 1pps DCO page is used instead when 1pps mode is configured.
                            if (Design.Si5383.PPS_Mode)
                            {
                                return false;
                            }
                        }
                        // Single-PLL parts keep the DCO page even when free-run; for example, with
                        // Num_PLLs_Avail of 2 and both free-run it is hidden, while with 1 it
                        // stays shown if DCO is supported.
                        return Design.Meta.Supports_DCO && (Design.Meta.Num_PLLs_Avail <= 1 || !Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun));
                    }
                case Si538xWizardPageID.DCO1pps:
                    {
                        // A null FW1pps makes the ?. comparison false, so the 1PPS DCO page needs
                        // 1PPS firmware data in PPS mode plus general-purpose DCO support.
                        if (Design.FW1pps?.PPS_Mode == true)
                        {
                            return Design.FW1pps.Supports_PPS_General_Purpose_DCO;
                        }
                        return false;
                    }
                case Si538xWizardPageID.MonitorLOL1pps:
                    {
                        // Follows only the FW1pps PPS mode; a null FW1pps hides it.
                        return Design.FW1pps?.PPS_Mode == true;
                    }
                case Si538xWizardPageID.PhaseDelay:
                    return Design.Meta.Show_Phase_Delay;
                case Si538xWizardPageID.HSWHelper:
                    return Design.Meta.Show_HSW_Helper;
                case Si538xWizardPageID.PLL:
                    return Design.Meta.Supports_PLL && !Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun);
                case Si538xWizardPageID.MonitorLOS:
                    // LOS is hidden only for the Si5384_NonADPLL variant when combined with
                    // inner-loop calibration (InnerLoopCalibration)1.
                    return !(Design.Variant_ID == Si538xVariantID.Si5384_NonADPLL && Design.Meta.Inner_Loop_Cal == (InnerLoopCalibration)1);
                case Si538xWizardPageID.MonitorOOF:
                case Si538xWizardPageID.MonitorLOL:
                    // OOF and LOL share this rule: never on PILL, and otherwise hidden when all
                    // available PLLs are free-run.
                    if (Design.Arch_ID != Si538xArchID.PILL)
                    {
                        return !Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun);
                    }
                    return false;
                case Si538xWizardPageID.MonitorINTR:
                    return true;
                default:
                    // Unlisted IDs, including any newly added to the enum, stay hidden until a
                    // case is written for them.
                    return false;
            }
        }
    }
}
