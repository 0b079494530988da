/*
 * Decides which pages the Si5332 part wizard has, in what order, with which captions and when each
 * one is shown. It also supplies the family-specific tooltip text, description text and OPN
 * setting that the base helper asks for. All_Pages is the single fixed table of pages.
 * Visible_Pages filters that table through Is_Page_Visible against the current Design. Both the
 * page flow and the dashboard shortcuts are built from that filtered list, so they always share
 * one order. Visibility depends on whether the design is a clock buffer or a profile, and on its
 * multiprofile mode and per-function scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
using Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.WPF;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.WPF.Package.Si5332.PartWizard {
    internal class Si5332WizardHelper : PartFamilyWizardHelper<Si5332Design, Si5332API, Si5332WizardPageID> {
        internal Si5332WizardHelper( IPartWizardEngine<Si5332Design, Si5332API, Si5332WizardPageID> wizard ) : base( wizard ) {
        }
        /// <summary>
        /// AZ is the only intro page and, below, the only page exempt from the frequency plan; it
        /// is also the one page left out of the dashboard shortcuts.
        /// </summary>
        protected override IEnumerable<Si5332WizardPageID> Intro_Pages { get {
            yield return Si5332WizardPageID.AZ;
        } }
        protected override IEnumerable<Si5332WizardPageID> Frequency_Plan_Exempt_Pages { get {
            yield return Si5332WizardPageID.AZ;
        } }
        /// <summary>
        /// One row of the page table: the wizard page, the multiprofile function it edits (0 when
        /// it edits none), its step and shortcut captions, and whether only clock-buffer designs
        /// show it.
        /// </summary>
        class PageInfo {
            public Si5332WizardPageID Page;
            public Si5332MultiprofileFunction Function;
            public string Caption;
            public string Shortcut_Caption;
            public bool Clock_Buffer_Only;
            public PageInfo( Si5332WizardPageID page, Si5332MultiprofileFunction function, string caption, bool clock_buffer_only = false ) {
                this.Page = page;
                this.Function = function;
                // The shortcut caption defaults to the step caption; the second constructor
                // overrides it afterwards.
                this.Caption = this.Shortcut_Caption = caption;
                this.Clock_Buffer_Only = clock_buffer_only;
            }
            public PageInfo( Si5332WizardPageID page, Si5332MultiprofileFunction function, string caption, string shortcut_caption, bool clock_buffer_only = false ) : this( page, function, caption, clock_buffer_only ) {
                this.Shortcut_Caption = shortcut_caption;
            }
        }
        /// <summary>
        /// The order here is the order of the page flow and of the shortcuts. Each page ID must
        /// appear exactly once, or Format_Step_Caption's Single call throws.
        /// </summary>
        IEnumerable<PageInfo> All_Pages() {
            yield return new PageInfo( Si5332WizardPageID.AZ,                    0,  "YXA", false );
            yield return new PageInfo( Si5332WizardPageID.FZ,              0,  "XXA", false );
            yield return new PageInfo( Si5332WizardPageID.KZ,              0,  "WXA", false );
            yield return new PageInfo( Si5332WizardPageID.QZ,   0,  "VXA", "UXA", false );
            yield return new PageInfo( Si5332WizardPageID.ZZ,          0,  "TXA", false );
            yield return new PageInfo( Si5332WizardPageID.LZ,                   0,  "SXA", "RXA", false );
            yield return new PageInfo( Si5332WizardPageID.DZ,                   Si5332MultiprofileFunction.Host_Interface,  "9SS", false );
            yield return new PageInfo( Si5332WizardPageID.OZ,                   Si5332MultiprofileFunction.Inputs,  "Q", false );
            yield return new PageInfo( Si5332WizardPageID.SZ,                   0,  "Q", true );
            yield return new PageInfo( Si5332WizardPageID.GZ,                   Si5332MultiprofileFunction.Output_Frequencies,  "J", false );
            yield return new PageInfo( Si5332WizardPageID.JZ,                   Si5332MultiprofileFunction.Output_Frequencies,  "J", true );
            yield return new PageInfo( Si5332WizardPageID.BZ,                   Si5332MultiprofileFunction.Output_Frequencies,  "JSS", false );
            yield return new PageInfo( Si5332WizardPageID.RZ,                   Si5332MultiprofileFunction.Output_Drivers,  "8SS", false );
            yield return new PageInfo( Si5332WizardPageID.YZ,                   Si5332MultiprofileFunction.Output_Skew,  "SZS", false );
            yield return new PageInfo( Si5332WizardPageID.IZ,                   Si5332MultiprofileFunction.Output_Enable,  "6SS", false );
            yield return new PageInfo( Si5332WizardPageID.WZ,                   0,  "USA", false );
        }
        IEnumerable<PageInfo> Visible_Pages() {
            return All_Pages().Where( Is_Page_Visible );
        }
        /// <summary>
        /// The checks are ordered, and the first match decides. For example, SZ on a clock-buffer
        /// design is shown by the clock-buffer list before its Clock_Buffer_Only flag is ever
        /// consulted.
        /// </summary>
        bool Is_Page_Visible( PageInfo page ) {
            // LZ is shown for every design, whether or not it is a clock buffer or a profile.
            if( page.Page==Si5332WizardPageID.LZ ) {
                return true;
            } else if( Design.Meta.Is_Clock_Buffer ) {
                return Is_Clock_Buffer_Page( page );
            } else if( page.Clock_Buffer_Only ) {
                return false;
            } else if( page.Page==Si5332WizardPageID.QZ ) {
                if( Design.Is_Profile ) {
                    return false;
                } else {
                    return Design.Meta.Show_Package_Page;
                }
            } else if( page.Page==Si5332WizardPageID.ZZ ) {
                if( Design.Is_Profile ) {
                    return false;
                } else {
                    return Design.Meta.Supports_Multiprofile;
                }
            } else if( !Design.Meta.Supports_Multiprofile || 0==Design.Meta.Multiprofile_Mode ) {
                if( page.Page==0 ) {
                    return false;
                } else {
                    return true;
                }
            } else if( page.Function==0 ) {
                return !Design.Is_Profile;
            } else {
                // A function page is shown on a profile when its scope is 1, and on the base
                // design when its scope is 2. Any other scope hides it on both.
                var scope = Design.Meta.Profiles.Scope[page.Function];
                if( Design.Is_Profile && scope==(MultiprofileFunctionScope)1 ) {
                    return true;
                } else if( !Design.Is_Profile && scope==(MultiprofileFunctionScope)2 ) {
                    return true;
                } else {
                    return false;
                }
            }
        }
        /// <summary>
        /// Lists each page ID explicitly; IDs not named here fall to the default and are hidden on
        /// clock-buffer designs.
        /// </summary>
        bool Is_Clock_Buffer_Page( PageInfo page ) {
            switch( page.Page ) {
                case Si5332WizardPageID.AZ:
                case Si5332WizardPageID.FZ:
                case Si5332WizardPageID.RZ:
                case Si5332WizardPageID.YZ:
                case Si5332WizardPageID.IZ:
                case Si5332WizardPageID.SZ:
                case Si5332WizardPageID.JZ:
                    return true;
                case Si5332WizardPageID.WZ:
                case Si5332WizardPageID.KZ:
                case Si5332WizardPageID.QZ:
                case Si5332WizardPageID.ZZ:
                case Si5332WizardPageID.OZ:
                case Si5332WizardPageID.GZ:
                case Si5332WizardPageID.BZ:
                case Si5332WizardPageID.DZ:
                    return false;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Looks the caption up in All_Pages rather than the visible list, so a hidden page still
        /// gets its caption. The pll_tag argument is not used.
        /// </summary>
        public override string Format_Step_Caption( Si5332WizardPageID page_id, object pll_tag ) {
            return All_Pages().Single( p => p.Page==page_id ).Caption;
        }

        /// <summary>
        /// Every visible page enters the flow with both flags set to true.
        /// </summary>
        protected override IEnumerable<WizardPageFlowInfo<Si5332WizardPageID>> Peek_Page_Order() {
            foreach( var page in Visible_Pages() ) {
                yield return new WizardPageFlowInfo<Si5332WizardPageID>( page.Page, true, true );
            }
        }
        public override IEnumerable<WizardPageShortcut> Define_Dashboard_Shortcuts() {
            // Uses the shortcut caption, which differs from the step caption only for QZ and LZ.
            foreach( var page in Visible_Pages().Where( p => p.Page!=Si5332WizardPageID.AZ ) ) {
                yield return new WizardPageShortcut( page.Page, page.Shortcut_Caption, true );
            }
        }
        public override string Create_Estimated_Power_Tooltip() {
            // Only the first power estimate feeds the tooltip. Its full footnote is placed between
            // blank lines, ahead of the fixed closing text.
            var estimate = Design.Plan.Power.Estimates[0];
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine( estimate.Footnote( EstimatedPower.FootnoteFormat.Full ) );
            sb.AppendLine();
            sb.Append("U001CUU001D U001EU001F U0020U0021 U0022U0023 U0024U0025U0026U0027U0028 U0029 U002AU002BU002C U002DU002E");
            return sb.ToString();
        }
        public override string Profile_Dashboard_Save_Project_Description {
            get { return "U002FU0030 U0031U0032U0033U0034U0035U0036 U0037 U0038U0039U003AU003BU003CU003DU003EU003F U0040U0041U0042U0043";  }
        }
        public override SupportsOPN Supports_OPN {
            get {
                // Any multiprofile mode other than Not_Supported turns OPN support off. Only
                // designs with Not_Supported fall back to the base helper's answer.
                if( Design.Meta.Multiprofile_Mode!=MultiprofileMode.Not_Supported ) {
                    return SupportsOPN.Not_Supported;
                } else {
                    return base.Supports_OPN;
                }
            }
        }
        public override string OPN_Factory_Only_Explain {
            get { return "U0044U0045 U0046U0047U0048U0049U004AU004B U004CU004D U004EU004F U0050U0051U0052U0053 U0054U0055U0056U0057 U0058U0059U005AU005BU005C U005D.";  }
        }
    }
}
