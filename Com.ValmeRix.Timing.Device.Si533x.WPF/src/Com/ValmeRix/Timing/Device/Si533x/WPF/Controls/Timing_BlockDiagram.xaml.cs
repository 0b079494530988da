/*
 * Block diagram control that binds the shared diagram grid and the ZDM control to a design. It
 * then shows either the ZDM control or the multisynth frame, depending on the first profile's
 * Enable_ZDM flag. Bind_Design must run before any update, because Update_Visibility reads
 * Bound_Design. After that, a change to one property of profile 0 updates the visibility again.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls {
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Device.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Misc;
    
    internal partial class Timing_BlockDiagram : UserControl, IBindDesign {
        private Si533xDesign Bound_Design;
        public Timing_BlockDiagram() {
            this.InitializeComponent();
        }
        
        public void Bind_Design(Si533xDesign design) {
            BlockDiagramUtils.Bind_Diagram(design, this.Main_Grid);
            this.Zdm_Control.Bind(design, EncodedStrings.Get(5157));
            // Only for Si5338 parts, grid columns 3 and 4 are given the width from encoded string
            // 5195.
            if ((design.Part_ID == PartID.Si5338)) {
                UIUtils.Set_Grid_Col_Width(this.Main_Grid, 3, EncodedStrings.Get(5195));
                UIUtils.Set_Grid_Col_Width(this.Main_Grid, 4, EncodedStrings.Get(5195));
            }
            this.Bound_Design = design;
            // Only profile 0 is watched, so changes in other profiles do not affect which control
            // is shown.
            this.Bound_Design.Config.Misc.Profiles[0].Add_PropertyChanged_Weak_Handler(new System.EventHandler<PropertyChangedEventArgs>(this.Profile_PropertyChanged));
            this.Update_Visibility();
        }
        
        private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if ((e.PropertyName == EncodedStrings.Get(5198))) {
                this.Update_Visibility();
            }
        }
        
        /// <summary>
        /// Exactly one of the two controls is visible at a time; the collapsed one takes no layout
        /// space.
        /// </summary>
        private void Update_Visibility() {
            if (this.Bound_Design.Config.Misc.Profiles[0].Enable_ZDM) {
                this.Zdm_Control.Visibility = Visibility.Visible;
                this.MultSynth_Frame.Visibility = Visibility.Collapsed;
            }
            else {
                this.Zdm_Control.Visibility = Visibility.Collapsed;
                this.MultSynth_Frame.Visibility = Visibility.Visible;
            }
        }
    }
}
