/*
 * Provides WPF editor controls that configure the clock inputs of a design: a frequency spin box,
 * a radio selector for how an input is used, a radio selector for the input type, and a combo box
 * that picks the PLL source. Each control binds to one input config, or to the whole design, and
 * registers property-changed handlers on it. When an input's mode, Input_Use or Clock_Input_Type
 * changes, the control recomputes its enabled state, limits, captions or choice list. The radio
 * controls get their option list and texts from overrides that the generic enum radio base class
 * calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.MiscControl;
using System.Windows;
using Com.ValmeRix.Timing.WPF;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// Edits an input's Frequency, but only while the input type is Crystal. For any other type the
    /// control is disabled, unbound and emptied.
    /// </summary>
    public class Input_Clock_FinalOutput_Frequency_SpinBox : SpinEditControl, IBindClock<Si5332Design>
    {
        /// <summary>
        /// Set by Bind_Input and read without a null check by Update_Version, so a control must be
        /// bound before any change notification arrives.
        /// </summary>
        Si5332ClockInputConfig Input;

        public void Bind(Si5332Design design, String clock_name)
        {
            // clock_name must name an existing input, because Bind_Input dereferences the result
            // straight away.
            Si5332ClockInputConfig input = design.Config.Inputs.Find_By_Name(clock_name);
            Bind_Input(input);
        }
        
        public void Bind_Input(Si5332ClockInputConfig input)
        {
            Input = input;
            // Later changes of Clock_Input_Type re-run Update_Version, and the direct call below
            // applies the current type at once.
            Input.Add_PropertyChanged_Weak_Handler(Input_PropertyChanged);
            Update_Version();
        }
        
        void Input_PropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Clock_Input_Type")
                Update_Version();
        }
            
        void Update_Version()
        {
            // Crystal enables editing with a 2.5 lower limit. Any other type disables the box and
            // sets Minimum to NaN, which Custom_Validate reads as the disabled marker.
            if (Input.Clock_Input_Type == Si5332ClockInputType.Crystal) 
            {
                IsEnabled = true;
                
                Minimum = 2.5;
                Bind(Input, "Frequency");
            }
            else
            {
                IsEnabled = false;
                // The binding to Frequency is dropped before Value is set to null, so the clearing
                // happens on an unbound control.
                Unbind(); 
                Minimum = Double.NaN;
                Value = null;
            }
        }

        protected override void Custom_Validate(double last_validation_input, ValidationEventArgs e)
        {
            base.Custom_Validate(last_validation_input, e);

            // In the disabled state (Minimum NaN), an empty value is marked valid even if the base
            // validation rejected it.
            if (double.IsNaN(Minimum))
                if (!Value.HasValue)
                    e.IsValid = true;
        }

        #region IBindClock Members

        /// <summary>
        /// Forwards the interface's Tag to the control's own Tag.
        /// </summary>
        Object IBindClock<Si5332Design>.Tag { get { return base.Tag; } set { base.Tag = value; } }

        #endregion
    }

    /// <summary>
    /// Selects an input's Input_Use. Input X1 offers only Dedicated, and the selector is disabled
    /// while the input is in Normal mode.
    /// </summary>
    class Input_FinalOutput_Type_RadioEditControl : EnumRadioPopupEditControl2<Si5332UseType>,
        IBindClock<Si5332Design>
    {
        Si5332ClockInputConfig Input;
        /// <summary>
        /// Set to true when Values yields a single option, which happens only for an input named
        /// x1. It is never set back to false.
        /// </summary>
        bool Only_X1_Can_Be_PLLSource;

        public Input_FinalOutput_Type_RadioEditControl()
        {
        }

        public void Bind(Si5332Design design, String clock_name)
        {
            Si5332ClockInputConfig input = design.Config.Inputs[clock_name];
            if (input == null)
            {
                // An unknown name hides the control and leaves Input null, so no handlers are
                // registered.
                this.Visibility = Visibility.Collapsed;
                return;
            }

            Input = input;
            Input_FinalOutput_Type_RadioEditControl This = this;

            // Binds the radio selection to the input's Input_Use property through the inherited
            // Bind overload.
            This.Bind(Input, "Input_Use");
            Input.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
            // Values depends on Input, so this check must follow the assignment above. For
            // example, an input named "X1" yields only Dedicated, a length of 1, and the flag
            // becomes true.
            if (Values().ToArray().Length == 1) Only_X1_Can_Be_PLLSource = true;

            Refresh_Caption();
            Update_Version();
        }

        void Clock_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ClockConfig.Mode_Key || e.PropertyName == "Input_Use")
                Update_Version();
        }

        void Update_Version()
        {
            // Normal mode disables the selector and requires no choice. Otherwise the selector is
            // enabled unless the input is X1, and a selection is flagged as needed while Input_Use
            // is still None.
            if (Input.Mode == ClockConfigMode.Normal)
            {
                IsEnabled = false;
                Input_Needed = false;
            }
            else
            {
                IsEnabled = !Only_X1_Can_Be_PLLSource;
                Input_Needed = Input.Input_Use == Si5332UseType.None;
            }
                

            Refresh_Caption();
        }
        
        #region EnumRadioEditControl overrides
        protected override String Caption_No_Selection(Si5332UseType value)
        {
            // Shows "N/a" when unbound or in Normal mode; otherwise prompts for a choice.
            if (Input == null || Input.Mode == ClockConfigMode.Normal)
                return "N/a";

            return "<Click to select>";
        }
        protected override IEnumerable<Si5332UseType> Values()
        {
            yield return Si5332UseType.Dedicated ;
            // The name is compared case-insensitively, so "X1" also stops after Dedicated.
            if (Input != null && Input.Name.ToLower() == "x1")
                yield break;
            yield return Si5332UseType.NSync ;
            yield return Si5332UseType.NSync_FanIn ;
        }

        protected override String Value_Caption(Si5332UseType mode)
        {
            if (mode == Si5332UseType.Dedicated) return "Dedicated";
            if (mode == Si5332UseType.NSync) return "To FINC0/Group0 (using NSync/FSync)";
            if (mode == Si5332UseType.NSync_FanIn) return "To FINC0/Group1 (using FanIn/FSync)";
            // Any value without a caption here, including None, gets an empty string.
            return "";
        }
        protected override String Value_Label1(Si5332UseType mode)
        {
            if (mode == Si5332UseType.Dedicated) return "Connect Si5332 CLKn pin to one of CKO0/CKO1/CKO2/CKO3;";
            if (mode == Si5332UseType.NSync) return "Connect Si5332 FINC0 to a CKOn as a frame/reset input;";
            if (mode == Si5332UseType.NSync_FanIn) return "Connect Si5332 FINC0 to another Si5332 as a data/clock input;";
            return "";
        }

        protected override String Value_Label2(Si5332UseType mode)
        {
            return "";
        }
        #endregion

        #region IBindClock Members

        /// <summary>
        /// The getter reads this.Tag and the setter writes base.Tag.
        /// </summary>
        Object IBindClock<Si5332Design>.Tag { get { return this.Tag; } set { base.Tag = value; } }

        #endregion        
    }

    /// <summary>
    /// Selects an input's Clock_Input_Type. The offered types depend on whether the design has an
    /// embedded crystal.
    /// </summary>
    public class Clock_Input_Type_RadioEditControl : EnumRadioPopupEditControl2<Si5332ClockInputType>
    {
        /// <summary>
        /// Keeps the first input passed to Bind_Input. Later calls ignore their argument and rebind
        /// to that first input.
        /// </summary>
        bool Bind_Once;
        Object Cached_Bind;
        String Cached_Binded_Field;
        Si5332ClockInputConfig Input;

        public Clock_Input_Type_RadioEditControl()
        {
            Bind_Once = true;
            Popup_Width = 300;
        }

        public void Bind_Input(Si5332ClockInputConfig input)
        {
            if (Bind_Once)
            {
                Input = input;
                Bind_Once = false;
            }
            Bind(Input, "Clock_Input_Type");
        }

        #region EnumRadioEditControl overrides
        protected override IEnumerable<Si5332ClockInputType> Values()
        {
            // With an embedded crystal the options are the default jitter-attenuator mode and
            // Disabled. Without one they are Crystal, Isolated Divider Mode and Disabled.
            if (Input != null && Input.Design.Meta.Is_Embedded_Crystal)
                yield return Si5332ClockInputType.JitterAttenuator_Enabled_Default;
            else
            {
                yield return Si5332ClockInputType.Crystal;
                yield return Si5332ClockInputType.IsolatedDividerMode;
            }
            yield return Si5332ClockInputType.JitterAttenuator_Disabled;
        }
        protected override String Value_Caption(Si5332ClockInputType input_type)
        {
            // Each value returned by Values needs a case in all three switches, otherwise showing
            // it throws ArgumentException.
            switch (input_type)
            {
                case Si5332ClockInputType.JitterAttenuator_Disabled: return "Jitter Attenuator Disabled";
                case Si5332ClockInputType.Crystal: return "On-Die Oscillator";
                case Si5332ClockInputType.JitterAttenuator_Enabled_Default: return "Jitter Attenuator Enabled (Default Mode)";
                case Si5332ClockInputType.IsolatedDividerMode: return "Jitter Attenuator Enabled (Isolated Divider Mode)";
                default: throw new ArgumentException("Shoudl not happen! DONT put text in the popup menu item without changing this code, - or else you may be eligbel to get (unkown) texts in popup menu");
            }
        }
        protected override String Value_Label1(Si5332ClockInputType input_type)
        {
            switch (input_type)
            {
                case Si5332ClockInputType.JitterAttenuator_Disabled: return "Non-Tunable Oscillator";
                case Si5332ClockInputType.Crystal: return "On-Die Oscillator";
                case Si5332ClockInputType.JitterAttenuator_Enabled_Default: return "Crystal";
                case Si5332ClockInputType.IsolatedDividerMode: return "Jitter Attenuator Enabled (Isolated Divider Mode)";
                default: throw new ArgumentException("Shoudl not happen! DONT put text in the popup menu item without changing this code, - or else you may be eligbel to get (unkown) texts in popup menu");
            }
        }
        protected override String Value_Label2(Si5332ClockInputType input_type)
        {
            switch (input_type)
            {
                case Si5332ClockInputType.JitterAttenuator_Disabled: return "Use as pass-through";
                case Si5332ClockInputType.Crystal: return "Generate low jitter output clocks";
                case Si5332ClockInputType.JitterAttenuator_Enabled_Default: return "Filter noisy clock to reduce output jitter";
                case Si5332ClockInputType.IsolatedDividerMode: return "Filter noisy clock for high-speed divided-only outputs";
                default: throw new ArgumentException("Shoudl not happen! DONT put text in the popup menu item without changing this code, - or else you may be eligbel to get (unkown) texts in popup menu");
            }
        }
        #endregion
    }

    /// <summary>
    /// Chooses the design's PLL_Source from the names of inputs that are in PLL_Input mode and can
    /// be a PLL source.
    /// </summary>
    class Input_PLLSource_ComboEditControl : ComboEditControl<String>
    {
        const String CAPTION_NA = "N/a";

        Si5332Design Design;

        public Input_PLLSource_ComboEditControl()
        {
            // With Always_NA false, the empty and none captions read "<No Item>"; with it true,
            // they read Caption_NA.
            Always_NA = false;
            Caption_NA = CAPTION_NA;
        }

        bool always_na;
        public bool Always_NA
        {
            get { return always_na; }
            set { always_na = value; }
        }
        
        String caption_na;
        public String Caption_NA 
        {
            get { return caption_na; }
            set { caption_na = value; }
        }

        public void Bind(Si5332Design design)
        {
            Design = design;

            Update_Choices();
            Update_Version();

            // Only inputs present at bind time are watched. A change of Mode or Input_Use on any
            // of them rebuilds the choice list.
            foreach (Si5332ClockInputConfig input in Design.Config.Inputs)
                WeakHandlers.Add_PropertyChanged_Weak_Handler(input, Inputs_PropertyChanged);
        }

        public void Refresh()
        {
            // Re-evaluates the caption shown when no item is selected.
            Refresh_No_Item_Caption();
        }

        void Inputs_PropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == ClockConfig.Mode_Key || args.PropertyName == "Input_Use")
            {
                Update_Choices();
                Update_Version();
            }
        }
        
        protected override String Caption_For_Empty(ComboEditCaptionMode mode)
        {
            return Always_NA ? Caption_NA : "<No Item>";
        }

        protected override String Caption_For_None(ComboEditCaptionMode mode)
        {
            return Always_NA ? Caption_NA : "<No Item>";
        }

        void Update_Version()
        {
        }
        
        void Update_Choices()
        {
            // The query below is deferred, so the choices are evaluated at this moment from the
            // current input states.
            String[] choices = Valid_PLLSource_Choices.ToArray();
            // Rebinds Config.Misc.PLL_Source with the fresh choice array on every update.
            Bind(Design.Config.Misc, "PLL_Source", choices, false, false);
        }

        IEnumerable<String> Valid_PLLSource_Choices
        {
            get
            {
                // For example, if only X1 is in PLL_Input mode and can be a PLL source, the only
                // choice is "X1".
                return (from input in Design.Config.Inputs.Items
                        where input.Mode == ClockConfigMode.PLL_Input
                        && input.Can_Be_PLL_Source
                        select input.Name);
            }
        }
        
        protected override string Caption_Fixed(ComboEditCaptionMode mode, string item)
        {
            String caption = item;
            // Maps three internal source codes to display text; any other item is shown unchanged.
            if (caption == "Invalid_PLL_Source")
                caption = "Invalid PLL Source";
            else if (caption == "Valid_PLLX_PLLSource")
                caption = "PLLX";
            else if (caption == "Valid_XA_XB_PLLSource")
                caption = "XA/XB";
            else
                caption = item;

            return caption;
        }

    }

}
