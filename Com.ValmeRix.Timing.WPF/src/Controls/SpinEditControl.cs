/*
 * Wraps a DevExpress SpinEdit so that a nullable double is stored in native units while the editor
 * shows that value divided by Scaler. A value set in code is rounded and written to the editor on
 * the UI thread. An edit by the user comes back through EditValueChanged, where it is multiplied
 * by Scaler, rounded, pushed to any bound member through the wrapper, and announced through
 * ValueUpdated. Spin clicks are intercepted and stepped by Increment or Resolution, and a step
 * that would leave the Minimum/Maximum bounds plays a beep instead. The validator enforces the
 * bounds and the null/NaN policy, and Input_Needed is raised while the value is empty and the
 * policy asks for input.
 */
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.Core;
using System.Windows.Input;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    [DefaultEvent("ValueUpdated")]
    public class SpinEditControl : UserControl, ISimpleBinding, INumericEditor, INumericControl, IInputNeeded
    { 
        public class EnterKeyPressedEventArgs : EventArgs { }
        public event EventHandler<EnterKeyPressedEventArgs> EnterKeyPressed;
        public event EventHandler<DoubleValueUpdatedEventArgs> ValueUpdated;

        /// <summary>
        /// The inner DevExpress editor, created and added as this control's content in the
        /// constructor. Its EditValue is in display units, that is, native units divided by Scaler.
        /// </summary>
        SpinEdit SiSpinEdit;
        static int Default_Decimal_Places;
        static string Default_Null_Text;
        /// <summary>
        /// The last input the validator saw, in native units. In_Bounds reads this field rather
        /// than Value. It keeps its old value when validation returns early or fails to convert the
        /// input.
        /// </summary>
        double validation_input;
        /// <summary>
        /// The backing store for Value, in native units. Null means no value; NaN is kept as NaN
        /// but shown as an empty editor.
        /// </summary>
        double? value;
        /// <summary>
        /// While this is above zero, change notifications from the bound member are ignored. This
        /// stops the value this control just pushed from echoing back into Value.
        /// </summary>
        int suppress_data_change_callback;
        /// <summary>
        /// Null until Bind is called, and set back to null by Unbind. Every use checks it for null,
        /// except the read in RefreshValueFromMember, which is inside a try.
        /// </summary>
        Emily_Bind_Wrapper wrapper;
        /// <summary>
        /// The value last announced through ValueUpdated, used to skip announcing the same value
        /// twice in a row.
        /// </summary>
        double? last_onvalueupdated_value;
        public SpinEditControl()
        {
            SiSpinEdit = new SpinEdit();
            AddChild(SiSpinEdit);
            FontSize = UIConfig.Text_Font_Size;
            Height = 25;
            SiSpinEdit.ValidateOnTextInput = true;
            // The second assignment is the one that takes effect, so validation is not run on each
            // keystroke.
            SiSpinEdit.ValidateOnTextInput = false;
            // The Decimal_Places callback fires only when the value changes, so the format for the
            // default of -1 is applied here.
            Apply_Decimal_Places_Format();
            SiSpinEdit.AllowNullInput = true;
            SiSpinEdit.EditValueType = typeof(double);
            // This handler marks each spin as handled, so the editor's own stepping is replaced by
            // Compute_Spin.
            SiSpinEdit.Spin += new SpinEventHandler(SiSpinEdit_Spin);
            SiSpinEdit.Validate += new DevExpress.Xpf.Editors.Validation.ValidateEventHandler(SiSpinEdit_Validate);
            SiSpinEdit.CustomDisplayText += new CustomDisplayTextEventHandler(SiSpinEdit_CustomDisplayText);
            SiSpinEdit.KeyUp += new KeyEventHandler(Spin_Edit_KeyUp);
            SiSpinEdit.EditValueChanged += new EditValueChangedEventHandler(SiSpinEdit_EditValueChanged);
            SiSpinEdit.LostFocus += new RoutedEventHandler(SiSpinEdit_LostFocus);
            // At this point value is null, so with the default TriggerNeedsInput policy the
            // control starts with Input_Needed set.
            Update_Input_Needed();
        }

        /// <summary>
        /// The default is -1. The callback rebuilds the editor's mask and display format on each
        /// change.
        /// </summary>
        public static DependencyProperty Decimal_Places_Property = DependencyProperty.Register("Decimal_Places", typeof(int), typeof(SpinEditControl), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.None,
            (DependencyObject bindable, DependencyPropertyChangedEventArgs e) => { ((SpinEditControl)bindable).On_Decimal_Places_Changed(e); }));
        [Category("ValmeRix"),Description("Number of decimal places to show. -1 means show as many as needed.")]
        public int Decimal_Places
        {
            get
            {
                return (int)this.GetValue(Decimal_Places_Property);               
            }
            set
            {
                this.SetValue(Decimal_Places_Property, value);
            }
        }

        public static DependencyProperty Null_Text_Property = DependencyProperty.Register("Null_Text", typeof(string), typeof(SpinEditControl), new FrameworkPropertyMetadata(""));
        [Category("ValmeRix"),Description("Text to display if the value is null or NaN")]
        public string Null_Text
        {
            get
            {
                return (string)this.GetValue(Null_Text_Property);
            }
            set
            {
                this.SetValue(Null_Text_Property, value);
            }
        }

        /// <summary>
        /// The step per spin, in native units, since it is added after the value is multiplied back
        /// by Scaler. With the default of 0 and no Resolution, a spin only re-rounds the value.
        /// </summary>
        public static DependencyProperty Increment_Property = DependencyProperty.Register("Increment", typeof(double), typeof(SpinEditControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None));
        [Description("Spin up/down value. See Resolution for alternative."),Category("ValmeRix")]
        public double Increment
        {
            get
            {
                return (double)this.GetValue(Increment_Property);
            }
            set
            {
                this.SetValue(Increment_Property, value);
            }
        }

        /// <summary>
        /// The change callback does nothing; a new Resolution is read at the next spin or rounding.
        /// </summary>
        public static DependencyProperty Resolution_Property = DependencyProperty.Register("Resolution", typeof(double), typeof(SpinEditControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None,
            (DependencyObject bindable, DependencyPropertyChangedEventArgs e) => { ((SpinEditControl)bindable).On_Resolution_Changed(e); }));
        /// <summary>An alternative to using increment. For example, if you specify 5 Hz resolution, then spinning down from a value of 197 will result in 195 (197 / 5 = 39.4; floor is 39 (Math.Floor); 39 * 5 = 195).  Similar for spinning up.</summary>
        [Description("Alternative to Increment. See code comment for details."), Category("ValmeRix")]
        public double Resolution
        {
            get
            {
                return (double)this.GetValue(Resolution_Property);
            }
            set
            {
                this.SetValue(Resolution_Property, value);
            }
        }

        /// <summary>
        /// Changing either bound revalidates the editor, so a bounds error appears or clears at
        /// once.
        /// </summary>
        public static DependencyProperty Minimum_Property = DependencyProperty.Register("Minimum", typeof(double), typeof(SpinEditControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None,
                (DependencyObject bindable, DependencyPropertyChangedEventArgs e) => { ((SpinEditControl)bindable).On_Minimum_Maximum_Changed(e); }));
        [Description("A minimum value to enforce. Set this and Maximum to 0 to disable. Use this instead of DevEx MinValue."), Category("ValmeRix")]
        public double Minimum
        {
            get
            {
                return (double)this.GetValue(Minimum_Property);
            }
            set
            {
                this.SetValue(Minimum_Property, value);
            }
        }

        public static DependencyProperty Maximum_Property = DependencyProperty.Register("Maximum", typeof(double), typeof(SpinEditControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None,
                (DependencyObject bindable, DependencyPropertyChangedEventArgs e) => { ((SpinEditControl)bindable).On_Minimum_Maximum_Changed(e); }));
        [Description("A maximum value to enforce. Set this and Minimum to 0 to disable. Use this instead of DevEx MaxValue."), Category("ValmeRix")]
        public double Maximum
        {
            get
            {
                return (double)this.GetValue(Maximum_Property);
            }
            set
            {
                this.SetValue(Maximum_Property, value);
            }
        }

        /// <summary>
        /// The bounds count as active when either one is nonzero. For example, Minimum 0 with
        /// Maximum 10 still enforces 0 to 10.
        /// </summary>
        public bool Has_Bounds => Minimum != 0 || Maximum != 0;
        /// <summary>
        /// Because this reads validation_input, it describes the last validated input, which can
        /// differ from the current Value.
        /// </summary>
        public bool In_Bounds => Has_Bounds == false || (validation_input >= Minimum && validation_input <= Maximum);
        /// <summary>The value as a whole number, as markup sets it.</summary>
        public int Number { get => (int)(Value ?? 0); set => Value = value; }
        /// <summary>
        /// All work runs inside the synchronous UI-thread call. A null value clears both the field
        /// and the editor. NaN is stored but shown as an empty editor. Any other value is rounded
        /// and then divided by Scaler through decimal, so 2500000 with Scaler 1e6 becomes an
        /// EditValue of exactly 2.5.
        /// </summary>
        public virtual double? Value
        {
            get
            {
                return value;
            }
            set
            {
                // Do not call any member controls directly in here! It will cause deadlock.
                // Rather, do that within the code within UIUtils.Run_On_UI_Thread_Sync's lambda.
                // This is because it will need to run on the UI thread and call GetControl at the same time on the main thread.
                UIUtils.Run_On_UI_Thread_Sync(() =>
                {
                    if (value == null)
                    {
                        this.value = null;
                        SiSpinEdit.EditValue = null;                       
                    }
                    else if (double.IsNaN((double)value))
                    {
                        this.value = value;
                        SiSpinEdit.EditValue = null;
                    }
                    else
                    {
                        this.value = RoundValueBeingSetProgramatically((double)value);
                        // Casting a double to decimal throws OverflowException when the value is
                        // infinite or beyond decimal's range, so such a value cannot be set here.
                        SiSpinEdit.EditValue = (double)((decimal)this.value / (decimal)Scaler);
                    }
                    // The enabled state is recomputed after every assignment, because it depends
                    // on whether Value is null.
                    On_Disable_When_Value_Is_Null();
                });                
            } 
        }

        double? INumericControl.Value_Double { get => Value; set => Value = value; }

        bool INumericControl.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }

        /// <summary>Use increment. If resolution is specified, use that instead.</summary>
        public double? Compute_Spin(bool is_spin_up)
        {
            double new_val;
            // If value is currently not set to something, or is out of bounds, go to min or max
            if (Value == null || In_Bounds == false)
            {
                // A null value, or one the last validation found out of range, jumps to a bound
                // instead of stepping: spin up goes to Minimum and spin down goes to Maximum. With
                // no bounds, it jumps to 0.
                if (Has_Bounds)
                {
                    return is_spin_up ? Minimum : Maximum;
                }
                else
                {
                    return 0;
                }
            }
            new_val = (double)Value;
            // When Resolution is positive it takes over entirely, and Increment and Decimal_Places
            // are ignored.
            if (Resolution > 0)
            {
                new_val = Utilities.Adjust_Rounding_Up_or_Down(new_val, Resolution, is_spin_up);
            }
            else
            {
                // The value is snapped to the shown decimals in display units before stepping and
                // again after. For example, 1234560 with Scaler 1e6 and 2 places becomes 1230000;
                // Increment 10000 then gives 1240000, which is unchanged by the second rounding.
                if (Decimal_Places >= 0)
                {
                    new_val = Math.Round(new_val / Scaler, Decimal_Places) * Scaler;
                }

                if (is_spin_up)
                {
                    new_val = new_val + Increment;
                }
                else
                {
                    new_val = new_val - Increment;
                }
                if (Decimal_Places >= 0)
                {
                    new_val = Math.Round(new_val / Scaler, Decimal_Places) * Scaler;                    
                }
                else
                {
                    // With Decimal_Places negative, the stepped value is passed through
                    // Utilities.Round_To_Sig_Digits instead of being rounded to a fixed number of
                    // places.
                    new_val = Utilities.Round_To_Sig_Digits(new_val);
                }
            }
            // A step past either bound is refused rather than clamped. Do_Spin turns the null into
            // a beep.
            if (Has_Bounds && (new_val > Maximum || new_val < Minimum))
            {
                return null;
            }
            return new_val;            
        }

        /// <summary>
        /// The result is written to the editor in display units rather than to Value. The native
        /// value is then derived back in the EditValueChanged handler, as with a user edit.
        /// </summary>
        public void Do_Spin(bool is_spin_up)
        {
            double? new_val = Compute_Spin(is_spin_up);
            if (new_val == null)
            {
                SystemSounds.Exclamation.Play();
            }
            else
            {
                SiSpinEdit.EditValue = ((double)new_val) / Scaler;
            }
        }

        public void Do_Spin_Up()
        {
            Do_Spin(true);
        }

        public void Do_Spin_Down()
        {
            Do_Spin(false);
        }

        protected void On_Minimum_Maximum_Changed(DependencyPropertyChangedEventArgs e)
        {
            SiSpinEdit.DoValidate();
        }
 
        private void SiSpinEdit_Spin(object sender, SpinEventArgs e)
        {
            // Marking the event handled keeps the editor from applying its own step on top of
            // Do_Spin.
            e.Handled = true;
            Do_Spin(e.IsSpinUp);
        }

        /// <summary>This method is intended to be overridden by descendants.</summary>
        protected virtual void Custom_Validate(double last_validation_input, ValidationEventArgs e)
        {
        }

        /// <summary>
        /// A null or NaN input passes (the handler returns early) unless the policy is
        /// TriggerValidationError. In that case a null input makes the cast below throw, and it is
        /// reported like text that could not be read as a number. The early return also skips
        /// Custom_Validate.
        /// </summary>
        private void SiSpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            bool hadException = false;
            try
            {
                if (e.Value == null || double.IsNaN((double)e.Value) == true)
                {
                    if (this.Null_NaN_Value_Handling != NullNaNValueHandling.TriggerValidationError)
                        return;
                }
                // This check is done whether we are empty or not, so that we can properly validate a string typed into the box.
                validation_input = RoundValueBeingSetProgramatically((double)((double)e.Value * Scaler));                
            }
            catch
            {
                hadException = true;
                // Will be null / NaN when not set.             
            }
            if (Has_Bounds && (hadException == true || validation_input < Minimum || validation_input > Maximum))
            {
                e.IsValid = false;
                // The bounds in the message are converted to display units. For example, a Minimum
                // of 1e6 with Scaler 1e6 appears as 1.
                e.ErrorContent = "Value must be between " + ConvertHardValueToDisplayHardString(Minimum) + " and " + ConvertHardValueToDisplayHardString(Maximum) + ".";
            }
            else if (hadException == true)
            {
                e.IsValid = false;
                e.ErrorContent = "Value not a recognized number.";
            }
            // After a failed conversion, validation_input still holds the previous input, and that
            // is what descendants receive here.
            Custom_Validate(validation_input, e);
        }

        /// <summary>
        /// The shown text is built from the stored native value rather than the typed text. It is
        /// divided by Scaler and formatted with Decimal_Places, and Null_Text is handed over for
        /// the null case.
        /// </summary>
        private void SiSpinEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            e.DisplayText = ConvertHardValueToDisplayHardString(value);
            e.Handled = true;
        }

        private void SiSpinEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // This is done so that value_double member not updated when we're the ones that are updating the member, so we don't get into an infinite loop.
            this.suppress_data_change_callback++;
            // This writes the field, not the Value setter, so the editor is not written back to
            // from inside its own change event.
            value = RoundValueBeingRead((double?)e.NewValue * Scaler);
            if (wrapper != null)
            {
                // A null value is sent as NaN when the bound property is a plain double, which
                // cannot hold null. Other property types receive the null itself.
                if (Value == null)
                {
                    if (wrapper.Property_Type == typeof(double))
                        wrapper.Set_With_Catch(double.NaN);
                    else
                        wrapper.Set_With_Catch(Value);
                }
                else
                    wrapper.Set_With_Catch(Value);
            }
            this.suppress_data_change_callback--;

            // This runs after the counter is released, so handlers of ValueUpdated can change the
            // bound member and have that change picked up.
            OnValueUpdated();

        }

        private void Spin_Edit_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape triggers a validation, so the error state is refreshed against whatever
                // the editor now holds.
                SiSpinEdit.DoValidate();
            }
        }

        private void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change notification that arrives while this control is pushing its own value is
            // ignored. Any other change reloads Value from the member.
            if (suppress_data_change_callback == 0)
                RefreshValueFromMember();
        }

        public bool Input_Needed
        {
            get
            {
                // The flag is stored as an attached property on the inner editor, not on this
                // control.
                return UIElementDepProps.GetInput_Needed(this.SiSpinEdit);
            }
            set
            {
                UIElementDepProps.SetInput_Needed(this.SiSpinEdit, value);
            }
        }

        private void SiSpinEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // a redundant call; seems to help.          
            SiSpinEdit.EditValue = Value / Scaler;
        }

        /// <summary>
        /// The default is true. When false, values set in code and typed input bypass
        /// RoundValueBeingRead.
        /// </summary>
        public static DependencyProperty Round_When_Value_Set_Programatically_Property = DependencyProperty.Register("Round_When_Value_Set", typeof(bool), typeof(SpinEditControl), new FrameworkPropertyMetadata(true));
        [Description("When you set Value_Double in code behind or the user makes an edit, whether to round the value and also force to any Increment/Resolution that is configured, same as if you had typed it in."), Category("ValmeRix")]
        public bool Round_When_Value_Set
        {
            get
            {
                return (bool)GetValue(Round_When_Value_Set_Programatically_Property);
            }
            set
            {
                SetValue(Round_When_Value_Set_Programatically_Property, value);
            }
        }

        /// <summary>
        /// The default is 1, which means no scaling. The change callback is empty, so the editor
        /// keeps its old EditValue until Value is set again.
        /// </summary>
        public static DependencyProperty Scaler_Property = DependencyProperty.Register("Scaler", typeof(double), typeof(SpinEditControl), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.None,
            (DependencyObject bindable, DependencyPropertyChangedEventArgs e) => { ((SpinEditControl)bindable).On_Scaler_Changed(e); }));
        [Category("ValmeRix"), Description("This handles situations where you store a number in native units but want to display it as something else, such as MHz. You set this to a number you want to divide by before display and multiply by whatever user types in before storing/returning. So 1e6 for MHz.")]
        public double Scaler
        {
            get
            {
                return (double)GetValue(Scaler_Property);
            }
            set
            {
                SetValue(Scaler_Property, value);
            }
        }

        /// <summary>
        /// Each change recomputes whether the inner editor is enabled.
        /// </summary>
        public static DependencyProperty Disable_When_Value_Is_Null_Property = DependencyProperty.Register("Disable_When_Value_Is_Null", typeof(bool), typeof(SpinEditControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
            (DependencyObject bindable, DependencyPropertyChangedEventArgs e) => { ((SpinEditControl)bindable).On_Disable_When_Value_Is_Null_Changed(e); }));
        [Category("ValmeRix"), Description("This is useful in cases where your spin edit must first be set to some value before you want the user to make an edit. The spinedit will be disabled until it is set to non-null value programatically.")]
        public bool Disable_When_Value_Is_Null
        {
            get
            {
                return (bool)GetValue(Disable_When_Value_Is_Null_Property);
            }
            set
            {
                SetValue(Disable_When_Value_Is_Null_Property, value);
            }
        }
       
        protected void On_Resolution_Changed(DependencyPropertyChangedEventArgs e)
        {
           
        }

        protected void On_Decimal_Places_Changed(DependencyPropertyChangedEventArgs e)
        {
            Apply_Decimal_Places_Format();
        }

        private void Apply_Decimal_Places_Format()
        {
            // Decimal_Places 0 uses the Default_Decimal_Places mask and format. Any other value
            // clears the mask and uses the "f" format with that count; -1 leaves the format empty,
            // so a number shows as many digits as it needs.
            if (Decimal_Places == 0)
            {
                this.SiSpinEdit.Mask = Default_Decimal_Places.ToString();
                this.SiSpinEdit.DisplayFormatString = Default_Decimal_Places.ToString();
            }
            else
            {
                this.SiSpinEdit.Mask = string.Empty;
                this.SiSpinEdit.DisplayFormatString = Decimal_Places < 0 ? string.Empty : "f" + Decimal_Places.ToString();
            }
        }

        protected void On_Scaler_Changed(DependencyPropertyChangedEventArgs e)
        {
        }

        protected void On_Disable_When_Value_Is_Null_Changed(DependencyPropertyChangedEventArgs e)
        {
            On_Disable_When_Value_Is_Null();
        }

        /// <summary>
        /// Shared by the display text and the bounds error message. The native value is divided by
        /// Scaler before formatting; null stays null.
        /// </summary>
        private string ConvertHardValueToDisplayHardString(double? value)
        {
            return Nullables_Helper.ToString(value == null ? null : value / Scaler, Decimal_Places, Null_Text);
        }

        /// <summary>
        /// Any exception from the wrapper, including the case where no wrapper is bound, is
        /// swallowed and leaves Value null. The input-needed flag is then refreshed.
        /// </summary>
        private void RefreshValueFromMember()
        {
           try
            {
                this.Value = (double?)wrapper.Current_Value_To_double_Or_NaN_Or_Throw_Exc();
            }
            catch
            {
                this.Value = null;
            }
            Update_Input_Needed();
        }

        /// <summary>
        /// Resolution wins and rounds in native units without Scaler. Otherwise a positive
        /// Decimal_Places rounds in display units: 1234567 with Scaler 1000 and 2 places gives
        /// 1234.567, then 1234.57, then 1234570. A Decimal_Places of 0 or -1 leaves the value
        /// unrounded.
        /// </summary>
        private double? RoundValueBeingRead(double? value)
        {
            if (value == null)
                return value;
            if (this.Resolution > 0)
            {
                return Utilities.Round_To_Nearest_Multiple((double)value, Resolution);
            }
            else if (Decimal_Places > 0)
            {
                return (double)( (decimal)Utilities.Round(((double)value / (double)Scaler), Decimal_Places) * (decimal)Scaler);
            }
            else 
            {
                return value;
            }
        }

        private void On_Disable_When_Value_Is_Null()
        {
            // The editor stays enabled unless the feature is on and Value is null. A NaN value
            // counts as set and leaves it enabled.
            this.SiSpinEdit.IsEnabled = this.Disable_When_Value_Is_Null == false || this.Value != null ;
        }

        /// <summary>Used in conjunction with Increment, might alter results.</summary>
        private double RoundValueBeingSetProgramatically(double value)
        {
            if (Round_When_Value_Set == false)
                return value; 
            return (double)RoundValueBeingRead(value);
        }

        public void Bind(object obj, string property)
        {
            // Any earlier wrapper is replaced, and the member's current value is loaded at once.
            wrapper = new Emily_Bind_Wrapper(obj, property, Bound_Member_PropertyChanged);
            RefreshValueFromMember();
        }
      
        public void Bind(object obj, string property, MinMaxRange range)
        {
            // The range is applied before binding, so the first loaded value is validated against
            // the new bounds.
            Set_Range_And_Resolution(range); 
            Bind(obj, property);           
        }
 
        public void Unbind()
        {
            if (wrapper != null)
            {
               // Unbinding only releases the wrapper. The current Value stays as it is.
               wrapper.Dispose();
               wrapper = null;
            }
        }

        public void Set_Range_And_Resolution(MinMaxRange range) 
        { 
            // Each assignment fires its own revalidation, so a validation can run while the
            // minimum is new and the maximum is still old.
            Minimum = range.Minimum; 
            Maximum = range.Maximum; 
            Resolution = range.Resolution; 
        }

        public static DependencyProperty IsReadOnly_Property = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SpinEditControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
            (DependencyObject bindable, DependencyPropertyChangedEventArgs e) => { ((SpinEditControl)bindable).On_IsReadOnly_Changed(e); }));
        [Category("ValmeRix"), Description("When true, the spiner is selectable but not editable.")]
        public bool IsReadOnly
        {
            get
            {
                return (bool)GetValue(IsReadOnly_Property);
            }
            set
            {
                SetValue(IsReadOnly_Property, value);
            }
        }

        protected void On_IsReadOnly_Changed(DependencyPropertyChangedEventArgs e)
        {
            // The editor remains selectable but rejects edits.
            this.SiSpinEdit.IsReadOnly = IsReadOnly;
        }

        /// <summary>
        /// The default is TriggerNeedsInput, so an empty control is flagged as needing input but is
        /// not a validation error.
        /// </summary>
        public static DependencyProperty Null_NaN_Value_Handling_Property = DependencyProperty.Register("Null_NaN_Value_Handling", typeof(NullNaNValueHandling), typeof(SpinEditControl), new FrameworkPropertyMetadata(NullNaNValueHandling.TriggerNeedsInput, FrameworkPropertyMetadataOptions.None,
            (DependencyObject bindable, DependencyPropertyChangedEventArgs e) => { ((SpinEditControl)bindable).On_Null_NaN_Value_Handling_Changed(e); }));
        [Category("ValmeRix"), Description("What to do when the value is null or NaN.")]
        public NullNaNValueHandling Null_NaN_Value_Handling
        {
            get
            {
                return (NullNaNValueHandling)GetValue(Null_NaN_Value_Handling_Property);
            }
            set
            {
                SetValue(Null_NaN_Value_Handling_Property, value);
            }
        }
        /// <summary>
        /// Allow accepts an empty value silently. TriggerValidationError lets the validator reject
        /// a null input. TriggerNeedsInput sets Input_Needed while the value is null or NaN.
        /// </summary>
        public enum NullNaNValueHandling { Allow, TriggerValidationError, TriggerNeedsInput};
        protected void On_Null_NaN_Value_Handling_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Input_Needed();
        }

        private void Update_Input_Needed()
        {
            // This reads the field rather than Value, and treats NaN the same as null.
            bool new_val = (this.Null_NaN_Value_Handling == NullNaNValueHandling.TriggerNeedsInput && (this.value == null || double.IsNaN((double)this.value)));
            Input_Needed = new_val;
            // Revalidating here refreshes the editor's error state after the flag changes; the
            // returned result is not used.
            bool validated = this.SiSpinEdit.DoValidate();
        }

        protected virtual void OnValueUpdated()
        {
            // The comparison uses lifted double equality, so null equals null but NaN never equals
            // NaN. A repeated NaN is therefore announced again every time.
            if (this.Value == last_onvalueupdated_value)
                return;
            this.last_onvalueupdated_value = this.Value;
            if (this.ValueUpdated != null)
            {
                DoubleValueUpdatedEventArgs args = new DoubleValueUpdatedEventArgs(this.Value);
                this.ValueUpdated(this, args);
            }
            Update_Input_Needed();
        }

        protected virtual void OnEnterKeyPressed()
        {
            // The event is raised only when it has subscribers.
            if (EnterKeyPressed != null)
            {
                EnterKeyPressed(this, new EnterKeyPressedEventArgs());
            }
        }

        // The names the Si538x MCU loop panel sets in its markup: the bounds (Minimum, Maximum), and a
        // caption before the box and a unit after it.
        public double Min { get { return Minimum; } set { Minimum = value; } }
        public double Max { get { return Maximum; } set { Maximum = value; } }
        /// <summary>
        /// Stored only; nothing in this control reads Label or Suffix.
        /// </summary>
        public string Label { get; set; }
        public string Suffix { get; set; }
    }
}
