/*
 * Frequency control for one output clock that turns itself off when its matching input is
 * free-running and the output is active. When off, it shows that input's frequency as a caption.
 * Bind finds the input from the output's profile and subscribes to its property changes. After
 * that, a change to one input property or to any clock property re-runs Update_Enabled.
 * Update_Enabled reads Input_Config, so Bind must have run first.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls {
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Device.WPF.Controls;
    using Com.ValmeRix.Timing.Device.WPF.Misc;
    using Com.ValmeRix.Timing.Misc;
    using DevExpress.Xpf.Core.Native;
    
    internal class MultSynthControl : ClockFrequencyControl {
        /// <summary>
        /// Input whose use type and frequency decide whether this control is enabled; set by Bind.
        /// </summary>
        private Si533xClockInputConfig Input_Config;
        public MultSynthControl() {
        }
        
        private Si533xClockOutputConfig Output_Clock {
            get {
                return ((Si533xClockOutputConfig)(this.Clock));
            }
        }
        
        public override void Bind(ISingleDeviceDesign design, IClock clock) {
            base.Bind(design, clock);
            // If the profile equals encoded value 5154, the input name gets no suffix. Otherwise
            // the profile is appended to the prefix, so each other profile maps to its own input
            // entry.
            string input_channel = ((this.Output_Clock.Profile == EncodedStrings.Get(5154)) ? "" : this.Output_Clock.Profile);
            this.Input_Config = ((Si533xDesign)(this.Output_Clock.Design)).Config.Inputs[(EncodedStrings.Get(5157) + input_channel)];
            this.Input_Config.Add_PropertyChanged_Weak_Handler(new System.EventHandler<PropertyChangedEventArgs>(this.Input_PropertyChangecd));
        }
        
        private void Input_PropertyChangecd(object sender, PropertyChangedEventArgs e) {
            if ((e.PropertyName == EncodedStrings.Get(32))) {
                this.Update_Enabled();
            }
        }
        
        protected override void Clock_Property_Changed(string property_name) {
            base.Clock_Property_Changed(property_name);
            this.Update_Enabled();
        }
        
        private void Update_Enabled() {
            // Stays enabled unless the input is free-running and the output is active. For
            // example, a disabled output stays enabled even when its input is free-running.
            if (((this.Input_Config.Input_Use != Si533xInputUseType.V7_1_80_0_Freerun) 
                        || (this.Output_Clock.Mode == ClockConfigMode.Disabled))) {
                this.IsEnabled = true;
                this.Adjust_Controls();
            }
            else {
                this.IsEnabled = false;
                // The caption shows the input frequency as rational and decimal text, with 16
                // passed as the last format argument.
                this.Caption_Disabled = this.Input_Config.Frequency.ToFreqString(RationalFraction.FormatMode.RationalAndDecimal, RationalFraction.HOL.HOLn, 16);
                this.Adjust_Controls();
                // Adjust_Controls runs first; the popup editor is then hidden only if it exists.
                FrequencyTextEntryAndDisplayPopupEdit f = this.Freq_Popup_Edit;
                if ((f == null)) {
                    return;
                }
                UIElementExtensions.SetVisible(f, false);
            }
        }
    }
}
