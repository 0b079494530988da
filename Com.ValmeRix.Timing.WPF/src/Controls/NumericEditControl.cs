using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.DontRemapConstructors;
using Com.ValmeRix.Timing.Core.Extensions;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors.Validation;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls {
	/// <summary>
	/// Returns a value as a double. So if your data uses int or long under the hood,
    /// you must perform a cast.
    /// 
    /// This supports 1 way and 2 way binding. 
	/// 
	/// This does not support validation. See http://stackoverflow.com/questions/11887253/set-dependency-property-explicitly-as-a-target-of-twoway-binding
	/// </summary>
    [DefaultEvent("ValueUpdated")]
    public class NumericEditControl : UserControl,ISimpleBinding {

        static int Default_Decimal_Places;
        static string Default_Null_Text;

		double Value_Double_Internal;
        double? Value_Double_Storage = null;
        bool Setting_Value_Text;

        private GenericMemberWrapper Bound_Item;
        TextEdit TB;


        /// <summary>
        /// Builds the inner TextEdit and wires its events. The mask only lets through digits, 'E',
        /// '.' and '-', so any other character a CustomParse handler might accept cannot be typed.
        /// Apply_Format runs here so the display format matches the default Decimal_Places and
        /// Format before any value is shown.
        /// </summary>
        public NumericEditControl() {
			FontSize = UIConfig.Text_Font_Size;
            Height = 25;
			TB = new TextEdit();
			TB.ValidateOnTextInput = false;
			TB.MaskType = DevExpress.Xpf.Editors.MaskType.RegEx;
			TB.Mask = "[0-9E.-]*";
			TB.MaskShowPlaceHolders = false;
			TB.MaskAutoComplete = AutoCompleteType.None;
			TB.ValidateOnTextInput = false;

			Apply_Format();

            AddChild(TB);
			TB.ValidateOnTextInput = false;
			TB.Validate += TextEdit_Validate;
			TB.CustomDisplayText += TextEdit_CustomDisplayText;
            TB.EditValueChanged += TextEdit_EditValueChanged;
            TB.LostFocus += TextEdit_LostFocus;


        }



        #region DependencyProperties



        public static DependencyProperty Decimal_Places_Property = DependencyProperty.Register(nameof(Decimal_Places), typeof(int), typeof(NumericEditControl), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.None, (a, b) => ((NumericEditControl)a).On_Decimal_Places_Changed(b)));
        [Description("Number of decimal places to show to the right of the decimal point. -1 means show as many as needed.")]
        [Category("ValmeRix")]
        public int Decimal_Places {
            get { return (int)GetValue(Decimal_Places_Property); }
            set { SetValue(Decimal_Places_Property, value); }
        }

        public static DependencyProperty Format_Property = DependencyProperty.Register(nameof(Format), typeof(DisplayEditFormat), typeof(NumericEditControl), new FrameworkPropertyMetadata(DisplayEditFormat.Numeric, FrameworkPropertyMetadataOptions.None, (a, b) => ((NumericEditControl)a).On_Format_Changed(b)));
		[Description("Select from one of the standard display and edit formats. You can also wire up to CustomDisplay event for 100% custom value display formatting (but this is still used for edit format).")]
		[Category("ValmeRix")]
		public DisplayEditFormat Format {
			get { return (DisplayEditFormat)GetValue(Format_Property); }
			set { SetValue(Format_Property, value); }
		}


		protected void On_Format_Changed(DependencyPropertyChangedEventArgs e) {
			Apply_Format();
		}



		public static DependencyProperty Horizontal_Alignment_Property = DependencyProperty.Register(nameof(Horizontal_Alignment), typeof(HorizontalAlignment), typeof(NumericEditControl), new FrameworkPropertyMetadata(HorizontalAlignment.Left, FrameworkPropertyMetadataOptions.None, (a, b) => ((NumericEditControl)a).On_Horizontal_Alignment_Changed(b)));
		[Description("A wrapper of TextEdit.HorizontalContentAlignment")]
		[Category("ValmeRix")]
		public HorizontalAlignment Horizontal_Alignment {
			get { return (HorizontalAlignment)GetValue(Horizontal_Alignment_Property); }
			set { SetValue(Horizontal_Alignment_Property, value); }
		}



		/// <summary>
		/// True if this control is constrained to some min/max range.
		/// </summary>
		public bool Has_Bounds {
			// Zero for both limits means no bounds, so a real range of exactly 0 to 0 cannot be
			// expressed.
			get {
				return Minimum != 0 || Maximum != 0;
			}
		}

		/// <summary>
		/// Returns True if this control and its value is not outside the bounds.
		/// 
		/// If the user enters a value outside our limits, we set this control's validation appropriately, because we can detect that.
		/// But if we programatically set the our Value_Double, we can only get this error flag, so we set it here "in sympathy".
		/// </summary>
		public bool In_Bounds {
			get {
                // This checks the stored value, so a value set through Value is reflected here.
                if (Has_Bounds) {
                    return Value_Double_Storage >= Minimum && Value_Double_Storage <= Maximum;
                } else {
                    return true;
                }
			}
		}

        /// <summary>
        /// May be null
        /// </summary>
        public virtual double? Value {
            get {
                return Value_Double_Storage;
            }
            // Null and NaN both store the raw value and clear the text, so NaN is kept in storage
            // and reads back as NaN. Any other value is rounded first, then shown through
            // Display_Value, so the scaler and the display format apply. Enable_Disable always
            // runs last so the enabled state follows the new value.
            set {
                if (value == null || double.IsNaN(value.Value)) {
                    Value_Double_Storage = value;

                    TB.EditValue = "";
                } else if (!value.HasValue) {
                    Value_Double_Storage = null;
                    TB.EditValue = "";
                } else {
                    Value_Double_Storage = Apply_Round_When_Value_Set(value);
                    Setting_Value_Text = true;
                    try {
                        TB.EditValue = Display_Value(Value_Double_Storage);  // TextValue asserts Value updated off UI thread if you don't do this.
                    } finally {
                        Setting_Value_Text = false;
                    }
                }
                Enable_Disable();
            }
        }



		public static DependencyProperty Null_Text_Property = DependencyProperty.Register(nameof(Null_Text), typeof(string), typeof(NumericEditControl), new FrameworkPropertyMetadata(""));
		[Category("ValmeRix")]
		[Description("Text to display if the value is null or NaN")]
		public string Null_Text {
			get { return (string)GetValue(Null_Text_Property); }
			set { SetValue(Null_Text_Property, value); }
		}


		public static DependencyProperty Minimum_Property = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumericEditControl), new FrameworkPropertyMetadata(0.0));
		[Category("ValmeRix")]
		[Description("A minimum value to enforce. Set this and Maximum to 0 to disable. Use this instead of DevEx MinValue.")]
		public double Minimum {
			get { return (double)GetValue(Minimum_Property); }
			set { SetValue(Minimum_Property, value); }
		}

		public static DependencyProperty Maximum_Property = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumericEditControl), new FrameworkPropertyMetadata(0.0));
		[Category("ValmeRix")]
		[Description("A maximum value to enforce. Set this and Minimum to 0 to disable. Use this instead of DevEx MaxValue.")]
		public double Maximum {
			get { return (double)GetValue(Maximum_Property); }
			set { SetValue(Maximum_Property, value); }
		}



		/// <summary>
		/// The registered name is Round_When_Value_Set, while the static field name is longer.
		/// Bindings use the registered name.
		/// </summary>
		public static DependencyProperty Round_When_Value_Set_Programatically_Property = DependencyProperty.Register(nameof(Round_When_Value_Set), typeof(bool), typeof(NumericEditControl), new FrameworkPropertyMetadata(true));
		[Description("When you set Value_Double in code behind or the user makes an edit, whether to round the value, same as if you had typed it in.")]
		[Category("ValmeRix")]
		public bool Round_When_Value_Set {
			get { return (bool)GetValue(Round_When_Value_Set_Programatically_Property); }
			set { SetValue(Round_When_Value_Set_Programatically_Property, value); }
		}

		/// <summary>
		/// Example: with Scaler 1e6, a stored 2500000 is shown as 2.5 and a typed 2.5 is stored as
		/// 2500000. Zero gives infinity or NaN in display and parse.
		/// </summary>
		public static DependencyProperty Scaler_Property = DependencyProperty.Register(nameof(Scaler), typeof(double), typeof(NumericEditControl), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.None, (a, b) => ((NumericEditControl)a).On_Scaler_Changed(b)));
		[Description("This handles situations where you store a number in native units but want to display it as something else, such as MHz. You set this to a number you want to divide by before display and multiply by whatever user types in before storing/returning. So 1e6 for MHz.")]
		[Category("ValmeRix")]
		public double Scaler {
			get { return (double)GetValue(Scaler_Property); }
			set { SetValue(Scaler_Property, value); }
		}




		public static DependencyProperty Disable_When_Value_Is_Null_Property = DependencyProperty.Register(nameof(Disable_When_Value_Is_Null), typeof(bool), typeof(NumericEditControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (a, b) => ((NumericEditControl)a).On_Disable_When_Value_Is_Null_Changed(b)));
		[Description("This is useful in cases where your spin edit must first be set to some value before you want the user to make an edit. The spinedit will be disabled until it is set to non-null value programatically.")]
		[Category("ValmeRix")]
		public bool Disable_When_Value_Is_Null {
			get { return (bool)GetValue(Disable_When_Value_Is_Null_Property); }
			set { SetValue(Disable_When_Value_Is_Null_Property, value); }
		}




        #endregion // DependencyProperties

        #region Events

        public class CustomParseEventArgs : EventArgs {
            public string Text;
            public double? Value;
            public bool Handled;
        }
        public event EventHandler<CustomParseEventArgs> CustomParse;


        public class CustomDisplayEventArgs : EventArgs {
			public double? Value;
			public string Display;
			public bool Handled;
		}

		/// <summary>
		/// Specify display format  with this event. You still handle the parse format with the CustomParse event that you might not need.
		/// </summary>
		public event EventHandler<CustomDisplayEventArgs> CustomDisplay;


		public class EnterKeyPressedEventArgs : EventArgs {
			public EnterKeyPressedEventArgs() { }
		}
		public event EventHandler<EnterKeyPressedEventArgs> EnterKeyPressed;

        private double? Decimal_Value_Last;
        public event EventHandler<DoubleValueUpdatedEventArgs> ValueUpdated;

        #endregion // events

        public enum DisplayEditFormat {
            Numeric,
            Scientific
        }


        #region methods

        /// <summary>
        /// A parse failure only counts as invalid when bounds are set. With no bounds, unparseable
        /// text passes validation. Value_Double_Internal keeps its previous value on failure, and
        /// it holds the scaled (native-unit) value.
        /// </summary>
        void TextEdit_Validate(object sender, ValidationEventArgs e) {
            bool NaN = false;
            try {
                Value_Double_Internal = To_Value(e.Value).Value;
            } catch {
                NaN = true;
            }
            if (Has_Bounds) {
				if (NaN || Value_Double_Internal < Minimum || Value_Double_Internal > Maximum) { 
					e.IsValid = false;
					// The limits are shown through Display_Value, so they appear in display units
					// and pass through any CustomDisplay handler.
					e.ErrorContent = "out_of_bounds:"+Display_Value(Minimum)+"-"+Display_Value(Maximum);
				}
            }
        }

        /// <summary>
        /// Text always comes from the stored value, not the typed text, so the display reflects
        /// rounding and scaling.
        /// </summary>
        void TextEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e) {   // This does not get called when you set EditValue programatically
            e.DisplayText = Display_Value(Value_Double_Storage);
            e.Handled = true;   // default TB behavior parses the text in e.DisplayTest as a double and might throw because we support more characters like "k"
        }


		/// <summary>
		/// Don't throw from anywheres here.
		/// 
		/// E.G. from write base values. That would cause user controls bound to this with ytpe 1 way to crash. 
		/// </summary>
		void TextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e) {

			// We get this notification even if we cause the EditValue to change when the user clicks away since we do TB.EditValue = "...". We don't want to infinitly loop there.
			EditValueChangedCountInUpdate ++;

            // Storage is written directly rather than through Value, so EditValue is not reset
            // while the user types and Enable_Disable is not called. A parse failure leaves the
            // previous stored value in place.
            try {
				if (!Setting_Value_Text) {
					Value_Double_Storage = Apply_Round_When_Value_Set(To_Value(e.NewValue));
				}
                if (Bound_Item != null) {
                    try {
                        // The count is raised at this point, so the PropertyChanged that this
                        // write raises does not read the value back into the control.
                        Bound_Item.Set_With_Catch(Value);
                    } catch(Exception ee) {
                        ExceptionHandler.Handle(ee, "error_setting_property:{0}", Bound_Item.Property);
                    }
                }
            } catch {

            }
			// The count is lowered before OnValueUpdated, so handlers of that event that change
			// the bound item are read back normally.
			EditValueChangedCountInUpdate--;

            OnValueUpdated();
        }




        private void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Echoes of our own write-back are ignored. Only outside changes to the bound property
			// refresh the control.
			if (EditValueChangedCountInUpdate == 0) {
				Update_Bound_Item_Value();
			}
        }

		/// <summary>
		/// We count, so we can tell if any activity is going on due to an EditValueChanged notification.
		/// When the value is updated from either bound item's propertychanged event or from us loosing focus (which sets textedit, and in effect sets value),
		/// it is generally unnecessary to write back to the bound item.
		/// </summary>
		private int EditValueChangedCountInUpdate;
        #endregion // methods


        void TextEdit_LostFocus(object sender, RoutedEventArgs e) {
			// Rewriting the text from the stored value normalises it, for example rounding, after
			// editing. This causes another EditValueChanged call, which keeps the stored value.
			Setting_Value_Text = true;
			try {
				TB.EditValue = Display_Value(Value);
			} finally {
				Setting_Value_Text = false;
			}
		}
		protected void On_Horizontal_Alignment_Changed(DependencyPropertyChangedEventArgs e) {
			TB.HorizontalContentAlignment =(HorizontalAlignment) e.NewValue;
		}

		protected virtual void OnValueUpdated() {
            // The event is suppressed when the value has not changed since it was last raised. For
            // example, the lost-focus rewrite of the same value does not raise it again.
            if (Value == Decimal_Value_Last) {
                return;
            }

            Decimal_Value_Last = Value;

			var handler = ValueUpdated;
			if (handler != null) {
				var e = new DoubleValueUpdatedEventArgs(Value);
				handler(this, e);
			}
		}



		protected virtual void OnEnterKeyPressed() {
			var handler = EnterKeyPressed;
			if (handler != null)
				handler(this, new EnterKeyPressedEventArgs());
		}

		protected void On_Decimal_Places_Changed(DependencyPropertyChangedEventArgs e) {
			Apply_Format();
		}
		protected void On_Scaler_Changed(DependencyPropertyChangedEventArgs e) {

		}

		protected void On_Disable_When_Value_Is_Null_Changed(DependencyPropertyChangedEventArgs e) {
            Enable_Disable();
		}

		/// <summary>
		/// Inforce Decimal_Places and Format.
		/// </summary>
		private void Apply_Format() {
			string dp = Decimal_Places >= 0 ? Decimal_Places.ToString() : "";
			// Example: 3 decimal places in Numeric gives "f3". A value of -1 gives the bare "f" or
			// "e", which uses the default precision.
			TB.DisplayFormatString = Format == DisplayEditFormat.Scientific ? "e" + dp : "f" + dp;
		}


		string Display_Value(double? Value_Double) {
			var args = new CustomDisplayEventArgs() { Value = Value_Double };
			OnCustomDisplay(args);

			// A handled CustomDisplay result replaces everything, including Null_Text and scaling.
			// The handler receives the unscaled native value.
			if (args.Handled) {
				return args.Display;
			} else {
				if (!Value_Double.HasValue) {
					return Null_Text;
				}
				// Division by Scaler converts native units to display units before formatting.
				return Format == DisplayEditFormat.Scientific ? (Value_Double.Value / Scaler).ToString_Scientific(Decimal_Places) : ((double?)(Value_Double.Value / Scaler)).ToString_Fixed_Point(Decimal_Places);
			}
		}




		/// <summary>
		/// Update_Bound_Item_Value reads from the bound item and writes it into our Value_Double Private Storage backing field.
		/// </summary>
		private void Update_Bound_Item_Value() {
            try {
                // Any failure to read or convert the bound value shows as null, which may disable
                // the control when Disable_When_Value_Is_Null is set.
                Value = Bound_Item.Get_Value().Convert_To<double?>();

            } catch {
                Value = null;
            }
        }





		/// <summary>
		/// Handles situations where GWB is streaming data in that is resolved to a different universe (eg dBm) but user wants display in different units eg mW, so we enforce the Scaler.
		/// </summary>
		private double? To_Value(object value) {
			// A null value is passed to handlers as empty text. A handled result is still
			// multiplied by Scaler, so handlers return display units.
			CustomParseEventArgs args = new CustomParseEventArgs() { Text = value != null ? value.ToString() : "" };
			OnCustomParse(args);
			if (args.Handled) {
				return args.Value * Scaler;
			} else {
				return value.Convert_To<double?>() * Scaler;
			}
		}
		
		/// <summary>
		/// Apply rounding to the specified value if we are configured to do so and Decimal_Places >= 0.
		/// 
		/// This function if for use only by Value_Double_Storage=
		/// </summary>
		private double? Apply_Round_When_Value_Set(double? value) {
			if (value != null) {
				if (Decimal_Places >= 0) {
					if (Round_When_Value_Set) {
						// Fixed format rounds in display units. Example: with Scaler 1e6 and 2
						// places, 1234567 becomes 1.23, which is stored as 1230000. Scientific
						// format rounds to significant digits of the native value, with no
						// scaling.
						return Format == DisplayEditFormat.Scientific ? MoreMath.Round_Significant(value.Value, Decimal_Places) : MoreMath.Round((value.Value / Scaler), Decimal_Places) * Scaler;    // round display unit
					}
				}
			}
			return (double?)value;
		}


        private void Enable_Disable() {
            TB.IsEnabled = Value != null || !Disable_When_Value_Is_Null;
        }

		




		protected virtual void OnCustomParse(CustomParseEventArgs e) {
			EventHandler<CustomParseEventArgs> handler = CustomParse;
			if (handler != null) {
				handler(this, e);
			}
		}

		protected virtual void OnCustomDisplay(CustomDisplayEventArgs e) {
			EventHandler<CustomDisplayEventArgs> handler = CustomDisplay;
			if (handler != null) {
				handler(this, e);
			}
		}


        #region BoundAPI


        /// <summary>
        /// You're supposed to call this once the bindings are ready
        /// </summary>
        public void Bind(object obj, string property) {
			// Binding replaces any earlier bound item, then immediately pulls the current value.
			Bound_Item = new GenericMemberWrapper(obj, property, Bound_Member_PropertyChanged);
            Update_Bound_Item_Value();
        }

		public void Bind(object obj, string property, IntRange range) {
			// The range is set before binding, so the first value read is judged against the new
			// limits.
			Set_Range(range);
            Bind(obj, property);
        }

		public void Set_Range(IntRange range) {
			Minimum = range.Minimum;
			Maximum = range.Maximum;
		}

		#endregion // bounds stuff

	}
}
