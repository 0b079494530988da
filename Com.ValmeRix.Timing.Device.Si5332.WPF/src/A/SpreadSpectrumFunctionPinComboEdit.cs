/*
 * Provides a combo box for choosing which Alias-selected input pin drives one pin-controlled
 * function of a spread-spectrum configuration. Bind_Function stores the configuration and
 * subscribes to it. A change to the property named by SIA.ZZ(10921) then re-runs RefreshState.
 * Whether the control is enabled follows the configuration's Control_State, not the pins'
 * settings. Selecting a pin moves the function's bits in Control_Functions from the previous pin
 * to the new one. While Control_State is Pin_Controlled and no candidate carries the function, the
 * control is marked as needing input.
 */
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace A {
    public class SpreadSpectrumFunctionPinComboEdit : ComboEditControl<Si5332PinConfig> {
        private int _selectionChangeDepth;
        private Si5332PinControlledFunction _controlledFunction;
        private Com.ValmeRix.Timing.WPF.Misc.GenericBinding _pinWatcher;
        private Si5332SpreadSpectrumConfig _spreadSpectrumConfig;

        public SpreadSpectrumFunctionPinComboEdit() {
        }

        /// <summary>
        /// Throws until Bind_Function has stored the config.
        /// </summary>
        private Si5332Design Design => _spreadSpectrumConfig.Design;

        public void Bind_Function(Si5332PinControlledFunction function, Si5332SpreadSpectrumConfig config) {
            _spreadSpectrumConfig = config;
            base.Auto_Set_Input_Needed = false;
            base.Input_Needed = false;
            _controlledFunction = function;
            // Only the spread-spectrum config is subscribed; pin setting changes alone do not
            // refresh this control.
            _spreadSpectrumConfig.Add_PropertyChanged_Weak_Handler(SS_Config_PropertyChanged);
            // Unlike FunctionPinComboEdit, RefreshState is not called on setup, so enabled state and Input_Needed
            // stay as set above until the watched property changes.
            InitItems();
        }

        private void SS_Config_PropertyChanged(object sender, PropertyChangedEventArgs property) {
            if (property.PropertyName == SIA.ZZ(10921)) {
                RefreshState();
            }
        }

        /// <summary>
        /// Pin watchers call this handler, but it does nothing, so changes on the watched pin have
        /// no effect here.
        /// </summary>
        private void Pin_Function_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
        }

        protected override void OnSelectedItemChanged() {
            // Nested selection changes return at once so the bits are moved only once per change.
            if (_selectionChangeDepth > 0) {
                return;
            }
            _selectionChangeDepth++;
            ComboItem previous = base.Previous_Selected_Value as ComboItem;
            Si5332PinControlledFunction function = _controlledFunction;
            // Only this function's bits are cleared on the old pin: with Control_Functions 0b0110
            // and function 0b0010 the pin keeps 0b0100.
            if (previous?.Item != null && function != 0) {
                previous.Item.Control_Functions &= ~function;
            }
            base.OnSelectedItemChanged();
            if (!base.Selection.Is_None) {
                base.Selection.Item.Control_Functions |= function;
                _pinWatcher = new Com.ValmeRix.Timing.WPF.Misc.GenericBinding(base.Selection.Item, SIA.ZZ(10877), Pin_Function_PropertyChanged);
                // Picking a pin clears the input-needed mark; only RefreshState sets it back to
                // true.
                base.Input_Needed = false;
            } else {
                _pinWatcher?.Dispose();
                _pinWatcher = null;
            }
            _selectionChangeDepth--;
        }

        /// <summary>
        /// Preselects the Alias pin that already carries the function and watches it before the
        /// base list is built.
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
        /// The query is lazy, so the pin settings are read again each time it is enumerated.
        /// </summary>
        private IEnumerable<Si5332PinConfig> GetCandidatePins()
            => Design.Config.Misc.Input_Pins.Where(IsCandidatePin);

        private Si5332PinConfig FindAssignedPin(IEnumerable<Si5332PinConfig> pins) {
            Si5332PinControlledFunction function = _controlledFunction;

            if (function != 0) {
                // A function value of zero matches no pin, so nothing is preselected.
                return pins.FirstOrDefault(pin => VXK.WZ(pin.Control_Functions, function));
            }

            return null;
        }

        protected override string Caption_For_None(ComboEditCaptionMode mode) {
            // Only the Disabled state gets the SIA.ZZ(10501) caption. Any other state that is not
            // Pin_Controlled gets SIA.ZZ(10912), even though RefreshState disables the control.
            if (_spreadSpectrumConfig.Control_State == Si5332SpreadSpectrumControlState.Disabled) {
                return SIA.ZZ(10501);
            }

            return SIA.ZZ(10912);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si5332PinConfig item)
            => item.Name;

        private void RefreshState() {
            // In any state other than Pin_Controlled, the function bits are taken off the selected
            // pin before it is deselected.
            if (_spreadSpectrumConfig.Control_State != Si5332SpreadSpectrumControlState.Pin_Controlled) {
                if (!base.Selection.Is_None) {
                    base.Selection.Item.Control_Functions &= ~_controlledFunction;
                }
                base.IsEnabled = false;
                base.Select(null);
            } else {
                base.IsEnabled = true;
                Si5332PinConfig si5332PinConfig = FindAssignedPin(GetCandidatePins());
                base.Select(si5332PinConfig);
                // In the Pin_Controlled state with no pin carrying the function, the control is
                // flagged so the missing choice shows as required.
                if (si5332PinConfig == null) {
                    base.Input_Needed = true;
                }
            }
            base.Refresh_No_Selected_Caption();
        }

        private bool IsCandidatePin(Si5332PinConfig pin)
            => pin.Index <= Si5332Globals.Number_Of_Input_Pins[Design.Config.Misc.Package_Type] && pin.Control_Function_Selection == Si5332PinControlledSelection.Alias;
    }
}
