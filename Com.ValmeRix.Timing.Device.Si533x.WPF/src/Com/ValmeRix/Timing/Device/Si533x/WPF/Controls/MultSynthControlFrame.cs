/*
 * Frame that shows either the output clock's own settings or, when that output is active and
 * sourced from the VCO, the design's input clock as read-only. Bind looks up the named output and
 * the unsuffixed input, and throws if either is missing. It then subscribes to property changes on
 * both and calls Update_Binding. Every later change to either object calls Update_Binding again,
 * which rebinds the base control.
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
    
    internal class MultSynthControlFrame : ClockFrequencyControl, IMultSynthFrame, IBindClock<Si533xDesign> {
        private Si533xClockInputConfig Input_Config;
        private Si533xClockOutputConfig Output_Config;
        private Si533xDesign Bound_Design;
        public MultSynthControlFrame() {
        }
        
        public void Bind(Si533xDesign design, string clock_name) {
            this.Bound_Design = design;
             Si533xClockOutputConfig Clk = design.Config.Outputs[clock_name];
             // The input name here is the bare encoded prefix 5157, with no profile suffix.
             Si533xClockInputConfig Input = design.Config.Inputs[EncodedStrings.Get(5157)];
            // Both lookups are checked before Output_Config and Input_Config are assigned;
            // Bound_Design has already been replaced by this point.
            if ((Clk == null)) {
                throw new InvalidOperationException((clock_name + EncodedStrings.Get(5164)));
            }
            if ((Input == null)) {
                throw new InvalidOperationException();
            }
            this.Output_Config = Clk;
            this.Input_Config = Input;
            this.Input_Config.Add_PropertyChanged_Weak_Handler(new System.EventHandler<PropertyChangedEventArgs>(this.Input_PropertyChanged));
            this.Output_Config.Add_PropertyChanged_Weak_Handler(new System.EventHandler<PropertyChangedEventArgs>(this.Output_PropertyChanged));
            this.Update_Binding();
        }
        
        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.Update_Binding();
        }
        
        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.Update_Binding();
        }
        
        /// <summary>
        /// Rebinds on every call. An active output sourced from the VCO shows the input config and
        /// is disabled; a disabled output, or one with any other source, shows the output config
        /// and is enabled.
        /// </summary>
        private void Update_Binding() {
            if (((this.Output_Config.Mode != ClockConfigMode.Disabled) 
                        && (this.Output_Config.Source == Si533xClockOutputSource.VCO))) {
                this.Bind(this.Bound_Design, this.Input_Config);
                this.IsEnabled = false;
            }
            else {
                this.IsEnabled = true;
                this.Bind(this.Bound_Design, this.Output_Config);
            }
        }
        
        /// <summary>
        /// Explicit interface property that reads and writes the element's own Tag.
        /// </summary>
        object IBindClock<Si533xDesign>.Tag {
            get {
                return this.Tag;
            }
            set {
                this.Tag = value;
            }
        }
    }
}
