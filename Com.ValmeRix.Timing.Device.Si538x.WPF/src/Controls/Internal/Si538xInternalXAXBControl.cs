/*
 * Binds a design's XA/XB reference settings to two reference radio buttons, an external-reference
 * mode control, a locked-frequency panel and a frequency editor, and keeps their visibility and
 * enabled state in step with the configuration. Bind stores the design that UI and the property
 * handler read later, so it must run before either of them. When Reference_ID changes, the handler
 * first writes the dependent settings into the config and then refreshes the UI. Changes to the
 * unlocked features also refresh the UI, but only while the control is loaded.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si538xInternalXAXBControl.xaml
    /// </summary>
    internal partial class Si538xInternalXAXBControl : UserControl, ISi538xBindDesign
    {
        private Si538xDesign Design;
        public Si538xInternalXAXBControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            this.Design = design;
            // Both radios bind to the same Reference_ID property with different values, so
            // checking one writes its value and unchecks the other.
            IORadio.Bind(design.Config.XA_XB, TypeSupport.GetMemberName((Si538xXAXBConfig x) => x.Reference_ID), Si538xXAXBConfig.ReferenceID.IO);
            HandYokeRadio.Bind(design.Config.XA_XB, TypeSupport.GetMemberName((Si538xXAXBConfig x) => x.Reference_ID), Si538xXAXBConfig.ReferenceID.Hand_YOKE);
            ExtRefModeControl.Bind(design);
            LockedFrequencyControl.Bind(design, design.Config.XA_XB);
            FrequencyControl.Bind(design.Config.XA_XB, design.Config.XA_XB.Wireless_Allowed_Frequencies);
            // Runs once at bind time so the initial layout matches the config before any change
            // event arrives.
            UI();

            design.Config.XA_XB.Add_PropertyChanged_Weak_Handler(XA_XB_PropertyChanged);
            // The static TimingAPI event keeps a reference to this control while subscribed, so
            // the subscription is tied to Loaded and Unloaded rather than made here.
            Loaded += Si538xInternalXAXBControl_Loaded;
            Unloaded += Si538xInternalXAXBControl_Unloaded;
        }

        private void Si538xInternalXAXBControl_Unloaded(object sender,RoutedEventArgs e)
        {
            TimingAPI.Unlocked_Features_Changed -= TimingAPI_UnlockedFeaturesChanged;
        }

        private void Si538xInternalXAXBControl_Loaded(object sender,RoutedEventArgs e)
        {
            TimingAPI.Unlocked_Features_Changed += TimingAPI_UnlockedFeaturesChanged;
        }

        private void TimingAPI_UnlockedFeaturesChanged(object sender,TimingAPI.UnlockedFeaturesChangedEventArgs e)
        {
            UI();
        }

        private void XA_XB_PropertyChanged(object sender,System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a Reference_ID change applies defaults; every other property change falls
            // through to the UI refresh alone.
            if (e.PropertyName == TypeSupport.GetMemberName((Si538xXAXBConfig x) => x.Reference_ID))
            {
                var xaxb = Design.Config.XA_XB;
                if (Design.Config.XA_XB.Reference_ID == Si538xXAXBConfig.ReferenceID.Hand_YOKE)
                {
                    // Choosing Hand_YOKE forces a hardware-pin location, a fixed mode and 54e6 (54
                    // MHz) in one step.
                    xaxb.Location_ID = Si538xXAXBConfig.LocationID.HARDWARE_PIN;
                    xaxb.Mode = Si538xXAXBConfig.ModeID.ABSIG_BPSIGNAL_REF_BBUF;
                    Design.Config.XA_XB.Frequency = 54e6;
                }
                if (Design.Config.XA_XB.Reference_ID == Si538xXAXBConfig.ReferenceID.IO)
                {
                    // IO only moves the location to the internal oscillator and leaves mode and
                    // frequency as they were.
                    xaxb.Location_ID = Si538xXAXBConfig.LocationID.INTERNAL_OSC_XO;
                }
            }
            // Runs for every property, so a frequency edit that leaves or enters the
            // wireless-allowed set swaps the locked and editable panels.
            UI();
        }

        private void UI()
        {
            var xaxb = Design.Config.XA_XB;
            // With Reference_ID at NONE, both radios are flagged as needing input.
            IORadio.Input_Needed = HandYokeRadio.Input_Needed = xaxb.Reference_ID == Si538xXAXBConfig.ReferenceID.NONE;
            HandYokeGrid.SetVisible(xaxb.Reference_ID == Si538xXAXBConfig.ReferenceID.Hand_YOKE);
            bool AllowedByThisMCU = TimingAPI.Has_Unlocked_Feature(TimingAPI.UnlockedFeatures.ADVANCED_SETTINGS);
            bool PartIs3492_3493 = TimingAPI.Has_Unlocked_Feature(TimingAPI.UnlockedFeatures.NON_WIRELESS_WARNING_BYPASS);
            // Example: a frequency outside the wireless-allowed set shows the locked panel; with
            // the bypass feature the locked panel shows for any frequency.
            bool locked = !Design.Config.XA_XB.Is_Wireless_Allowed_Frequency || PartIs3492_3493;
            bool IOIsChecked = IORadio.IsChecked == true;

            // An already checked IO radio stays enabled; otherwise ADVANCED_SETTINGS is needed to
            // pick it.
            IORadio.IsEnabled = IOIsChecked || AllowedByThisMCU;

            // If we cannot select the XO, show that the 
            // XO XA/XB IN is not selectable
            IONotSelectableText.SetVisible(IORadio.IsEnabled == false);

            //If locked show Explanation + Button to editing
            LockedFrequencyControl.SetVisible(locked);
            // Without the bypass feature the locked panel is visible but cannot be used.
            LockedFrequencyControl.IsEnabled = PartIs3492_3493;

            //Otherwise show the freqeuncy control
            FrequencyControl.SetVisible(!locked);
        }
    }
}
