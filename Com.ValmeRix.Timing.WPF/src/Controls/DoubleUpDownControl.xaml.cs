/*
 * Wraps a spinner for nullable doubles that shows the stored value divided by Scaler and stores
 * what the user enters multiplied by Scaler, rounding to Decimal_Places when enabled. Values flow
 * both ways. Setting Value pushes the scaled number into the inner spinner. The spinner's
 * ValueChanged handler rebuilds Value, writes it to any property attached through Bind, and raises
 * ValueUpdated. A counter held around that write makes the bound property's change notification
 * skip reloading, while changes made elsewhere to the bound property are loaded back into Value;
 * Minimum and Maximum both zero mean unbounded.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Core.Helpers;
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using Free.Misc;
using Free.WPF;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// you can bind to e.g. double type, so underlying bound value could be double.NaN etc., or you can use Value_Double such that, again, you can have NaN or null
    /// </summary>
    [DefaultEvent("ValueUpdated")]
    public class DoubleUpDownControl : System.Windows.Controls.UserControl, ISimpleBinding, INumericEditor, INumericControl
    {
        /// <summary>
        /// The Xceed spinner that holds the displayed, scaled number; it is added as this control's
        /// child in the constructor.
        /// </summary>
        Xceed.Wpf.Toolkit.DoubleUpDown _InnerControl;
        /// <summary>
        /// Set by Bind and cleared by Unbind; while null, edits are not written anywhere and no
        /// outside change is loaded.
        /// </summary>
        PropertyPathTracker _Property_Tracker;
        /// <summary>
        /// Above zero only while Up_Down_ValueChanged writes to the bound property, so the
        /// notification caused by that write does not reload the display from the property being
        /// written.
        /// </summary>
        int _Disable_Set_From_Code_Counter = 0;

        public DoubleUpDownControl()
        {
            this.AddChild(_InnerControl = new Xceed.Wpf.Toolkit.DoubleUpDown());
            FontSize = UIConfig.Text_Font_Size;
            Height = 25;

            // Has to run after the inner spinner exists, since it writes the spinner's
            // FormatString.
            Setup_Format_String();

            _InnerControl.ValueChanged += Up_Down_ValueChanged;
            _InnerControl.LostFocus += SiSpinEdit_LostFocus;

            // Bindings keep Maximum, Minimum and Increment in step with the inner spinner. These
            // bounds are compared with the displayed, scaled value, not with Value. Minimum and
            // Maximum both zero pass the inner spinner its widest range, as that means no bounds.
            var x = _InnerControl.SetBinding(Xceed.Wpf.Toolkit.DoubleUpDown.MaximumProperty, Bounds_Binding(nameof(Maximum), double.MaxValue));

            _InnerControl.SetBinding(Xceed.Wpf.Toolkit.DoubleUpDown.MinimumProperty, Bounds_Binding(nameof(Minimum), double.MinValue));

            // TwoWay, so a change to Increment on either this control or the inner spinner reaches
            // the other.
            Binding binding = new Binding() { Source = this, Path = new PropertyPath(nameof(Increment)), Mode = BindingMode.TwoWay };
            _InnerControl.SetBinding(Xceed.Wpf.Toolkit.DoubleUpDown.IncrementProperty, binding);
        }

        /// <summary>
        /// Binds a bound of the inner spinner to this control's own, or to unbounded while
        /// Minimum and Maximum are both zero.
        /// </summary>
        MultiBinding Bounds_Binding(string bound, double unbounded)
        {
            var multi = new MultiBinding() { Converter = new Bounds_Converter(), ConverterParameter = unbounded };
            multi.Bindings.Add(new Binding(bound) { Source = this });
            multi.Bindings.Add(new Binding(nameof(Minimum)) { Source = this });
            multi.Bindings.Add(new Binding(nameof(Maximum)) { Source = this });
            return multi;
        }

        class Bounds_Converter : IMultiValueConverter
        {
            /// <summary>
            /// Values arrive in Bounds_Binding's order: the bound itself, then Minimum, then
            /// Maximum. Example: Minimum 0 and Maximum 0 give the inner Maximum double.MaxValue,
            /// while Minimum 0 and Maximum 10 pass 10 through unchanged.
            /// </summary>
            public object Convert(object[] values, Type target_type, object unbounded, CultureInfo culture) => (double)values[1] == 0 && (double)values[2] == 0 ? unbounded : values[0];
            /// <summary>
            /// Conversion runs one way only; any attempt to convert back throws.
            /// </summary>
            public object[] ConvertBack(object value, Type[] target_types, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }

        #region Format_String

        [Category("ValmeRix")]
        [Description("Number of decimal places to show. -1 means show as many as needed.")]

        public int Decimal_Places
        {
            get
            {
                return (int)GetValue(Decimal_Places_Property);
            }
            set
            {
                SetValue(Decimal_Places_Property, value);
            }
        }

        /// <summary>
        /// Default -1 gives general format "G"; Format_Value only rounds when this is above zero.
        /// </summary>
        public static DependencyProperty Decimal_Places_Property = DependencyProperty.Register("Decimal_Places", typeof(int), typeof(DoubleUpDownControl), new FrameworkPropertyMetadata(-1, (FrameworkPropertyMetadataOptions.None), (d, e) => ((DoubleUpDownControl)d).On_Decimal_Places_Changed(e)));
        #endregion
        #region Min_Max_Value

        static string Default_Null_Text = null;

        public static DependencyProperty Null_Text_Property = DependencyProperty.Register("Null_Text", typeof(string), typeof(DoubleUpDownControl),
            new FrameworkPropertyMetadata(Default_Null_Text));

        /// <summary>
        /// AddOwner reuses the inner spinner's property identifier and metadata, so this control's
        /// Increment, Minimum and Maximum start from the same defaults as the spinner's.
        /// </summary>
        public static readonly DependencyProperty Increment_Property =
    Xceed.Wpf.Toolkit.DoubleUpDown.IncrementProperty.AddOwner(typeof(DoubleUpDownControl));

        public static readonly DependencyProperty Minimum_Property =
    Xceed.Wpf.Toolkit.DoubleUpDown.MinimumProperty.AddOwner(typeof(DoubleUpDownControl));

        public static readonly DependencyProperty Maximum_Property =
            Xceed.Wpf.Toolkit.DoubleUpDown.MaximumProperty.AddOwner(typeof(DoubleUpDownControl));

        /// <summary>
        /// Defaults to true, so Value set from code and user edits both go through Format_Value
        /// unless this is turned off.
        /// </summary>
        public static DependencyProperty Round_When_Value_Set_Programatically_Property = DependencyProperty.Register(nameof(Round_When_Value_Set), typeof(bool),
    typeof(DoubleUpDownControl),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Defaults to 1.0, which displays Value unchanged.
        /// </summary>
        public static DependencyProperty Scaler_Property = DependencyProperty.Register(nameof(Scaler), typeof(double), typeof(DoubleUpDownControl),
    new FrameworkPropertyMetadata(1.0, (FrameworkPropertyMetadataOptions.None), (d, e) => ((DoubleUpDownControl)d).On_Scaler_Changed(e)));

        /// <summary>
        /// Default false keeps the spinner enabled whatever Value holds.
        /// </summary>
        public static DependencyProperty Disable_When_Value_Is_Null_Property = DependencyProperty.Register(nameof(Disable_When_Value_Is_Null), typeof(bool),
    typeof(DoubleUpDownControl), new FrameworkPropertyMetadata(false, (FrameworkPropertyMetadataOptions.None), (d, e) => ((DoubleUpDownControl)d).On_Disable_When_Value_Is_Null_Changed(e)));

        #endregion
        #region Events

        public class EnterKeyPressedEventArgs : EventArgs
        {
        }
        public event EventHandler<EnterKeyPressedEventArgs> EnterKeyPressed;

        public event EventHandler<DoubleValueUpdatedEventArgs> ValueUpdated;
        #endregion
        /// <summary>
        /// Both limits zero is the marker for no bounds; any other pair, even Minimum above
        /// Maximum, counts as bounded.
        /// </summary>
        public bool Has_Bounds => !(Minimum == 0 && Maximum == 0);

        /// <summary>
        /// Checks the inner spinner's displayed number, so with Scaler 1e6 and Maximum 10 a Value
        /// of 9e6, shown as 9, is in bounds. While bounded, a null display compares false and
        /// reports out of bounds.
        /// </summary>
        public bool In_Bounds
        {
            get
            {
                if (Has_Bounds)
                {
                    return (_InnerControl.Value >= Minimum) && (_InnerControl.Value <= Maximum);
                }
                else
                {
                    return true;
                }
            }

        }

        /// <summary>
        /// Backing store for Value in native, unscaled units; may hold null, NaN or a rounded
        /// number.
        /// </summary>
        double? _Value = null;
        public virtual double? Value
        {
            get => _Value;
            set
            {
                // Null and NaN both clear the spinner, but NaN is stored as it is, so Value reads
                // back NaN and, being non-null, leaves the spinner enabled.
                if (value == null || double.IsNaN((double)value))     // test cast operator
                {
                    _Value = value; _InnerControl.Value = null;
                }
                else
                {
                    // value is non-null

                    _Value = Round_If_Enabled((double)value);

                    _InnerControl.Value = _Value / Scaler;
                }


                Set_Control_Enable_State();
            }
        }

        /// <summary>
        /// Forwards to Value, so values set through the interface get the same NaN, rounding and
        /// scaling handling.
        /// </summary>
        double? INumericControl.Value_Double { get => Value; set => Value = value; }

        [Category("ValmeRix")]
        [Description("Text to display if the value is null or NaN")]
        public string Null_Text
        {
            get => (string)GetValue(Null_Text_Property);
            set => SetValue(Null_Text_Property, value);
        }

        #region Increment

        /// <summary>
        /// This determines spin value
        /// </summary>
        [Category("ValmeRix")]
        [Description("Spin up/down value. See Resolution for alternative.")]
        public double Increment
        {
            get { return (double)GetValue(Increment_Property); }
            set { SetValue(Increment_Property, value); }
        }
        #endregion
        #region Min/Max

        [Category("ValmeRix")]
        [Description("A minimum value to enforce. Set this and Maximum to 0 to disable. Use this instead of DevEx MinValue.")]
        public double Minimum
        {
            get { return (double)GetValue(Minimum_Property); }
            set { SetValue(Minimum_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("This is displayed in VS.NET property editor")]
        public double Maximum
        {
            get { return (double)GetValue(Maximum_Property); }
            set { SetValue(Maximum_Property, value); }
        }
        #endregion
        #region Misc

        [Description("When you set Value_Double in code behind or the user makes an edit, whether to round the value and also force to any Increment/Resolution that is configured, same as if you had typed it in.")]
        [Category("ValmeRix")]
        public bool Round_When_Value_Set
        {
            get => (bool)GetValue(Round_When_Value_Set_Programatically_Property);
            set => SetValue(Round_When_Value_Set_Programatically_Property, value);
        }


        [Category("ValmeRix")]
        [Description("This handles situations where you store a number in native units but want to display it as something else, such as MHz. You set this to a number you want to divide by before display and multiply by whatever user types in before storing/returning. So 1e6 for MHz.")]
        public double Scaler
        {
            get => (double)GetValue(Scaler_Property);
            set => SetValue(Scaler_Property, value);
        }

        [Category("ValmeRix")]
        [Description("This is useful in cases where your spin edit must first be set to some value before you want the user to make an edit. The spinedit will be disabled until it is set to non-null value programatically.")]
        public bool Disable_When_Value_Is_Null
        {
            get => (bool)GetValue(Disable_When_Value_Is_Null_Property);
            set => SetValue(Disable_When_Value_Is_Null_Property, value);
        }
        #endregion



        public void Bind(object obj, string property)
        {
            // The tracker calls Bound_Member_PropertyChanged when the bound property changes; the
            // current value is loaded straight after so the display starts in step.
            _Property_Tracker = new PropertyPathTracker(obj, property, Bound_Member_PropertyChanged);
            Load_Bound_Property_Value_Into_Display();
        }

        public void Bind(object obj, string property, Range range)
        {
            // Bounds are set before the value is loaded, and they use the Scaler in force at this
            // moment, so Scaler has to be set before calling this overload.
            Set_Range_And_Resolution(range);
            Bind(obj, property);
        }

        public void Unbind()
        {
            // Dropping the tracker stops Up_Down_ValueChanged writing edits out; Bind has to be
            // called again to reconnect.
            if (_Property_Tracker != null)
            {
                _Property_Tracker.Dispose();
                _Property_Tracker = null;
            }
        }

        public void Set_Range_And_Resolution(Range range)
        {
            // Range limits are in native units, so they are divided by Scaler for display.
            Minimum = (double)range.Min_Raw / Scaler;
            // Example: with Scaler 1e6, a Max_Raw of 2e9 gives a Maximum of 2000.
            Maximum = (double)range.Max_Raw / Scaler;
        }

        void Up_Down_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Raised before the tracker write so that the write's own change notification is
            // ignored.
            _Disable_Set_From_Code_Counter++;

            // e.Value could be null with Int32_Allow_NaN_UpDown, so use as
            _Value = (e.NewValue as double?) * Scaler;
            if (Round_When_Value_Set)
            {
                _Value = Format_Value(_Value);
            }

            if (_Property_Tracker != null)
            {
                _Property_Tracker.Set_With_Catch(Value);
            }

            // Released before ValueUpdated is raised, so a handler that changes the bound property
            // has that change loaded back into the display.
            _Disable_Set_From_Code_Counter--;

            OnValueUpdated();
        }

        void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Zero means the change did not come from this control's own write, so Value and the
            // display are refreshed from the bound property.
            if (_Disable_Set_From_Code_Counter == 0)
            {
                Load_Bound_Property_Value_Into_Display();
            }
        }



        void SiSpinEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // handle garbage typed in, and reformat
            // setting Value should also update display
            _InnerControl.Value = (Value == null) ? (double?)null : Value / Scaler;
        }

        protected void On_Resolution_Changed(DependencyPropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// Last value sent with ValueUpdated; it starts null.
        /// </summary>
        double? _Event_Last_Tracker = null;

        protected virtual void OnValueUpdated()
        {
            // Lifted equality treats two nulls as equal, so repeats are dropped. Because the
            // tracker starts null, an update that leaves Value null before any other update raises
            // nothing.
            if (Value == _Event_Last_Tracker)
            {
                return;
            }
            _Event_Last_Tracker = Value;

            EventHandler<DoubleValueUpdatedEventArgs> handler = ValueUpdated;
            if (handler != null)
            {
                handler(this, new DoubleValueUpdatedEventArgs(Value));
            }
        }

        protected virtual void OnEnterKeyPressed()
        {
            EventHandler<EnterKeyPressedEventArgs> handler = EnterKeyPressed;
            if (handler != null)
            {
                handler(this, new EnterKeyPressedEventArgs());
            }
        }



        protected void On_Decimal_Places_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Only the display format is rebuilt; a Value already stored is not re-rounded to the
            // new count.
            Setup_Format_String();
        }

        protected void On_Scaler_Changed(DependencyPropertyChangedEventArgs e)
        {
        }

        protected void On_Disable_When_Value_Is_Null_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Re-evaluated at once so switching the option applies to the current Value.
            Set_Control_Enable_State();
        }

        #region Private methods

        void Setup_Format_String()
        {
            // A negative count shows as many places as needed; otherwise "F" plus the place count.
            if (Decimal_Places < 0)
            {
                _InnerControl.FormatString = "G";
            }
            else
            {
                _InnerControl.FormatString = "F" + Decimal_Places.ToString();
            }
        }

        void Load_Bound_Property_Value_Into_Display()
        {
            try
            {
                // A bound value that is neither a double nor null makes the cast throw, and the
                // catch then loads null, which also clears the spinner.
                Value = (double?)_Property_Tracker.PropertyOrNull;
            }
            catch
            {
                Value = null;
            }
        }

        double? Format_Value(double? value)
        {
            if (value != null)
            {
                // Zero and negative place counts leave the value as is, so with Decimal_Places 0
                // the spinner shows no decimals through F0 but Value keeps its fraction.
                if (Decimal_Places > 0)
                {
                    // Rounds the displayed figure, then scales back in decimal. Example: Scaler
                    // 1e6 and 2 places turn 1234567 into 1.234567. If AsRounded gives 1.23, times
                    // 1e6 that is 1230000. A figure beyond decimal's range makes the decimal cast
                    // throw OverflowException.
                    return (double)((decimal)(((double)value / Scaler).AsRounded(Decimal_Places)) * (decimal)Scaler);
                }
            }

            // not enforcing formatting

            return value;
        }

        void Set_Control_Enable_State()
        {
            // Enabled unless Value is null while Disable_When_Value_Is_Null is set; NaN counts as
            // non-null here.
            _InnerControl.IsEnabled = Value != null || Disable_When_Value_Is_Null == false;
        }

        /// <summary>
        /// Format_Value to the displayed decimal places etc depending on settings
        /// </summary>
        double Round_If_Enabled(double value)
        {
            if (Round_When_Value_Set)
            {
                // The cast never sees null, because Format_Value returns either a rounded number
                // or its own non-null input.
                return (double)Format_Value(value);
            }

            return value;
        }

        #endregion
    }
}
