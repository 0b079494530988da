/*
 * A grid that shows and edits a clock's frequency by switching among three child editors, chosen
 * by the clock's edit mode and the control's enabled state. Bind stores the clock, classifies it
 * as input, output or unknown, subscribes to its property changes and calls Adjust_Controls.
 * Adjust_Controls runs again on a mode-property change, an enabled change, a new disabled caption,
 * and at design time on load. Each child editor is created the first time its mode is needed and
 * then kept, so later switches only change visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.WPF.Controls;
using MultiLineText = A.MultiLineText;


namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class ClockFrequencyControl : Grid, IBindClock, IBindClock<ISingleDeviceDesign>
    {
        /// <summary>
        /// Text to show when the control is disabled. If the Clock's Edit Mode is "constant", this
        /// property is ignored and the constant frequency value is displayed instead.
        /// </summary>
        public static DependencyProperty Caption_Disabled_Property = DependencyProperty.Register("Caption_Disabled", typeof(string), typeof(ClockFrequencyControl), new FrameworkPropertyMetadata(null));

        public ISingleDeviceDesign Design { get; private set; }

        public ClockFrequencyControl()
        {
            this.Height = 24;
            this.IsEnabledChanged += ClockFrequencyControl_IsEnabledChanged;
            this.Loaded += ClockFrequencyControl_Loaded;
        }

        private void ClockFrequencyControl_Loaded(object sender, RoutedEventArgs e)
        {
            // At design time no clock is bound, so Edit_Mode gives SpecialDisabled and only the
            // caption combo is built.
            if (UIUtils.Is_Design_Time(this))
            {
                Adjust_Controls();
            }
        }

        private void ClockFrequencyControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Nothing is adjusted before Bind; Bind itself calls Adjust_Controls once a clock is
            // set.
            if (Clock != null)
            {
                Adjust_Controls();
            }
        }

        /// <summary>
        /// Custom text to display when the control is disabled. If the Clock's Edit_Mode property
        /// is set to Constant, this is ignored and the clock frequency is displayed when disabled.
        /// </summary>
        [System.ComponentModel.Category("ValmeRix")]
        [System.ComponentModel.Description("Custom text to display when the control is disabled. If the Clock's Edit_Mode property is set to Constant, this is ignored and the clock frequency is displayed when disabled.")]
        public string Caption_Disabled
        {
            get { return (string)this.GetValue(Caption_Disabled_Property); }
            set
            {
                this.SetValue(Caption_Disabled_Property, value);
                if (Clock != null)
                {
                    Adjust_Controls();
                }
            }
        }

        protected ClockType Clock_Type { get; private set; }
        protected IClock Clock { get; private set; }
        protected enum EditMode { FixedCombo, AnyPopupEdit, SpecialDisabled, ShowFrequencyDisabled }
        /// <summary>
        /// A null clock yields SpecialDisabled. So does a disabled control with a non-empty
        /// Caption_Disabled, and this check comes before the clock's own edit mode is read.
        /// Otherwise Expression maps to AnyPopupEdit, FixedList to FixedCombo and Constant to
        /// ShowFrequencyDisabled. Any other ClockEditMode throws, and the code assumes every bound
        /// clock implements IClockFrequency.
        /// </summary>
        protected EditMode Edit_Mode => Clock is null ? EditMode.SpecialDisabled : 
            !IsEnabled  && !string.IsNullOrEmpty(Caption_Disabled) ? EditMode.SpecialDisabled :            
            ((IClockFrequency)Clock).Edit_Mode switch
            {
                ClockEditMode.Expression         => EditMode.AnyPopupEdit,
                ClockEditMode.FixedList => EditMode.FixedCombo,
                ClockEditMode.Constant          => EditMode.ShowFrequencyDisabled,
                _                               => throw new Exception("unsupported")
            };
        protected IClockConfig Clock_Config => Clock as IClockConfig;

        /// <summary>
        /// Null when the bound clock does not implement the interface; the same holds for
        /// Clock_As_Input and Clock_Config.
        /// </summary>
        protected IDesignClockOutputConfig Clock_As_Output => Clock as IDesignClockOutputConfig;
        protected IDesignClockInputConfig Clock_As_Input => Clock as IDesignClockInputConfig;


        public virtual void Bind(ISingleDeviceDesign design, IClock clock)
        {
            // A null clock is rejected before any field changes, so Clock and Design keep their
            // earlier values.
            if (clock == null) throw new ArgumentNullException("You cannot bind to a null clock!");
            Clock = clock;
            Design = design;
            // The input interface is tested first, so a clock implementing both interfaces is
            // classed as Input.
            if (Clock is IDesignClockInputConfig)
                Clock_Type = ClockType.Input;
            else if (Clock is IDesignClockOutputConfig)
                Clock_Type = ClockType.Output;
            else
                Clock_Type = ClockType.Unknown;
            ((A.IWeakPropertyChanged)Clock).Add_PropertyChanged_Weak_Handler(Data_PropertyChanged);
            Bind_State = new MultiLineText();

            Adjust_Controls();
        }
        /// <summary>
        /// Automatically determines if this clock is an input or output clock.
        /// </summary>
        public void Bind(ISingleDeviceDesign design, string clock_name)
        {
            // An unknown name throws ArgumentException, whereas ClockConfigModeControl hides
            // itself for an unknown name.
            var c = design.Meta.Input_Or_Output(clock_name);
            if (c == null) throw new ArgumentException(clock_name + " is neither an inut nor output clock!");
            Bind(design, (IClock)c);
        }
        void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the mode property re-runs the mode switch. Every property name, the
            // mode included, is then passed to Clock_Property_Changed.
            if (e.PropertyName == ClockConfig.Mode_Key)
            {
                Adjust_Controls();
            }
            Clock_Property_Changed(e.PropertyName);
        }
        /// <summary>
        /// Hook for subclasses; it is called after any adjustment caused by a mode change.
        /// </summary>
        protected virtual void Clock_Property_Changed(string property_name)
        {
        }
        /// <summary>
        /// Editing needs the clock to report it is ready for frequency entry and its edit mode to
        /// be something other than Constant. Adjust_Controls consults this only in FixedCombo mode.
        /// </summary>
        protected virtual bool Allow_Edit() => ((IClockFrequency)Clock).Is_Ready_For_Frequency_Entry && ((IClockFrequency)Clock).Edit_Mode != ClockEditMode.Constant;

        protected void Enable_Disable() => Adjust_Controls();
        /// <summary>
        /// Keeps only those fixed frequencies whose value, converted with RationalFraction.GA to a
        /// double, lies within one of the clock's frequency ranges according to
        /// Contains_Frequency_Mhz.
        /// </summary>
        protected virtual IEnumerable<RationalFraction> Fixed_Frequencies() => ((IClockFrequency)Clock).Fixed_Frequencies.Where(f => ((IClockFrequency)Clock).Frequency_Ranges().Contains_Frequency_Mhz((double)RationalFraction.GA(f)));

        /// <summary>
        /// These editors stay null until their mode first occurs and are then reused for the life
        /// of the control.
        /// </summary>
        protected ComboBoxEdit Combo_Special_Disabled;
        protected FrequencyTextEntryAndDisplayPopupEdit Freq_Popup_Edit;
        protected ClockFrequencyComboEditControl Combo_Frequency;
        private MultiLineText Bind_State;

        protected virtual void Adjust_Controls()
        {
            // The mode is read once, so the switch and the visibility pass below act on the same
            // mode even if the clock changes in between.
            var new_edit_mode = Edit_Mode;
            switch (new_edit_mode)
            {
                case EditMode.SpecialDisabled:
                    if (Combo_Special_Disabled == null)
                    {
                        Combo_Special_Disabled = new ComboBoxEdit();
                        Combo_Special_Disabled.IsEnabled = false;                        
                        Children.Add(Combo_Special_Disabled);
                    }
                    // The caption is refreshed on every adjustment, so a new Caption_Disabled
                    // value shows up immediately.
                    Combo_Special_Disabled.Text = Caption_Disabled;
                    break;
                case EditMode.AnyPopupEdit:
                case EditMode.ShowFrequencyDisabled:
                    if (Freq_Popup_Edit == null)
                    {
                        Freq_Popup_Edit = new FrequencyTextEntryAndDisplayPopupEdit()
                        {
                            Caption_Mode = FrequencyTextEntryAndDisplayPopupEdit.CaptionMode.EvaluatedOnly,
                        };
                        Children.Add(Freq_Popup_Edit);
                    }
                    // The popup is rebound on every adjustment, in both the editable Expression
                    // mode and the read-only Constant mode.
                    Freq_Popup_Edit.Bind((IClockFrequency)Clock);
                    break;
                case EditMode.FixedCombo:
                    if (Combo_Frequency == null)
                    {
                        Combo_Frequency = new ClockFrequencyComboEditControl()
                        {
                            Caption_None_Popup = "",
                            Decimal_Paces = 2,
                        };
                        var _junk = Children.Add(Combo_Frequency);
                    }
                    //If we are not in edit mode, the MAV or AAV option will show up as none selecte...that's OK.
                    Combo_Frequency.Auto_Set_Input_Needed  = true;
                    // The combo is rebound with a freshly filtered frequency list each time, so
                    // any change in ranges takes effect here.
                    Combo_Frequency.Bind(Clock, Fixed_Frequencies());
                    break;
                default:
                    break;
            }

            // Only the editor for the current mode is shown. Editors created for earlier modes
            // remain in Children but are hidden.
            if (Combo_Special_Disabled != null)
                Combo_Special_Disabled.SetVisible(new_edit_mode == EditMode.SpecialDisabled);
            if (Combo_Frequency != null)
                Combo_Frequency.SetVisible(new_edit_mode == EditMode.FixedCombo);
            if (Freq_Popup_Edit != null)
                Freq_Popup_Edit.SetVisible(new_edit_mode == EditMode.AnyPopupEdit || new_edit_mode == EditMode.ShowFrequencyDisabled);

            // In FixedCombo mode, the combo's enabled state follows Allow_Edit rather than the
            // grid's own IsEnabled. When editing is allowed, the combo selects the clock's current
            // frequency and shows "*?*" when nothing matches. Otherwise it clears the selection
            // and shows "*-*".
            if (new_edit_mode == EditMode.FixedCombo)
            {
                bool ev = Allow_Edit();
                if (ev)
                {
                    Combo_Frequency.Caption_None_Inline = "*?*";
                    Combo_Frequency.Select(((IClockFrequency)Clock).Frequency);
                }
                else
                {
                    Combo_Frequency.Caption_None_Inline = "*-*";
                    Combo_Frequency.Select(null);
                }
                Combo_Frequency.IsEnabled = ev;
            }
        }
        /// <summary>
        /// Explicit interface member that reads and writes the ordinary FrameworkElement Tag.
        /// </summary>
        object IBindClock<ISingleDeviceDesign>.Tag 
        { 
            get => Tag;
            set => Tag = value; 
        }
    }
}
