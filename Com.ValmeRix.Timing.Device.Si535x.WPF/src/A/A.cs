/*
 * Manages pin-enable settings and wizard flow for Si535x designs. PinEnableControl binds three
 * checkboxes to a design's Misc settings and keeps them enabled or disabled according to the
 * design's Meta flags, updating when the config raises PropertyChanged. Si535xWizardHelper chooses
 * the wizard pages and dashboard shortcuts, which differ by Is_5350. Before a design write, it may
 * open a separate part wizard in its own window, depending on the package, the board and the pin
 * settings. Si535xSettingsPage enables both navigation buttons when shown and binds its settings
 * view to the current design.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Windows.Threading;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si535x.WPF;
using Si535xCBPro.WizardPages.PR535x;

namespace A
{
    partial class PinEnableControl : UserControl
    {
        /// <summary>
        /// Moves the PropertyChanged subscription from one config to another; its callbacks are set
        /// in the constructor.
        /// </summary>
        EventSubscriptionHelper<Si535xConfig> Config_Events;
        Si535xDesign Bound_Design;

        public PinEnableControl()
        {
            InitializeComponent();
            
            Config_Events = new EventSubscriptionHelper<Si535xConfig>(this);
            // Config_OnWire and Config_OnUnwire are given to the helper so the handler is attached
            // to and detached from whichever config Wireup receives.
            Config_Events.Wire = Config_OnWire;
            Config_Events.Unwire = Config_OnUnwire;
        }

        public void Bind_Design(Si535xDesign design)
        {
            // The checkbox bindings are redone on every call, even when the same design is bound
            // again; only the event move is skipped in that case.
            FSel0_Checkbox.Bind(design.Config.Misc, PFF.ZZ(29106));
            FSel1_Checkbox.Bind(design.Config.Misc, PFF.ZZ(29135));
            SS_Pin_Checkbox.Bind(design.Config.Misc, PFF.ZZ(29164));

            // Events follow the most recently bound design. Binding a different design replaces
            // Bound_Design and moves the subscription to its config.
            if (Bound_Design != design)
            {
                Bound_Design = design;
                Config_Events.Wireup(Bound_Design.Config);
            }

            // Runs after Bound_Design has been assigned, so on the first bind it is not null here.
            Refresh_Enables();
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only this one config property re-reads the enables; all other property changes are
            // ignored.
            if (args.PropertyName == PFF.ZZ(29409))
            {
                Refresh_Enables();
            }
        }

        /// <summary>
        /// Reads the Meta flags of Bound_Design, so it needs an earlier Bind_Design call. It
        /// changes only IsEnabled and leaves the bound checked values alone.
        /// </summary>
        private void Refresh_Enables()
        {
            FSel0_Checkbox.IsEnabled = Bound_Design.Meta.Is_FSel0_Enabled;
            FSel1_Checkbox.IsEnabled = Bound_Design.Meta.Is_FSel1_Enabled;
            SS_Pin_Checkbox.IsEnabled = Bound_Design.Meta.Is_SS_Pin_Enabled;
        }

        private void Config_OnWire(Si535xConfig config)
        {
            config.PropertyChanged += Config_PropertyChanged;
        }

        private void Config_OnUnwire(Si535xConfig config)
        {
            config.PropertyChanged -= Config_PropertyChanged;
        }
    }
    
    public class Si535xWizardHelper : PartFamilyWizardHelper<Si535xDesign, Si535xAPI, PR535xWizardPage>
    {
        public bool Custom_Write_Shown = false;
        public bool Page_Active;
        internal Si535xWizardHelper(IPartWizardEngine<Si535xDesign, Si535xAPI, PR535xWizardPage> engine) : base(engine)
        {
        }

        /// <summary>
        /// Intro is the only intro page, and it is also the only page exempt from the frequency
        /// plan below.
        /// </summary>
        protected override IEnumerable<PR535xWizardPage> Intro_Pages
        {
            get
            {
                yield return PR535xWizardPage.Intro;
                yield break;
            }
        }

        protected override IEnumerable<PR535xWizardPage> Frequency_Plan_Exempt_Pages
        {
            get
            {
                yield return PR535xWizardPage.Intro;
                yield break;
            }
        }

        protected override IEnumerable<WizardPageFlowInfo<PR535xWizardPage>> Peek_Page_Order()
        {
            // Pages are collected in a set and turned into flow info by the base helper. Intro is
            // added only for a new design, so editing an existing design leaves it out.
            var pages = new HashSet<PR535xWizardPage>();

            if (Wizard.Wizard_Data.Design_Mode == WizardDesignMode.NewDesign)
                pages.Add(PR535xWizardPage.Intro);
            pages.Add(PR535xWizardPage.Notes);
            pages.Add(PR535xWizardPage.PackageType);
            // The 5350 uses InputPins instead of HostInterface, drops OutputSkews and adds OEConfig. Define_Dashboard_Shortcuts
            // follows the same split, so the two must change together.
            pages.Add(Design.Is_5350 ? PR535xWizardPage.InputPins : PR535xWizardPage.HostInterface);
            pages.Add(PR535xWizardPage.Inputs);
            pages.Add(PR535xWizardPage.OutputFrequencies);
            if (!Design.Is_5350)
                pages.Add(PR535xWizardPage.OutputSkews);
            pages.Add(PR535xWizardPage.OutputDrivers);
            if (Design.Is_5350)
                pages.Add(PR535xWizardPage.OEConfig);

            return Create_Peek_Page_Order_Via_Show_Page_Hashset(pages);
        }

        public override PartWizardCustomDesignWriteResult Custom_Design_Write(Window parent_window, ISingleDeviceDesignWithPlan design, ICommonDeviceAPI1 api)
        {
            var si_design = (Si535xDesign)design;
            var si_api = (Si535xAPI)api;

            // Only a custom write needed by Needs_Custom_Write, and not yet shown, leaves the base
            // write path.
            if (Needs_Custom_Write(si_design, si_api))
            {
                // The custom wizard is shown at most once per helper. Once Custom_Write_Shown is
                // set, later calls go to the base write even when a custom write is still needed.
                if (!Custom_Write_Shown)
                {
                    Custom_Write_Shown = true;

                    var window = new WizardWindow();
                    var engine = new Si535x_Part_Wizard(window, Wizard, si_design, si_api);
                    // The wizard opens in a fixed 700 by 450 window that can't be resized.
                    window.Height = 450;
                    window.Width = 700;
                    window.ResizeMode = ResizeMode.NoResize;
                    engine.Show(parent_window, true);
                    // The engine's bool Result maps to Success or Failure, and the base write is
                    // not called on this path.
                    return engine.Result ? PartWizardCustomDesignWriteResult.Success : PartWizardCustomDesignWriteResult.Failure;
                }
            }

            return base.Custom_Design_Write(parent_window, design, api);
        }

        /// <summary>
        /// Yields pages in the same split as Peek_Page_Order, leaving out Intro.
        /// </summary>
        public override IEnumerable<WizardPageShortcut> Define_Dashboard_Shortcuts()
        {
            yield return new WizardPageShortcut(PR535xWizardPage.Notes, PFF.ZZ(31645), true);
            yield return new WizardPageShortcut(PR535xWizardPage.PackageType, PFF.ZZ(31670), true);

            if (!Design.Is_5350)
            {
                yield return new WizardPageShortcut(PR535xWizardPage.HostInterface, PFF.ZZ(31695), true);
            }
            else
            {
                yield return new WizardPageShortcut(PR535xWizardPage.InputPins, PFF.ZZ(31724), true);
            }

            yield return new WizardPageShortcut(PR535xWizardPage.Inputs, PFF.ZZ(31763), true);
            yield return new WizardPageShortcut(PR535xWizardPage.OutputFrequencies, PFF.ZZ(31788), true);

            if (!Design.Is_5350)
            {
                yield return new WizardPageShortcut(PR535xWizardPage.OutputSkews, PFF.ZZ(31815), true);
            }

            yield return new WizardPageShortcut(PR535xWizardPage.OutputDrivers, PFF.ZZ(31838), true);

            if (Design.Is_5350)
            {
                yield return new WizardPageShortcut(PR535xWizardPage.OEConfig, PFF.ZZ(31865), true);
            }

            yield break;
        }

        /// <summary>
        /// Returns true for a 5350 with FSel or the SS pin enabled, and for a QFN_16 design whose
        /// CEVB is not 16-QFN; in the other cases only a QFN_20 package returns true. Example: a
        /// non-5350 QFN_16 design with CEVB.Is_16_QFN true passes both ifs and returns false,
        /// because its package is not QFN_20.
        /// </summary>
        private bool Needs_Custom_Write(Si535xDesign design, Si535xAPI api)
        {
            if (!design.Is_5350 || (design.Meta.Is_FSel_Enabled == false && design.Meta.Is_SS_Pin_Enabled == false))
            {
                if (design.Config.Package_Type != Si535xPackageType.QFN_16 || api.CEVB.Is_16_QFN)
                {
                    return design.Config.Package_Type == Si535xPackageType.QFN_20;
                }
            }

            return true;
        }
    }
    
    public partial class Si535xSettingsPage : PR535xCBProPartWizardPageControl
    {
        public Si535xSettingsPage()
        {
            InitializeComponent();
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            // Both navigation buttons are enabled after base.Show, whatever state the design is
            // in.
            Wizard.Set_Button_Enable(WizardButtonID.Previous, true);
            Wizard.Set_Button_Enable(WizardButtonID.Next, true);
            // Rebinds on each show, so the view follows the page's current Design.
            Settings_View.Bind_Design(Design);
        }
    }
}
