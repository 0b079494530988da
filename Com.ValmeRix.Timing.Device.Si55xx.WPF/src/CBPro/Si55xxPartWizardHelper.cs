/*
 * Supplies the Si55xx part wizard with its page lists, per-PLL page filters, page visibility,
 * dashboard shortcuts, power tooltip and export button state. Is_Page_Visible is the shared
 * visibility rule: Static_Page_Set runs the enum's values through it to build the set that drives
 * page order, and Create_Shortcut asks it so that hidden pages give null shortcuts. Show_PLL_Page
 * decides which per-PLL pages apply to each PLL, and Available_PLL_Tags walks the design's PLL
 * keys through it. Results are computed on every call from the current design, wizard mode and
 * FeatureSwitch.Internal, so changes to these show up on the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro
{
    internal class Si55xxPartWizardHelper : PartFamilyWizardHelper<Si55xxDesign, Si55xxAPI, Si55xxWizardPageID >
    {
        internal Si55xxPartWizardHelper(IPartWizardEngine<Si55xxDesign, Si55xxAPI, Si55xxWizardPageID> wizard) : base(wizard)
        {
        }

        protected override IEnumerable<Si55xxWizardPageID> Intro_Pages
        {
            get
            {
                // Only the intro page is listed, and Is_Page_Visible hides it unless the wizard is
                // in new-design mode.
                yield return Si55xxWizardPageID.NewDesignIntro;
            }
        }

        protected override IEnumerable<Si55xxWizardPageID> Frequency_Plan_Exempt_Pages
        {
            get
            {
                yield return Si55xxWizardPageID.NewDesignIntro;
            }
        }

        protected override IEnumerable<Si55xxWizardPageID> Per_PLL_Pages
        {
            get
            {
                // Each page here is filtered per PLL by Show_PLL_Page, which has a dedicated
                // feature check for both of them.
                yield return Si55xxWizardPageID.PLL;
                yield return Si55xxWizardPageID.InputClockSelection;
            }
        }

        protected override IEnumerable<Si55xxWizardPageID> PLL_Assignment_Required_Pages
        {
            get
            {
                yield return Si55xxWizardPageID.PLL;
                // OutputClocks has no case of its own in Show_PLL_Page, so for it the PLL's
                // Is_Available flag decides.
                yield return Si55xxWizardPageID.OutputClocks;
            }
        }

        /// <summary>
        /// Uses the same resource string as the caption of the Reference dashboard shortcut.
        /// </summary>
        protected override string External_Reference_Label { get { return ResourceStrings.Get(41035); } }

        protected override WizardPageControl Create_Page_Control(Si55xxWizardPageID page_id)
        {
            return base.Create_Page_Control(page_id);
        }

        protected override IEnumerable<object> Available_PLL_Tags(Si55xxWizardPageID page_id)
        {
            // Yields PLL keys in the order the PLL collection gives them, skipping any PLL for
            // which Show_PLL_Page is false, including every disabled PLL.
            foreach (Si55xxPLLID PLL_ID in Design.Config.PLLs.Keys)
            {
                if (Show_PLL_Page(page_id, PLL_ID))
                {
                    yield return PLL_ID;
                }
            }
        }

        protected override bool Show_PLL_Page(Si55xxWizardPageID page_id, object pll_tag)
        {
            // The tag must be a boxed Si55xxPLLID; the cast throws for any other object, including
            // null.
            Si55xxPLLID PLL_ID = (Si55xxPLLID)pll_tag;
            Si55xxPLLConfig PLL_config = Design.Config.PLLs[PLL_ID];

            // A disabled PLL hides all of its per-PLL pages, whatever features it has.
            if (!PLL_config.Enabled)
                return false;

            switch (page_id)
            {
                case Si55xxWizardPageID.InputClockSelection:
                    return PLL_config.Is_Feature_Available(Si55xxPLLFeature.InputClockAssignment);

                case Si55xxWizardPageID.PLL:
                    return PLL_config.Is_Feature_Available(Si55xxPLLFeature.PLLConfigure);

                default:
                    // Any other page, for example OutputClocks, falls back to the PLL's general
                    // availability.
                    return PLL_config.Is_Available;
            }
        }

        protected override IEnumerable<WizardPageFlowInfo<Si55xxWizardPageID>> Peek_Page_Order()
        {
            // Page order is derived only from which pages are visible, and the set is rebuilt on
            // each call.
            return Create_Peek_Page_Order_Via_Show_Page_Hashset(Static_Page_Set());
        }

        private HashSet<Si55xxWizardPageID> Static_Page_Set()
        {
            HashSet<Si55xxWizardPageID> hashSet = new HashSet<Si55xxWizardPageID>();
            foreach (Si55xxWizardPageID list_page in EnumUtil.Values<Si55xxWizardPageID>().Where(page_id => Is_Page_Visible(page_id)))
            {
                hashSet.Add(list_page);
            }
            return hashSet;
        }

        public override IEnumerable<WizardPageShortcut> Define_Dashboard_Shortcuts()
        {
            bool multiple_PLLs = this.Design.Meta.Num_PLLs_Used(true) > 1;
            // True when at least one PLL is assigned. It is passed only to the three per-PLL
            // shortcuts; every other shortcut passes true.
            bool include_per_PLL_pages = this.Design.Meta.Assigned_PLLs().Any();

            // Shortcuts are yielded in this order. Hidden pages still yield an entry, but it is
            // null, so without FeatureSwitch.Internal the Revision, PHRD and OutputSelects entries
            // are null.
            yield return Create_Shortcut(Si55xxWizardPageID.UserScratchAndNotes, ResourceStrings.Get(43857), true);
            yield return Create_Shortcut(Si55xxWizardPageID.Revision, ResourceStrings.Get(43892), true);
            yield return Create_Shortcut(Si55xxWizardPageID.Communication, ResourceStrings.Get(43909), true);
            yield return Create_Shortcut(Si55xxWizardPageID.Reference, ResourceStrings.Get(41035), true);

            yield return Create_Shortcut(Si55xxWizardPageID.AdvancedModes, ResourceStrings.Get(43938), true);

            yield return Create_Shortcut(Si55xxWizardPageID.InputClocks, ResourceStrings.Get(43967), true);
            yield return Create_Shortcut(Si55xxWizardPageID.PHRD, ResourceStrings.Get(43980), true);
            yield return Create_Shortcut(Si55xxWizardPageID.STHO, ResourceStrings.Get(43989), true);

            yield return Create_Shortcut(Si55xxWizardPageID.InputClockSelection, ResourceStrings.Get(43998), include_per_PLL_pages);

            yield return Create_Shortcut(Si55xxWizardPageID.OutputDividers, ResourceStrings.Get(44023), true);

            yield return Create_Shortcut(Si55xxWizardPageID.OutputClocks, ResourceStrings.Get(44054), include_per_PLL_pages);

            yield return Create_Shortcut(Si55xxWizardPageID.DCO, ResourceStrings.Get(44069), true);
            yield return Create_Shortcut(Si55xxWizardPageID.PhaseDelay, ResourceStrings.Get(44076), true);

            yield return Create_Shortcut(Si55xxWizardPageID.PLL, ResourceStrings.Get(44099), include_per_PLL_pages);

            yield return Create_Shortcut(Si55xxWizardPageID.LOS, ResourceStrings.Get(44110), true);
            yield return Create_Shortcut(Si55xxWizardPageID.PHMON, ResourceStrings.Get(44117), true);
            yield return Create_Shortcut(Si55xxWizardPageID.OOF, ResourceStrings.Get(44128), true);

            yield return Create_Shortcut(Si55xxWizardPageID.FrequencyLOL, ResourceStrings.Get(44135), true);
            yield return Create_Shortcut(Si55xxWizardPageID.PhaseLOL, ResourceStrings.Get(44152), true);

            yield return Create_Shortcut(Si55xxWizardPageID.GPIO, ResourceStrings.Get(15716), true);

            yield return Create_Shortcut(Si55xxWizardPageID.OutputSelects, ResourceStrings.Get(44171), true);
        }

        public override string Format_Step_Caption(Si55xxWizardPageID page_id, object pll_id)
        {
            // Only the PLL page for PLL B gets its own caption, and only when Anti_PTP_Enable is
            // set; every other page and PLL returns null. Example: (PLL, A) gives null, while
            // (PLL, B) with the flag on gives the resource caption.
            if (page_id == Si55xxWizardPageID.PLL)
            {
                // The null check comes before unboxing, so a null tag does not throw here.
                if (pll_id != null && ((Si55xxPLLID)pll_id) == Si55xxPLLID.B)
                {
                    if (Design.Config.Topology.Anti_PTP_Enable)
                    {
                        return (ResourceStrings.Get(41054));
                    }
                }
            }

            return (null);
        }

        public bool Is_Page_Visible(Si55xxWizardPageID page_id)
        {
            switch (page_id)
            {
                // The cast requires Wizard to implement IPartWizardEngineBaggage.
                case Si55xxWizardPageID.NewDesignIntro: return ((IPartWizardEngineBaggage)Wizard).Wizard_Data.Design_Mode == WizardDesignMode.NewDesign;
                case Si55xxWizardPageID.Revision: return FeatureSwitches.Is_Enabled(FeatureSwitch.Internal);

                // Topology and INTR are always hidden, so they never reach the page set or the
                // shortcuts.
                case Si55xxWizardPageID.Topology: return false;

                case Si55xxWizardPageID.INTR: return false;
                // These pages, like Revision, show only when the Internal switch is on.
                case Si55xxWizardPageID.PHRD: case Si55xxWizardPageID.OutputSelects: return FeatureSwitches.Is_Enabled(FeatureSwitch.Internal);

                // Every page not listed above is visible.
                default: return true;
            }
        }

        private WizardPageShortcut Create_Shortcut(Si55xxWizardPageID page_id, string caption, bool padded)
        {
            // Returns null instead of a shortcut for a hidden page; the caption and padded flag
            // are passed through unchanged.
            if (!Is_Page_Visible(page_id))
            {
                return (null);
            }
            return (new WizardPageShortcut(page_id, caption, padded));
        }

        public override string Create_Estimated_Power_Tooltip()
        {
            HtmlTooltipBuilder builder = new HtmlTooltipBuilder();

            // The first line carries the part name and the device revision used for writing.
            builder.Append_Line(ResourceStrings.Get(41093), Design.Part_Name, Design.Device_Revision_For_Write);
            builder.Append_Line();
            // Each match of the pattern taken from the resource string is replaced in the
            // assumptions text. Regex.Replace treats the pattern as a regular expression, so
            // special characters in it act as regex syntax.
            builder.Append(Regex.Replace(Design.Plan.Power.Assumptions_Text(), ResourceStrings.Get(41375), ResourceStrings.Get(8909)));

            builder.Append_Line();
            // default(...) passes the enum's zero value as the footnote format.
            builder.Append_Line(Design.Plan.Power.Footnote(default(EstimatedPower.FootnoteFormat)));
            builder.Append_Line();
            builder.Append(ResourceStrings.Get(41388));

            return (builder.ToString());
        }

        public override PartWizardDashboardItemState Dashboard_Export_State()
        {
            PartWizardDashboardItemState PartWizardDashboardItemState = new PartWizardDashboardItemState();
            PartWizardDashboardItemState.Enabled = true;
            // Both values depend on the Internal switch, but the ternaries are written in opposite
            // order: for the label the first string applies when the switch is off, and for the
            // description the first string applies when it is on.
            PartWizardDashboardItemState.Label = !FeatureSwitches.Is_Enabled(FeatureSwitch.Internal) ? ResourceStrings.Get(41542) : ResourceStrings.Get(41555);
            PartWizardDashboardItemState.Description = FeatureSwitches.Is_Enabled(FeatureSwitch.Internal) ? ResourceStrings.Get(41705) : ResourceStrings.Get(41584);
            return (PartWizardDashboardItemState);
        }
    }
}
