/*
 * Combo that picks which frequency-select function, FSel0, FSel1 or none, belongs to one clock
 * output. Bind finds the output, subscribes to changes on the output and the config, fills the
 * combo, sets whether it is enabled, and checks the pin's state. Selections the user makes rewrite
 * only the two FSel bits of Pin_Controlled_Functions. Validate_Share_FSel stores a message in
 * Validation_Error when the chosen pin is not enabled in the design's Meta. Combo_Edit_Validate
 * then marks the device's current FSel choice as invalid while that message is non-empty.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using System.ComponentModel;

namespace A
{
    class Si53xxPinControlled : ComboEditControl<PinControlledFunction>, IBindClock<Si535xDesign>
    {
        object IBindClock<Si535xDesign>.Tag { get { return base.Tag; } set { base.Tag = value; } }

        public Si53xxPinControlled()
        {
            // Lets the user leave the editor while the value is marked invalid.
            Combo_Edit.InvalidValueBehavior = InvalidValueBehavior.AllowLeaveEditor;
            Combo_Edit.Validate += new DevExpress.Xpf.Editors.Validation.ValidateEventHandler(this.Combo_Edit_Validate);
        }

        private int UpdatingControls = 0;
        private Si535xConfig Config = null;
        private Si535xClockOutputConfig Device = null;

        #region Validation & Interdependency

        private string error = string.Empty;
        public string Validation_Error
        {
            get { return this.error; }
            set
            {
                this.error = value;

                this.UpdatingControls++;
                this.Combo_Edit.DoValidate();
                this.UpdatingControls--;
            }
        }

        /// <summary>
        /// The device is only available for 5350
        /// </summary>
        public bool Available
        {
            get
            {
                // False until a device is bound. After that it is true only for outputs with
                // Driver_Index 0 to 2 in a 5350 design, so index 3 gives false.
                if (Device != null)
                {
                    if (this.Device.Driver_Index < 3)
                    {
                        return this.Device.Design.Is_5350;
                    }
                }

                return false;
            }
        }

        public void Bind(Si535xDesign design, string clock_name)
        {
            Si535xClockOutputConfig device = design.Config.Outputs.Find_By_Name(clock_name);
            // An unknown clock name returns without binding, so the combo keeps whatever state it
            // had.
            if (device == null)
            {
                return;
            }

            this.Bind(design.Config, device);
        }

        public void Bind(Si535xConfig config, Si535xClockOutputConfig device)
        {
            this.Config = config;
            this.Device = device;
            this.Device.Add_PropertyChanged_Weak_Handler(this.Clock_PropertyChanged);
            this.Config.Add_PropertyChanged_Weak_Handler(this.Config_PropertyChanged);
            // Init_Combo runs before Enable_Combo because a disabled output re-initialises the
            // combo with no selection. Running them in the other order would bring back the
            // device's selection.
            this.Init_Combo();

            this.Enable_Combo();
            this.Validate_Share_FSel();
        }

        private void Combo_Edit_Validate(object sender, ValidationEventArgs e)
        {
            ComboItem new_selection = (ComboItem)e.Value;
            // FSel0 is checked first, so an output holding both flags counts as FSel0.
            PinControlledFunction new_function = PinControlledFunction.None;
            if (VXK.WZ(this.Device.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_0))
            {
                new_function = PinControlledFunction.Frequency_Select_0;
            }
            else if (VXK.WZ(this.Device.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_1))
            {
                new_function = PinControlledFunction.Frequency_Select_1;
            }

            // An empty message lets every choice pass. Otherwise only the item equal to the
            // device's current function is rejected, and the error shown is the stored message.
            if (!string.IsNullOrEmpty(this.error))
            {
                if (new_selection.Item == new_function)
                {
                    e.IsValid = false;
                    e.ErrorContent = this.Validation_Error;
                }
            }
        }

        void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any config change re-checks, because the FSel enable flags are read from the
            // design's Meta.
            this.Validate_Share_FSel();
        }

        void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Every output change re-evaluates enabling. Only the property whose name matches the
            // text from PFF.ZZ(11378) also re-checks the pin.
            this.Enable_Combo();

            if (args.PropertyName == PFF.ZZ(11378))
            {
                this.Validate_Share_FSel();
            }
        }

        private void Validate_Share_FSel()
        {
            bool is_error = false;
            string device_name = string.Empty;

            if (VXK.WZ(this.Device.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_0))
            {
                // The device name texts are the same ones Caption_Fixed returns in the default
                // mode. Each name appears twice in the message.
                is_error = !this.Device.Design.Meta.Is_FSel0_Enabled;
                device_name = PFF.ZZ(17417);
            }
            else if (VXK.WZ(this.Device.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_1))
            {
                is_error = !this.Device.Design.Meta.Is_FSel1_Enabled;
                device_name = PFF.ZZ(17428);
            }

            if (is_error)
            {
                string validation_msg = device_name + PFF.ZZ(17439) + device_name + PFF.ZZ(17552);
                this.Validation_Error = validation_msg;
            }
            else
            {
                // Clearing the message also re-runs validation, which lifts an earlier rejection.
                this.Validation_Error = string.Empty;
            }
        }
        #endregion

        protected override string Caption_Fixed(ComboEditCaptionMode mode, PinControlledFunction item)
        {
            // The default caption mode gets the short pin name. Any other mode gets a separate
            // text, and items other than the two pins get an empty caption.
            if (item == PinControlledFunction.Frequency_Select_0)
            {
                if (mode != default(ComboEditCaptionMode))
                {
                    return PFF.ZZ(17571);
                }

                return PFF.ZZ(17417);
            }

            if (item == PinControlledFunction.Frequency_Select_1)
            {
                if (mode != default(ComboEditCaptionMode))
                {
                    return PFF.ZZ(17608);
                }

                return PFF.ZZ(17428);
            }

            return string.Empty;
        }

        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();

            // Returns early when the selection already matches a function the device holds, so
            // re-selecting the current pin leaves the flags untouched.
            if (VXK.WZ(this.Device.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_0))
            {
                if (this.Selection.Item == PinControlledFunction.Frequency_Select_0)
                {
                    return;
                }
            }

            if (VXK.WZ(this.Device.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_1))
            {
                if (this.Selection.Item == PinControlledFunction.Frequency_Select_1)
                {
                    return;
                }
            }

            // Only the two FSel bits are cleared, so other flags in Pin_Controlled_Functions
            // survive. For example, a device holding FSel0 plus another flag, with FSel1 picked,
            // keeps the other flag and gets FSel1.
            this.Device.Pin_Controlled_Functions &= ~PinControlledFunction.Frequency_Select_0;
            this.Device.Pin_Controlled_Functions &= ~PinControlledFunction.Frequency_Select_1;

            if (this.Selection.Is_None)
            {
                return;
            }

            this.Device.Pin_Controlled_Functions |= this.Selection.Item;
        }

        private void Init_Combo()
        {
            PinControlledFunction selected = PinControlledFunction.None;
            if (VXK.WZ(this.Device.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_0))
            {
                selected = PinControlledFunction.Frequency_Select_0;
            }
            else if (VXK.WZ(this.Device.Pin_Controlled_Functions, PinControlledFunction.Frequency_Select_1))
            {
                selected = PinControlledFunction.Frequency_Select_1;
            }

            // Both pins are always offered. The initial selection follows the same FSel0-first
            // order as validation.
            this.Init(new PinControlledFunction[] { PinControlledFunction.Frequency_Select_0, PinControlledFunction.Frequency_Select_1 }, true, false, selected);
        }

        private void Enable_Combo()
        {
            // The combo is usable only for an output in CKOUT mode that is Available.
            if (this.Device.Mode == ClockConfigMode.CKOUT && Available)
            {
                this.IsEnabled = true;
            }
            else
            {
                this.IsEnabled = false;
                // A disabled combo is refilled with no selection.
                this.Init(new PinControlledFunction[] { PinControlledFunction.Frequency_Select_0, PinControlledFunction.Frequency_Select_1 }, true, false, null);
            }

            this.Auto_Set_Input_Needed = false;
            this.Input_Needed = false;
            base.Refresh_No_Selected_Caption();
        }

        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            // Uses the same condition as Enable_Combo, so a disabled combo shows a different
            // none-caption than an enabled one with nothing picked.
            if (this.Device == null || (this.Device.Mode != ClockConfigMode.CKOUT || !Available))
            {
                return PFF.ZZ(13147);
            }

            return PFF.ZZ(17645);
        }
    }
}
