/*
 * Lets the user choose whether the XA/XB reference is a crystal or an external clock, and fills in
 * matching defaults when the choice changes. Bind ties the two radios and the child editors to
 * design.Config.XA_XB and applies the initial layout. It then listens to that object's property
 * changes. Choosing XO_External sets the location to PCB_Main, the mode to XTAL and the frequency
 * to 48 MHz. Choosing External_Clock sets the location to SMA. Every XA_XB change, and every
 * unlocked-features change while the control is loaded, reruns Design_Updated to refresh what is
 * visible and enabled.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using static Com.ValmeRix.Timing.Device.Si538x.Data.Si538xXAXBConfig;
using static Com.ValmeRix.Timing.WPF.Misc.WPFExtensionMethods;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// Interaction logic for Si538xInternalXAXBControl.xaml
    /// </summary>
    partial class Si538xInternalXAXBControl : UserControl, ISi538xBindDesign
    {
        public Si538xInternalXAXBControl()
        {
            InitializeComponent();
        }

        Si538xDesign mDesign;
        public void Bind(Si538xDesign design)
        {
            mDesign = design;

            ExternalClockRadio.Bind(design.Config.XA_XB, nameof(Si538xXAXBConfig.Reference_ID), ReferenceID.External_Clock);
            XtalRadio.Bind(design.Config.XA_XB, nameof(Si538xXAXBConfig.Reference_ID), ReferenceID.XO_External);

            ExtRefModeControl.Bind(design);
            ExtClockFrequencyControl.Bind(
                 design
                ,design.Config.XA_XB
                );
            FrequencyComboEdit.Bind(
                 design.Config.XA_XB
                ,design.Config.XA_XB.Wireless_Allowed_Frequencies
                );
            // Applies the layout for the current values before the change handler is attached.
            Design_Updated();

            design.Config.XA_XB.Add_PropertyChanged_Weak_Handler(XA_XB_PropertyChanged);

            // The feature event is static, so the handler is attached only between Loaded and
            // Unloaded.
            Loaded += Si538xInternalXAXBControl_Loaded;
            Unloaded += Si538xInternalXAXBControl_Unloaded;
        }

        private void Si538xInternalXAXBControl_Unloaded(object sender, RoutedEventArgs e)
        {
            TimingAPI.UnlockedFeaturesChanged -= TimingAPI_UnlockedFeaturesChanged;
        }

        private void Si538xInternalXAXBControl_Loaded(object sender, RoutedEventArgs e)
        {
            TimingAPI.UnlockedFeaturesChanged += TimingAPI_UnlockedFeaturesChanged;
        }

        private void TimingAPI_UnlockedFeaturesChanged(object sender, EventArgs<long> e)
        {
            Design_Updated();
        }

        private void XA_XB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Si538xXAXBConfig.Reference_ID))
            {
                var refClk = mDesign.Config.XA_XB;
                // The three assignments below may raise their own notifications on the same
                // object. Those carry other property names, so they only rerun Design_Updated and
                // do not re-apply these defaults.
                if (mDesign.Config.XA_XB.Reference_ID == ReferenceID.XO_External) //points back to itself automatcally
                {
                    refClk.Location_ID = LocationID.PCB_Main;
                    refClk.Mode = ModeID.XTAL;
                    mDesign.Config.XA_XB.Frequency = RationalFraction.FromDouble(48e6);
                }
                if (mDesign.Config.XA_XB.Reference_ID == ReferenceID.External_Clock) //points to another input
                {
                    refClk.Location_ID = LocationID.SMA;
                }
            }
            // Runs for every XA_XB property change, not only Reference_ID.
            Design_Updated();
        }

        void Design_Updated()
        {
            var refClk = mDesign.Config.XA_XB;
            // Both radios are flagged as needing input only while Reference_ID is NoSelection.
            XtalRadio.Input_Needed = ExternalClockRadio.Input_Needed = refClk.Reference_ID == ReferenceID.NoSelection;

            // The crystal settings are shown only when XO_External is chosen.
            XtalGrid.SetVisible(refClk.Reference_ID == ReferenceID.XO_External);
            // Both flags are fixed at true. As a result, ExternalClockRadio is enabled,
            // DriverModeText is hidden, ExtClockFrequencyControl is shown and enabled, and
            // FrequencyComboEdit is hidden.
            bool xoMainMode = true; //locked to main mode
            bool eClock = true; //locked to Clock/CMOS Input

            {//XA XB Main/Dirver
                ExternalClockRadio.IsEnabled = xoMainMode;
                DriverModeText.SetVisible(!xoMainMode);
            }
            {//PCB/SMA
                {//EClock
                    ExtClockFrequencyControl.SetVisible(eClock);
                    ExtClockFrequencyControl.IsEnabled = true;
                }
                FrequencyComboEdit.SetVisible(!eClock);
            }
        }
    }
}
