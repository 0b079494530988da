/*
 * Shows a one-line caption summarising which PLLs one input clock is assigned to, with a popup
 * holding the checkbox control for editing. Bind caches the clock and subscribes to changes on
 * each PLL's entry for that clock and to mode changes on the clock itself. Each of these changes
 * re-runs Update, which recomputes the caption, the enabled state and Input_Needed. Each time the
 * popup opens, the inner control is rebound to the same design and clock.
 */
using System;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public class Si538xClockInputPLLSelectPopupEdit : PopupEditControlWithManager<Si538xClockInputPLLSelectControl>, ISi538xBindClock
    {
        private Si538xDesign design;
        /// <summary>
        /// The cached input clock. Only its Name and Index are used later, as lookup keys.
        /// </summary>
        private Si538xClockInputConfig clock;

        public Si538xClockInputPLLSelectPopupEdit()
        {
            Manager.BeforePopup += new EventHandler(Manager_BeforePopup);
        }

        public void Bind(Si538xDesign design, string clock_name)
        {
            this.design = design;
            clock = design.Config.Inputs[clock_name];

            // Listen to changes in the design to update control as necessary
            for (int pll_index = 0; pll_index < design.Part.Num_PLLs; pll_index++)
                {
                // Any property change on a PLL's entry for this clock refreshes the caption.
                WeakPropertyChangedListener.Create(design.Config.PLLs[pll_index].Inputs[clock_name], new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(Clock_PLL_Config_PropertyChanged));
                }
            WeakPropertyChangedListener.Create(design.Config.Inputs[clock_name], new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(Clock_PropertyChanged));

            Update();
        }

        private void Clock_PLL_Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Update();
        }

        private void Clock_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes on the clock are ignored.
            if(e.PropertyName == ClockConfig.Mode_Key)
                {
                Update();
                }
        }

        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            // Rebinding on every popup makes the checkboxes reflect the current configuration each
            // time they open.
            Manager.Control.Bind(design, clock.Name);
        }

        private void Update()
        {
            Si538xClockInputConfig this_clock = design.Config.Inputs[clock.Name];

            // If input on this clock is disabled, don't need to choose PLL for it
            if (!this_clock.Is_Enabled)
                {
                Caption = "Disabled";
                this.IsEnabled = false;
                this.Input_Needed = false;
                return;
                }

            PelsaRel<string> pll_names = this_clock.PLLs_Assigned_To_Names();

            // If this is a ZDB device and this clock is the ZDB input, it doesn't need to be assigned to a PLL
            if (design.Meta.Supports_ZDB && design.Meta.Is_ZDB_Enabled && (design.Meta.ZDB_Input == this_clock))
                {
                // The ZDB input is never flagged as needing input and cannot be edited, even if it
                // is assigned to PLLs.
                Caption = pll_names.Join_Or_Default("none (ZDB)");
                Input_Needed = false;
                this.IsEnabled = false;
                return;
                }

            // Easy case
            if (pll_names.Count == 0)
                {
                Caption = "Click To Select...";
                Input_Needed = true;
                this.IsEnabled = true;
                return;
                }

            // Only one PLL available -> make it read only
            Caption = pll_names.Join_Or_Default("none (ZDB)");
            Input_Needed = false;
            // Here at least one PLL is assigned. The control is editable only when more than one
            // PLL can take this input, so with exactly one available PLL the caption is read-only.
            this.IsEnabled = design.Meta.Num_PLLs_Avail_For_Input(clock.Index) > 1;
            }
        }
}
