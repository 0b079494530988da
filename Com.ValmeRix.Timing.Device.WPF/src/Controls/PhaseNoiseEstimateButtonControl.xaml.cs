/*
 * A button control that opens one modeless phase-noise estimate window for a bound design, and
 * brings back the existing window instead of opening a second one. Bind keeps the design only if
 * its metadata supports phase-noise simulation. It also subscribes to unlocked-feature changes and
 * registers an unload action that closes the window and removes that subscription. Visibility is
 * recomputed on binding and on each feature change.
 */
using System;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public partial class PhaseNoiseEstimateButtonControl
    {
        private ISingleDeviceDesignWithPlan _design;

        private readonly ModelessWindowTracker<PhaseNoiseEstimateWindow> _PhaseNoiseEstimate_DisplayAssistant_window_tracker =
            new ModelessWindowTracker<PhaseNoiseEstimateWindow>();

        public PhaseNoiseEstimateButtonControl()
        {
            this.InitializeComponent();
        }

        public void Bind(ISingleDeviceDesignWithPlan design)
        {
            // Designs without phase-noise support are stored as null, so a null _design means the
            // button is hidden.
            _design = (design != null && design.Meta.Supports_Phase_Noise_Sim)
                          ? design
                          : null;
            
            // Update visibility whenever the unlocked features change.
            TimingAPI.UnlockedFeaturesChanged += this.TimingAPI_UnlockedFeaturesChanged;

            // Close associated window automatically whenever the user switches to a different design.
            CBProUIUtils.Register_Unload_Action(design, this.Close_PhaseNoiseEstimate_DisplayAssistant_window_if_open);
            
            this._Refresh_visibility();
        }

        private void Close_PhaseNoiseEstimate_DisplayAssistant_window_if_open()
        {
            this._PhaseNoiseEstimate_DisplayAssistant_window_tracker.Close_If_Open();

            // Removes the handler added in Bind, so feature changes stop reaching this control
            // once the design unloads.
            TimingAPI.UnlockedFeaturesChanged -= this.TimingAPI_UnlockedFeaturesChanged;
        }

        private void Button_Window_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A new window is created and registered only when the tracker reports it did not show
            // an existing one.
            if (!this._PhaseNoiseEstimate_DisplayAssistant_window_tracker.Show_If_Registered())
            {
                if (this._design == null) { throw new Exception("Dev bug, button should be disabled programmatically"); }
                
                var phase_noise_estimate_window = new PhaseNoiseEstimateWindow(this._design);
                phase_noise_estimate_window.Owner = this.Parent_Window();
                phase_noise_estimate_window.Show();
                
                this._PhaseNoiseEstimate_DisplayAssistant_window_tracker.Register(phase_noise_estimate_window);
            }
        }

        private void TimingAPI_UnlockedFeaturesChanged(object sender, EventArgs e)
        {
            this._Refresh_visibility();
        }

        private void _Refresh_visibility()
        {
            // Since Bind already nulls unsupported designs, this is true exactly when a design is
            // bound.
            this.SetVisible(_design != null && _design.Meta.Supports_Phase_Noise_Sim);
        }
    }
}
