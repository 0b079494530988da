/*
 * Provides a combo box for choosing which input pin drives one pin-controlled function of an
 * Si5332 design. The listed pins are those within the package's input pin count whose
 * Control_Function_Selection is GPIOpin. Bind_Function must run first because it stores the design
 * that every other member reads. Each selection change moves the function's bits in
 * Control_Functions from the previous pin to the new one. A property change on any input pin
 * re-runs RefreshState, which disables the control and clears the assignment when no pin is set to
 * GPIOpin.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace A {
    public class FunctionPinComboEdit : ComboEditControl<Si5332PinConfig> {
        private int _selectionChangeDepth;
        private Si5332PinControlledFunction _controlledFunction;
        private Com.ValmeRix.Timing.WPF.Misc.GenericBinding _pinWatcher;
        private Si5332Design _design;

        public FunctionPinComboEdit() {
        }

        private Si5332Design Design {
            get => _design;
            set => _design = value;
        }

        public void Bind_Function(Si5332PinControlledFunction function, Si5332Design design) {
            Design = design;
            // Input-needed marking is turned off here and never turned back on in this class.
            base.Auto_Set_Input_Needed = false;
            base.Input_Needed = false;
            _controlledFunction = function;
            // Every input pin is subscribed, not only the current candidates, so a pin that later
            // switches to GPIOpin still triggers a refresh.
            foreach (Si5332PinConfig item in Design.Config.Misc.Input_Pins) {
                item.Add_PropertyChanged_Weak_Handler(Pin_Function_PropertyChanged);
            }
            // InitItems must fill the items before RefreshState selects among them.
            InitItems();
            RefreshState();
        }

        private void Pin_Function_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
            if (propertyChangedEventArgs.PropertyName == SIA.ZZ(8346)) {
                RefreshState();
            }
        }

        protected override void OnSelectedItemChanged() {
            // Selection changes raised while one is already being handled, for example by the base
            // call below, are ignored so the bits are moved only once.
            if (_selectionChangeDepth > 0) {
                return;
            }
            _selectionChangeDepth++;
            ComboItem previous = base.Previous_Selected_Value as ComboItem;
            Si5332PinControlledFunction function = _controlledFunction;
            // Clears only this function's bits on the old pin: with Control_Functions 0b0110 and
            // function 0b0010 the pin keeps 0b0100.
            if (previous?.Item != null && function != 0) {
                previous.Item.Control_Functions &= ~function;
            }
            base.OnSelectedItemChanged();
            if (!base.Selection.Is_None) {
                base.Selection.Item.Control_Functions |= function;
                // The newly selected pin is watched for the property named by SIA.ZZ(10877).
                _pinWatcher = new Com.ValmeRix.Timing.WPF.Misc.GenericBinding(base.Selection.Item, SIA.ZZ(10877), Pin_Function_PropertyChanged);
            } else {
                _pinWatcher?.Dispose();
                _pinWatcher = null;
            }
            _selectionChangeDepth--;
        }

        /// <summary>
        /// Preselects the pin that already carries the function and watches it before the base list
        /// is built.
        /// </summary>
        private void InitItems() {
            IEnumerable<Si5332PinConfig> candidates = GetCandidatePins();
            Si5332PinConfig assignedPin = FindAssignedPin(candidates);
            if (assignedPin != null) {
                _pinWatcher = new Com.ValmeRix.Timing.WPF.Misc.GenericBinding(assignedPin, SIA.ZZ(10877), Pin_Function_PropertyChanged);
            }
            base.Init(candidates, false, false, assignedPin);
        }

        /// <summary>
        /// The query is lazy, so it re-reads the current pin settings each time it is enumerated.
        /// </summary>
        private IEnumerable<Si5332PinConfig> GetCandidatePins()
            => Design.Config.Misc.Input_Pins.Where(IsCandidatePin);

        private Si5332PinConfig FindAssignedPin(IEnumerable<Si5332PinConfig> pins) {
            Si5332PinControlledFunction function = _controlledFunction;
            if (function != 0) {
                // A function value of zero matches nothing and leaves the control with no
                // selection.
                return pins.FirstOrDefault(pin => VXK.WZ(pin.Control_Functions, function));
            }
            return null;
        }

        protected override string Caption_For_None(ComboEditCaptionMode mode) {
            // Besides choosing the caption, this switches IsEnabled to match whether any pin is
            // set to GPIOpin.
            if (Design.Config.Misc.Input_Pins.All(pin => pin.Control_Function_Selection != Si5332PinControlledSelection.GPIOpin)) {
                base.IsEnabled = false;
                return SIA.ZZ(10501);
            }
            base.IsEnabled = true;
            return SIA.ZZ(10912);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si5332PinConfig item)
            => item.Name;

        private void RefreshState() {
            // When no GPIO pin exists, the function bits are removed from the selected pin before
            // it is deselected, so no pin keeps the function.
            if (Design.Config.Misc.Input_Pins.All(pin => pin.Control_Function_Selection != Si5332PinControlledSelection.GPIOpin)) {
                if (!base.Selection.Is_None) {
                    base.Selection.Item.Control_Functions &= ~_controlledFunction;
                }
                base.IsEnabled = false;
                base.Select(null);
            } else {
                base.IsEnabled = true;
                // This reselects from the current candidates and falls back to no selection if
                // none carries the function.
                base.Select(FindAssignedPin(GetCandidatePins()));
            }
            base.Refresh_No_Selected_Caption();
        }

        private bool IsCandidatePin(Si5332PinConfig pin)
            => pin.Index <= Si5332Globals.Number_Of_Input_Pins[Design.Config.Misc.Package_Type] && pin.Control_Function_Selection == Si5332PinControlledSelection.GPIOpin;
    }
}
