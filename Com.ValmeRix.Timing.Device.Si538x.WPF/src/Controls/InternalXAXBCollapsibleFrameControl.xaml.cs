/*
 * Lets the user pick the application type and keeps the XA/XB reference choice in step with it:
 * jitter attenuation selects XO_External and clock extension selects External_Clock. Bind must run
 * before anything else, because every handler reads mDesign. After that, a change to
 * Application_ID, or a change to unlocked features while the control is loaded, reapplies the
 * rule. A counter stops the method from re-entering itself, since setting Reference_ID can raise
 * change notifications that lead back to it.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using static Com.ValmeRix.Timing.Device.Si538x.Data.Si538xXAXBConfig;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// Interaction logic for InternalXAXBCollapsibleFrameControl.xaml
    /// </summary>
    partial class InternalXAXBCollapsibleFrameControl : UserControl
        ,ISi538xBindDesign
    {
        public InternalXAXBCollapsibleFrameControl()
        {
            InitializeComponent();
        }

        Si538xDesign mDesign;
        /// <summary>
        /// Reads through mDesign on each use, so it throws if used before Bind.
        /// </summary>
        Si538xXAXBConfig XA_XB => mDesign.Config.XA_XB;
        public void Bind(Si538xDesign design)
        {
            mDesign = design;

            JitterAttenuatorRadio.Bind(design.Config, nameof(design.Config.Application_ID), Si538xApplicationID.Jitter_Attenuating_Clock);
            ClockExtensionRadio.Bind(design.Config, nameof(design.Config.Application_ID), Si538xApplicationID.Low_Use_Clock_Extension);
            // Runs once before the change handlers are attached, so the radios and Reference_ID
            // match the current Application_ID from the start.
            Design_Updated();

            // The feature event is static and keeps a reference to its handler's target, so it is
            // subscribed only while the control is loaded.
            Loaded += Si538xInternalXAXBControl_Loaded;
            Unloaded += Si538xInternalXAXBControl_Unloaded;

            design.Config.Add_PropertyChanged_Weak_Handler(Design_PropertyChanged);
            XA_XB.Add_PropertyChanged_Weak_Handler(Design_PropertyChanged);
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

        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Si538xConfig.Application_ID))
            {
                Design_Updated();
            }
        }

        /// <summary>
        /// Re-entry guard: it is greater than zero only while Design_Updated is running.
        /// </summary>
        int mNestedWorkCount = 0;
        void Design_Updated()
        {
            // Setting Reference_ID below can raise notifications that call back here; this returns
            // early instead of recursing.
            if (mNestedWorkCount > 0) return;
            mNestedWorkCount++;

            // Both radios show that input is needed only while no application is chosen.
            ClockExtensionRadio.Input_Needed = JitterAttenuatorRadio.Input_Needed = mDesign.Config.Application_ID == Si538xApplicationID.None;

            // Any other value, including None, leaves Reference_ID as it is.
            switch (mDesign.Config.Application_ID)
            {
                case Si538xApplicationID.Jitter_Attenuating_Clock:
                    {
                        mDesign.Config.XA_XB.Reference_ID = ReferenceID.XO_External;
                        break;
                    }
                case Si538xApplicationID.Low_Use_Clock_Extension: //force PCB/SMAs for XA/XB
                    {
                        mDesign.Config.XA_XB.Reference_ID = ReferenceID.External_Clock;
                        break;
                    }
            }

            mNestedWorkCount--;
        }
    }
}
