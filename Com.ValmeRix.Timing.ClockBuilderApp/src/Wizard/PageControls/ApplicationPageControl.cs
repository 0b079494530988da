/*
 * Shows a wizard page where the user picks a timing function, an application, or every example,
 * and passes that choice to the wizard engine. The constructor pairs each selector button with an
 * ID in one of two dictionaries and hooks a click handler that stores the ID through Set_Data and
 * then calls the subclass's Selection_Made. Show turns off the Next and Previous buttons, so a
 * selector click is the only way forward. It then sets each selector's visibility from the
 * subclass's Has_Items overloads and subscribes to LockedFeatureEnableChanged so visibility is
 * recomputed while the page is shown. Leaving_Page removes that subscription, and import mode also
 * relabels the heading, description and show-all item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls.Support;
using Com.ValmeRix.Timing.Device.WPF.CBPro;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.WPF.Walkthrough;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Commands;
using Com.ValmeRix.Timing.Device.Controllers;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls
{
    /// <summary>
    /// Interaction logic for ApplicationPageControl.xaml
    /// </summary>
    public abstract partial class ApplicationPageControl : WizardPageControl, IBrushProvider
    {
        #region Fields
        /// <summary>
        /// Selector buttons keyed by ID, filled once in the constructor and walked by
        /// Update_Selectors to set their visibility.
        /// </summary>
        Dictionary<TimingFunctionID, FunctionAndAppSelectorButtonControl> _Selectors_By_Function_Id = new Dictionary<TimingFunctionID, FunctionAndAppSelectorButtonControl>();
        Dictionary<TimingApplicationID, FunctionAndAppSelectorButtonControl> _Selectors_By_App_Id = new Dictionary<TimingApplicationID, FunctionAndAppSelectorButtonControl>();
        #endregion

        #region Constructor
        public ApplicationPageControl()
        {
            this.InitializeComponent();            

            Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            Size_Mode_Height = WizardPageSizeMode.SizeToContents;

            // These calls must follow InitializeComponent, because the named XAML elements passed
            // in are created there.
            Map_Function(TimingFunctionID.Clock, NBar1);
            Map_Function(TimingFunctionID.GenericClock, NBar2);
            Map_Function(TimingFunctionID.Timing_Card, NBar3);
            Map_Function(TimingFunctionID.Miscellaneous, NBar4);
            Map_Function(TimingFunctionID.JitterAttenuator, NBar5);

            // Application selectors are registered the same way, and any whose application has no
            // items is hidden on Show.
            Map_Application(TimingApplicationID.Asynchronous_Ethernet_Fiber_Cards, Item_Asynchronous_Ethernet_Fiber_Cards);
            Map_Application(TimingApplicationID.Asynchronous_Ethernet_Fiber_Line_Cards, Item_Asynchronous_Ethernet_Fiber_Line_Cards);
            Map_Application(TimingApplicationID.Broadcast_And_Ethernet_3G, Item_Broadcast_And_Ethernet_3G);
            Map_Application(TimingApplicationID.Broadcast_And_Ethernet_4G, Item_Broadcast_And_Ethernet_4G);
            Map_Application(TimingApplicationID.Broadcast_Video_Multiz, Item_Broadcast_Video_Multiz);
            Map_Application(TimingApplicationID.DOCSIS_3_1_CTM, Item_DOCSIS_3_1_CTM);
            Map_Application(TimingApplicationID.DTV, Item_DTV);
            Map_Application(TimingApplicationID.SyncE, Item_Synchronous_Ethernet);

        }
        #endregion

        #region IBrushProvider

        Brush IBrushProvider.BackgroundBrush
        {
            // The as cast yields null if the resource under this key is not a Brush.
            get { return this.Resources["ToolBarBackground"] as Brush; }
        }

        #endregion

        #region Methods

        #region Abstract Methods

        protected abstract bool Has_Items(TimingApplicationID application_id);
        protected abstract bool Has_Items(TimingFunctionID function_id);
        /// <summary>Goes on once an application or function is chosen (each page says where).</summary>
        protected abstract void Selection_Made();
        /// <summary>
        /// The as cast gives null when Wizard is not a CBProWizardEngine, so reading Data would
        /// then throw a NullReferenceException.
        /// </summary>
        protected CBProWizardEngine.CBProWizardEngineData Data { get { return (Wizard as CBProWizardEngine).Data; } }
        #endregion

        #region Overrides

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);
            // Both buttons are disabled because the page moves on only through a selector click,
            // which ends in Selection_Made.
            this.Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;
            this.Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;
            this.Animate_To = AnimateTo.Top;

            // Visibility is recomputed on every Show, so any change in available items since the
            // last visit is picked up.
            Update_Selectors();

            // Subscribed on each Show and removed in Leaving_Page, so repeated visits do not stack
            // handlers.
            TimingAPI.LockedFeatureEnableChanged += TimingAPI_LockedFeatureEnableChanged;

            ((CBProWizardEngine)this.Wizard).Data.Custom_Create_Mode = WizardCustomCreatePageMode.None;

            if (((CBProWizardEngine)this.Wizard).Data.Design_Mode == WizardDesignMode.Import)
            {
                Text1.Text = "Select Configuration Mode";
                TextBlock12.Text = "Select the function or family of parts that best matches the Si534x/Si535x device being imported.";
                Item_Show_All.Caption = "Install Custom Frequency Plan and Configuration";
                Item_Show_All.Width = 255;
            }
        }

        protected override void Leaving_Page()
        {
            base.Leaving_Page();
            TimingAPI.LockedFeatureEnableChanged -= TimingAPI_LockedFeatureEnableChanged;
        }
        #endregion

        #region Event Handlers
        void Button_Oscillators_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Wizard.Goto(CBProWizardPageID.Oscillators);
        }

        void Button_PCIe_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Wizard.Goto(CBProWizardPageID.PCIe);
        }

        private void Button_Show_All_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CBProWizardEngine engine = ((CBProWizardEngine)this.Wizard);
            // Passing null for both IDs means no application or function filter is applied.
            engine.Set_Data(null, null);
            this.Selection_Made();
        }

        void TimingAPI_AdvancedFeatureEnableChanged(object sender, TimingAPI.LockedFeatureEnableChangedEventArgs e)
        {
            this.Update_Selectors();
        }

        void TimingAPI_LockedFeatureEnableChanged(object sender, TimingAPI.LockedFeatureEnableChangedEventArgs e)
        {
            this.Update_Selectors();
        }
        #endregion

        #region Privates/Protecteds
        /// <summary>
        /// The function argument is null, so only the application ID is recorded for this
        /// selection.
        /// </summary>
        void Select_App(TimingApplicationID? application_id)
        {
            CBProWizardEngine engine = ((CBProWizardEngine)this.Wizard);
            engine.Set_Data(application_id, null);
            this.Selection_Made();
        }

        void Select_Function(TimingFunctionID? function_id)
        {
            CBProWizardEngine engine = ((CBProWizardEngine)this.Wizard);
            engine.Set_Data(null, function_id);
            this.Selection_Made();
        }

        void Map_Application(TimingApplicationID id, FunctionAndAppSelectorButtonControl ctl)
        {
            _Selectors_By_App_Id[id] = ctl;
            // The lambda captures this call's id parameter, so each button selects its own ID
            // rather than the last one mapped.
            ctl.MouseUp += (sender, e) => this.Select_App(id);
        }

        void Map_Function(TimingFunctionID id, FunctionAndAppSelectorButtonControl ctl)
        {
            _Selectors_By_Function_Id[id] = ctl;
            ctl.MouseUp += (sender, e) => this.Select_Function(id);
        }

        void Update_Selectors()
        {
            foreach (TimingFunctionID key in _Selectors_By_Function_Id.Keys)
            {
                // Has_Items is supplied by the subclass, so each page decides which functions it
                // offers.
                _Selectors_By_Function_Id[key].SetVisible(this.Has_Items(key));
            }

            foreach (TimingApplicationID key in _Selectors_By_App_Id.Keys)
            {
                _Selectors_By_App_Id[key].SetVisible(this.Has_Items(key));
            }

            // Only exactly eight visible children get the larger margin: 8 visible gives 18, and 7
            // or 9 give 10.
            int vis_count = this.StackPanel1.Children.Cast<UIElement>().Count(a => a.Visibility == Visibility.Visible);
            this.Grid1.SetMarginBottom(vis_count == 8 ? 18 : 10);
        }
        #endregion
        #endregion
    }
}
