/*
 * A package view shows exactly one of sixteen pinout pages, picked by a key made from the part
 * name and the package type, and picks again when a watched configuration property changes. The
 * static page controls only load their markup. Si535x_Part_Wizard is a one-page wizard engine that
 * holds the design, the API and the helper, and sizes its host window by package. Its device page
 * hides Next and Previous and offers a custom button that writes the design to the EVB. It
 * refreshes that button's enabled state after a delay when the design or device changes, and
 * cancels the wizard when the device reports NoEVB.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using Si535x_Wizard_Helper = A.Si535xWizardHelper;
using StringTable = A.PFF;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
    internal partial class Si535x_Package_View : UserControl
    {
        private Si535xDesign design;
        /// <summary>
        /// The keys must match the string Show_Package_Page builds. A duplicate key would make the
        /// collection initializer throw at construction.
        /// </summary>
        private Dictionary<string, UserControl> pages;

        public Si535x_Package_View()
        {
            InitializeComponent();
            // The dictionary is filled after InitializeComponent, because the Package_Page fields
            // are only created there and would be stored as null before it.
            pages = new Dictionary<string, UserControl>
            {
                { StringTable.Get(26555), Package_Page_1 },
                { StringTable.Get(26576), Package_Page_2 },
                { StringTable.Get(26597), Package_Page_3 },
                { StringTable.Get(26618), Package_Page_4 },
                { StringTable.Get(26639), Package_Page_5 },
                { StringTable.Get(26660), Package_Page_6 },
                { StringTable.Get(26681), Package_Page_7 },
                { StringTable.Get(26702), Package_Page_8 },
                { StringTable.Get(26723), Package_Page_9 },
                { StringTable.Get(26744), Package_Page_10 },
                { StringTable.Get(26765), Package_Page_11 },
                { StringTable.Get(26788), Package_Page_12 },
                { StringTable.Get(26811), Package_Page_13 },
                { StringTable.Get(26834), Package_Page_14 },
                { StringTable.Get(26857), Package_Page_15 },
                { StringTable.Get(26880), Package_Page_16 }
            };
        }

        /// <summary>
        /// The design is stored and its page shown before the handler is registered, so the first
        /// page reflects the current configuration. Each call registers one more handler.
        /// </summary>
        public void Set_Design(Si535xDesign design)
        {
            this.design = design;
            Show_Package_Page();
            this.design.Config.Add_PropertyChanged_Weak_Handler(new EventHandler<PropertyChangedEventArgs>(Config_PropertyChanged));
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only this one property name causes a new page to be picked. All other configuration
            // changes are ignored.
            if (args.PropertyName == StringTable.Get(3369))
            {
                Show_Package_Page();
            }
        }

        private void Show_Package_Page()
        {
            // For an unknown package the suffix is empty, so the key ends with the separator. If
            // no page has that key, the indexer throws KeyNotFoundException before any visibility
            // changes.
            string key = design.Part.Name + StringTable.Get(26325) + Package_Suffix(design.Config.Package_Type);
            UserControl page = pages[key];
            // Every page is collapsed first, including the chosen one, so only the chosen page is
            // visible afterwards.
            foreach (KeyValuePair<string, UserControl> pair in pages)
            {
                pair.Value.Visibility = Visibility.Collapsed;
            }
            // The chosen page is set Visible. While the view is collapsed, the page is hidden
            // with it and appears once the view is shown.
            page.Visibility = Visibility.Visible;
        }

        private string Package_Suffix(Si535xPackageType package_type)
        {
            switch (package_type)
            {
                case Si535xPackageType.MSOP_10:
                    return StringTable.Get(26328);
                case Si535xPackageType.QFN_16:
                    return StringTable.Get(26333);
                case Si535xPackageType.QFN_20:
                    return StringTable.Get(26340);
                default:
                    return string.Empty;
            }
        }
    }

    internal partial class Si535x_Static_Page_1 : UserControl
    {
        /// <summary>
        /// The three static pages do nothing beyond loading their markup.
        /// </summary>
        public Si535x_Static_Page_1()
        {
            InitializeComponent();
        }
    }

    internal partial class Si535x_Static_Page_2 : UserControl
    {
        public Si535x_Static_Page_2()
        {
            InitializeComponent();
        }
    }

    internal partial class Si535x_Static_Page_3 : UserControl
    {
        public Si535x_Static_Page_3()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The engine runs the pages of the Pages enum, which has just the Device page.
    /// </summary>
    public class Si535x_Part_Wizard : PageListWizardEngine<Si535x_Part_Wizard.Pages>
    {
        public IPartWizardEngine Part_Wizard_Engine;
        public Si535x_Wizard_Helper Wizard_Helper;
        public Si535xDesign Design;
        public Si535xAPI API;

        public Si535x_Part_Wizard(IWizardControl wizard_control, IPartWizardEngine part_wizard_engine, Si535xDesign design, Si535xAPI api)
            : base(wizard_control, false)
        {
            Design = design;
            Part_Wizard_Engine = part_wizard_engine;
            // The cast throws InvalidCastException if the engine's helper is another type.
            Wizard_Helper = (Si535x_Wizard_Helper)part_wizard_engine.Wizard_Helper;
            API = api;
        }

        public bool Result { get; set; }

        public string Error_Title { get; set; }

        public string Error_Description { get; set; }

        /// <summary>
        /// base.Show runs first so Host_Window is available. MSOP_10 gets a 380-wide window and
        /// every other package 750, both 600 high. The device page's Update_Diagram_Column can
        /// change the width again later.
        /// </summary>
        public override void Show(Window owner, bool aggressive)
        {
            base.Show(owner, aggressive);
            if (Design.Config.Package_Type == Si535xPackageType.MSOP_10)
            {
                Host_Window.Height = 600d;
                Host_Window.Width = 380d;
                return;
            }
            Host_Window.Height = 600d;
            Host_Window.Width = 750d;
        }

        public void Finish()
        {
            // Finish and Abort only differ in the exit hint. The device page calls Abort when the
            // device state becomes NoEVB.
            Signal_Complete(WizardExitHint.Finish);
        }

        public void Abort()
        {
            Signal_Complete(WizardExitHint.Cancel);
        }

        /// <summary>
        /// After completion, focus goes back to the part wizard engine's own window. The call is
        /// skipped when the engine or its host window is null.
        /// </summary>
        protected override void On_Completed(WizardExitHint hint)
        {
            base.On_Completed(hint);
            IPartWizardEngine engine = Part_Wizard_Engine;
            if (engine == null)
            {
                return;
            }
            ((IWizard)engine).Host_Window?.Activate();
        }

        protected override void Before_Shown()
        {
            base.Before_Shown();
            // The icon and title are set before the window is shown.
            Host_Window.Icon = SiApp.Engine.Icon;
            Host_Window.Title = StringTable.Get(27647);
        }

        public enum Pages
        {
            /// <summary>
            /// The attribute ties the Device entry to the control type the engine creates for it.
            /// </summary>
            [PageControl(typeof(Si535x_Part_Wizard_Device_Page))]
            Device = 0,
        }
    }

    /// <summary>
    /// Design stays null until the first Show, which copies it from the engine each time.
    /// </summary>
    public class Si535x_Part_Wizard_Page : WizardPageControl
    {
        protected Si535xDesign Design;

        public Si535x_Part_Wizard_Page()
        {
        }

        protected Si535x_Part_Wizard Wizard_Engine
        {
            // The cast throws if the page is hosted by a different wizard engine.
            get { return (Si535x_Part_Wizard)Wizard; }
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            Design = Wizard_Engine.Design;
        }
    }

    internal partial class Si535x_Part_Wizard_Device_Page : Si535x_Part_Wizard_Page
    {
        public Si535x_Part_Wizard_Device_Page()
        {
            InitializeComponent();
            // Loaded and Unloaded pair each device-event subscription with its removal. Removal
            // works with a new delegate because delegates compare equal by target and method.
            this.Loaded += new RoutedEventHandler(Page_Loaded);
            this.Unloaded += new RoutedEventHandler(Page_Unloaded);
        }

        public override void Show(WizardShowPageMode mode)
        {
            // base.Show must run first because it sets Design, which the views and handlers below
            // use.
            base.Show(mode);
            Wizard.Set_Header("", null);
            Wizard[WizardButtonID.Next] = WizardButtonState.Hidden;
            Wizard[WizardButtonID.Previous] = WizardButtonState.Hidden;
            // CustomLeft2 is the write button. Custom_Clicked and Update_Write_Button refer to the
            // same ID.
            Wizard.Set_Custom_Button(WizardButtonID.CustomLeft2, StringTable.Get(27750), 100d, WizardButtonState.Enabled, "");
            Detail_View.Set_Design(Design, 0);
            Info_View.Set_Design(Design);
            // Each Show adds another pair of handlers to the design and its configuration.
            Design.Add_PropertyChanged_Weak_Handler(new EventHandler<PropertyChangedEventArgs>(Design_PropertyChanged));
            Design.Config.Add_PropertyChanged_Weak_Handler(new EventHandler<PropertyChangedEventArgs>(Config_Changed));
            Update_Diagram_Column();
            Update_Write_Button_Later();
        }

        private void Config_Changed(object sender, PropertyChangedEventArgs args)
        {
            Update_Diagram_Column();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs args)
        {
            Wizard_Engine.Part_Wizard_Engine.DeviceStateChange -= new EventHandler(Wizard_DeviceStateChange);
            Wizard_Engine.Part_Wizard_Engine.DesignNeedsWriteChange -= new EventHandler(Wizard_DesignNeedsWriteChange);
            Wizard_Engine.Wizard_Helper.Page_Active = false;
        }

        private void Page_Loaded(object sender, RoutedEventArgs args)
        {
            Wizard_Engine.Part_Wizard_Engine.DeviceStateChange += new EventHandler(Wizard_DeviceStateChange);
            Wizard_Engine.Part_Wizard_Engine.DesignNeedsWriteChange += new EventHandler(Wizard_DesignNeedsWriteChange);
        }

        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // InvokeAsync queues the refresh on this control's dispatcher, so the change can be
            // raised from any thread. Update_Write_Button_Later then waits a further 250 ms.
            Dispatcher.InvokeAsync(new Action(Update_Write_Button_Later));
        }

        private void Wizard_DesignNeedsWriteChange(object sender, EventArgs args)
        {
            Dispatcher.InvokeAsync(new Action(Update_Write_Button_Later));
        }

        private void Wizard_DeviceStateChange(object sender, EventArgs args)
        {
            // Unlike the other handlers, this one calls Update_Write_Button_Later directly,
            // without the dispatcher.
            Update_Write_Button_Later();
            if (Wizard_Engine.Part_Wizard_Engine.Device.State == DeviceStateID.NoEVB)
            {
                Wizard_Engine.Abort();
            }
        }

        private void Update_Diagram_Column()
        {
            // && binds tighter than ||, so the column shows for QFN_16 on a board that is not a
            // 16-QFN one, or for any QFN_20. Example: QFN_16 with Is_16_QFN true gives a hidden
            // column and width 380. QFN_20 shows diagram B regardless of the board.
            if (Design.Config.Package_Type == Si535xPackageType.QFN_16 && !Wizard_Engine.API.CEVB.Is_16_QFN
                || Design.Config.Package_Type == Si535xPackageType.QFN_20)
            {
                UIUtils.Set_Grid_Col_Visibility(Layout_Grid, 1, true, StringTable.Get(27775));
                Wizard.Host_Window.Width = 750d;
                if (Design.Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    Diagram_A.Visibility = Visibility.Visible;
                    Diagram_B.Visibility = Visibility.Hidden;
                    Diagram_Description_Text.Text = StringTable.Get(27782).Replace(StringTable.Get(28192), StringTable.Get(28211));
                    return;
                }
                Diagram_A.Visibility = Visibility.Hidden;
                Diagram_B.Visibility = Visibility.Visible;
                Diagram_Description_Text.Text = StringTable.Get(27782).Replace(StringTable.Get(28192), StringTable.Get(28224));
                return;
            }
            UIUtils.Set_Grid_Col_Visibility(Layout_Grid, 1, false, StringTable.Get(28239));
            Wizard.Host_Window.Width = 380d;
        }

        private void Update_Write_Button_Later()
        {
            // The 250 ms delay lets the enabled state be read only after the triggering change has
            // settled.
            UIUtils.Run_On_UI_Thread_After_Delay(250, new Action(Update_Write_Button));
        }

        public override bool Custom_Clicked(WizardButtonID id)
        {
            // Only CustomLeft2 is handled. Other button IDs return false.
            bool handled = false;
            if (id == WizardButtonID.CustomLeft2)
            {
                Write_To_EVB();
                handled = true;
            }
            return handled;
        }

        protected override bool On_Transition(WizardTransitionType transition_type)
        {
            bool handled = base.On_Transition(transition_type);
            // Finish writes to the EVB and reports handled, whatever base.On_Transition returned.
            if (transition_type == WizardTransitionType.Finish)
            {
                Write_To_EVB();
                handled = true;
            }
            return handled;
        }

        /// <summary>
        /// The method returns to its caller at the first await, so Custom_Clicked and On_Transition
        /// return before the write finishes.
        /// </summary>
        private async void Write_To_EVB()
        {
            Si535xAPI api = Wizard_Engine.API;
            await Wizard_Engine.Part_Wizard_Engine.Write_Design_To_EVB(Design, api);
        }

        private void Update_Write_Button()
        {
            // The enabled state comes from the engine through IPartWizardEngineBaggage. The cast
            // throws if the engine does not implement it.
            Wizard.Set_Button_Enable(WizardButtonID.CustomLeft2, ((IPartWizardEngineBaggage)Wizard_Engine.Part_Wizard_Engine).Enable_Write_To_EVB_Button);
        }
    }
}
