/*
 * Edits which pin-controlled functions (OE, OEn, SEL) one named clock output uses, and keeps three
 * check boxes and the output's Pin_Controlled_Functions flags in step in both directions. Bind
 * finds the output, subscribes to property changes on the design config and on the output, and
 * then pushes the current state into the UI. Check box events set or clear the matching bit, and
 * output changes refresh the boxes. Config changes recompute which functions the pins can offer
 * and strip bits that are no longer available. Both paths read fields that Bind fills, so they
 * depend on Bind having found the output.
 */
using System;
using A;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using System.ComponentModel;

namespace Com.ValmeRix.DeviceProgrammer.Revb.Wpf.Pages.Design.Editors
{
    internal partial class PinControlEditor : UserControl, IBindClock<Si535xDesign>
    {
        Si535xDesign SessionDesign;
        /// <summary>
        /// Output being edited; it stays null if Bind did not find the clock name, and in that case
        /// no handlers are attached.
        /// </summary>
        Si535xClockOutputConfig config;

        public PinControlEditor()
            : base()
        {
            InitializeComponent();
            // All six events share one handler that tells the boxes apart by sender, so checking
            // and unchecking both run the same set/clear logic.
            cbOe.Checked += this.OE_OnChecked;
            cbOe_Oen.Checked += this.OE_OnChecked;
            cbOe_Sel.Checked += this.OE_OnChecked;
            cbOe.Unchecked += this.OE_OnChecked;
            cbOe_Oen.Unchecked += this.OE_OnChecked;
            cbOe_Sel.Unchecked += this.OE_OnChecked;
        }

        public void Bind(Si535xDesign design, string clock_name)
        {
            SessionDesign = design;
            // The SEL box is hidden for the 50-pin QFN package. This happens before the clock
            // lookup, so it applies even when the name is not found.
            if (SessionDesign.Config.Package_Type == Si535xPackageType.Package50QFN)
            {
                cbOe_Sel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                cbOe_Sel.Visibility = System.Windows.Visibility.Visible;
            }

            var clock = design.Config.Outputs.Find_By_Name(clock_name);
            if (clock == null)
            {
                // Unknown name: the label, subscriptions and check boxes are left as they were.
                return;
            }

            config = clock;
            lblClockName.Content = clock_name;

            design.Config.Add_PropertyChanged_Weak_Handler(this.Config_PropertyChanged);
            clock.Add_PropertyChanged_Weak_Handler(this.Clock_PropertyChanged);

            // Initial sync: the boxes first show the stored bits, then availability may disable
            // boxes and clear bits.
            Update_Checkboxes();
            Update_Ui_Availability();

            if (clock.Is_Supported)
            {
                this.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only these five config property names trigger a recompute; other config changes are
            // ignored.
            if (args.PropertyName == PFF.ZZ(9818) ||
                    args.PropertyName == PFF.ZZ(9845) ||
                    args.PropertyName == PFF.ZZ(9872) ||
                    args.PropertyName == PFF.ZZ(9899) ||
                    args.PropertyName == PFF.ZZ(9926))
            {
                Update_Ui_Availability();
            }
        }

        private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == PFF.ZZ(11378))
                Update_Checkboxes();
        }

        private void OE_OnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            PinControlledFunction function;
            var checkbox = (SiCheckEdit)sender;
            if (checkbox.Equals(this.cbOe))
            {
                function = PinControlledFunction.OE;
            }
            else if (checkbox.Equals(this.cbOe_Oen))
            {
                function = PinControlledFunction.OEn;
            }
            else if (checkbox.Equals(this.cbOe_Sel))
            {
                function = PinControlledFunction.SEL;
            }
            else return;

            // An indeterminate (null) state changes nothing. Example: flags OE|SEL with cbOe_Sel
            // unchecked become OE; checking cbOe when OE is already set leaves the flags
            // unchanged.
            if (checkbox.IsChecked.HasValue)
            {
                if (checkbox.IsChecked.Value)
                {
                    config.Pin_Controlled_Functions |= function;
                }
                else
                {
                    config.Pin_Controlled_Functions &= ~function;
                }
            }
        }

        private void Update_Checkboxes()
        {
            // Setting IsChecked here raises Checked/Unchecked, which runs OE_OnChecked and writes
            // the same bit back, so the flags stay as they were.
            cbOe.IsChecked =     VXK.WZ(config.Pin_Controlled_Functions, PinControlledFunction.OE);
            cbOe_Oen.IsChecked = VXK.WZ(config.Pin_Controlled_Functions, PinControlledFunction.OEn);
            cbOe_Sel.IsChecked = VXK.WZ(config.Pin_Controlled_Functions, PinControlledFunction.SEL);
        }

        private void Update_Ui_Availability()
        {
            var pin_index = SessionDesign.Meta.Maximum_Pin_Index;
            // The range starts at 0 and its end argument is the maximum pin index plus one, so a
            // maximum index of 7 gives the call (0, 8).
            var available_flags = SessionDesign.Config.Pin_Controlled_Functions_By_Range(0, pin_index + 1);
            var oe_pin_available = VXK.WZ(available_flags, PinControlledFunction.OE);
            var oen_pin_available = VXK.WZ(available_flags, PinControlledFunction.OEn);
            var sel_pin_available = VXK.WZ(available_flags, PinControlledFunction.SEL);
            // A function the range does not offer gets its box disabled and, below, its bit
            // cleared, so after this runs the output holds no unavailable function.
            cbOe.IsEnabled = oe_pin_available;
            cbOe_Oen.IsEnabled = oen_pin_available;
            cbOe_Sel.IsEnabled = sel_pin_available;

            if (!oe_pin_available)
            {
                config.Pin_Controlled_Functions &= ~PinControlledFunction.OE;
            }
            if (!oen_pin_available)
            {
                config.Pin_Controlled_Functions &= ~PinControlledFunction.OEn;
            }
            if (!sel_pin_available)
            {
                config.Pin_Controlled_Functions &= ~PinControlledFunction.SEL;
            }

            // User mode disables the whole editor and clears all three bits, whatever the pins
            // offer; any other mode re-enables it.
            if (config.Mode == ClockConfigMode.User)
            {
                IsEnabled = false;
                config.Pin_Controlled_Functions &= ~PinControlledFunction.OE;
                config.Pin_Controlled_Functions &= ~PinControlledFunction.OEn;
                config.Pin_Controlled_Functions &= ~PinControlledFunction.SEL;
            }
            else
            {
                IsEnabled = true;
            }
        }
    }
}
