/*
 * Shows one input pin of a Si5332 design. SetPin finds the pin by index, passes its config to the
 * embedded PinIOModeSelector and then fills in the pin's name.
 */
namespace WPF {
    using System.Linq;
    using A;
    using System.Windows;
    using Com.ValmeRix.Timing.Device.Si5332.Misc;
    
    
    /// <summary>
    /// SinglePinControlView
    /// </summary>
    public partial class SinglePinControlView {
        
        private Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design;
        
        private Com.ValmeRix.Timing.Device.Si5332.Data.Si5332PinConfig pinConfig;
        
        public SinglePinControlView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// If the design has no input pin with this index, the whole view collapses and nothing
        /// else is set up.
        /// </summary>
        public void SetPin(Com.ValmeRix.Timing.Device.Si5332.Data.Si5332Design design, int pinIndex) {
            this.design = design;
            this.pinConfig = design.Config.Misc.Input_Pins.Find_By_Pin_Index(pinIndex);
            
            if (this.pinConfig == null) {
                this.Visibility = Visibility.Collapsed;
                return;
            }
            
            this.PinModeView.SetPinConfig(this.pinConfig);
            
            this.UpdatePinName();
        }
        
        private void UpdatePinName() {
            // The name is written only when the pin's index appears in the pin map for the
            // design's package type. Otherwise the text is left as it was.
            Si5332Globals.PinRegisterMapItem RegMapItem = Si5332Globals.Pin_Map[design.Config.Misc.Package_Type].FirstOrDefault(IsCurrentPin);
            
            if (RegMapItem == null) {
                return;
            }
            
            PinNameText.Text = HYL.GZ("{0}", pinConfig.Name);
        }

        /// <summary>
        /// Matches map entries by pin index against the pin found in SetPin.
        /// </summary>
        private bool IsCurrentPin(Si5332Globals.PinRegisterMapItem item) {
            return item.Pin_Index == pinConfig.Index;
        }
    }
}
