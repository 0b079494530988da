/*
 * A popup editor that shows which PLLs the design's Ref input is assigned to. Bind stores the
 * design, sets the caption and registers a listener on each PLL's config entry for Ref, so that
 * any change refreshes the caption. Just before the popup opens, its selection control is bound to
 * the same design and Ref name. Bind must run first, because bound_design is null until then.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    using System;
    using System.ComponentModel;
    using A;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;

    public class Si538xRefPLLSelectPopupEdit : PopupEditControlWithManager<Si538xClockInputPLLSelectControl> {
        private Si538xDesign bound_design;

        public Si538xRefPLLSelectPopupEdit()
        {
            this.Manager.BeforePopup += this.Manager_BeforePopup;
        }

        public void Bind(Si538xDesign design) {
            this.bound_design = design;
            this.Update_Caption();
            // One listener is created per PLL, with indices 0 to Num_PLLs - 1 in
            // design.Config.PLLs.
            for (var i = 0; i < design.Part.Num_PLLs; i++) {
                PropertyChangedListener.Create(design.Config.PLLs[i].Inputs[this.bound_design.Config.Ref.Name], this.Clock_PLL_Config_PropertyChanged);
            }
        }

        private void Manager_BeforePopup(object sender, global::System.EventArgs e) {
            this.Manager.Control.Bind(this.bound_design, this.bound_design.Config.Ref.Name);
        }

        private void Clock_PLL_Config_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.Update_Caption();
        }

        private void Update_Caption() {
            var pll_names = this.bound_design.Config.Ref.PLLs_Assigned_To_Names();
            this.Caption = pll_names.ZZ(YUF.ZZ(23451));
            // These are reset on every refresh, even when no PLL is assigned.
            this.Input_Needed = false;
            this.IsEnabled = true;
        }
    }
}
