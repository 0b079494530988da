using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls
{
	public partial class SecondsTextEntryControl : UserControl, ISimpleBinding
	{
		#region Defaults

		private static FormatMode Default_Format_Mode;
		private static double Default_Design_Time_Value;
		private static string Default_Description;
		private static string Default_Examples;

		#endregion

		#region Public Static Members

		public static int Default_Max_Decimal_Places;

		#endregion

		#region Private Members

		private BoundMemberInfo _bound_member;
		private int _setting_disabler;
		private int _validate_disabler;

		#endregion

		public SecondsTextEntryControl()
		{
			InitializeComponent();

			// Binding a private placeholder first means Value and Update_Display always have a
			// bound member, even before the caller binds its own object.
			Bind(new Private_Data(), nameof(Private_Data.Prop));

			if (!UIUtils.Is_Design_Time(this))
			{
				// Validation is hooked only at runtime so the designer never parses or writes back
				// values.
				Text1.Validate += Text1_Validate;
			}

			Apply_Design_Time_Value();
		}

		#region Public Dependency Property

		public static DependencyProperty Max_Decimal_Places_Property = DependencyProperty.Register(nameof(Max_Decimal_Places), typeof(int), typeof(SecondsTextEntryControl), new FrameworkPropertyMetadata(5));

		public static DependencyProperty Format_Mode_Property = DependencyProperty.Register(nameof(Format_Mode), typeof(FormatMode), typeof(SecondsTextEntryControl), new FrameworkPropertyMetadata(FormatMode.Short, FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => ((SecondsTextEntryControl)d).On_Format_Mode_Changed(e)));

		/// <summary>
		/// Used for displayting design time values. Not used at runtime
		/// </summary>
		public static DependencyProperty Design_Time_Value_Property = DependencyProperty.Register(nameof(Design_Time_Value), typeof(double), typeof(SecondsTextEntryControl), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => ((SecondsTextEntryControl)d).On_Design_Time_Value_Changed(e)));

		public static DependencyProperty Description_Property = DependencyProperty.Register(nameof(Description), typeof(string), typeof(SecondsTextEntryControl), new FrameworkPropertyMetadata(""));

		public static DependencyProperty Examples_Property = DependencyProperty.Register(nameof(Examples), typeof(string), typeof(SecondsTextEntryControl), new FrameworkPropertyMetadata(""));

		#endregion

		#region Min/Max

		double _min_value;

		public double Min_Value
		{
			get
			{
				return _min_value;
			}
			set
			{
				_min_value = value;

				// This has to do with ensuring the annoying leading 0 glitch in the validate message: //TFS 27803
				_validate_disabler++;
				Text1.DoValidate();
				_validate_disabler--;
			}
		}

		double _max_value;
		public double Max_Value
		{
			get
			{
				return _max_value;
			}
			set
			{
				_max_value = value;

				// This has to do with ensuring the annoying leading 0 glitch in the validate message: //TFS 27803
				_validate_disabler++;
				bool? valid_ok = Text1.DoValidate();
				_validate_disabler--;
			}
		}

		#endregion Min/Max        

		#region Value

		/// <summary>
		/// Set or get the value to display in this control. Directly corresponds to what was
		/// bound to this control.
		/// </summary>
		public double Value
		{
			get
			{
				return _bound_member.Get_With_Catch<double>();
			}
			set
			{
				_bound_member.Set_With_Catch(value);
			}
		}

		[Description("Once scalled, the maximum number of decimal places to maintain. For example, if 3" +
			"and user enters 3.1234 ps, then will be rounded to 3.123 ps.")]
		[System.ComponentModel.Category("ValmeRix")]
		public int Max_Decimal_Places
		{
			get
			{
				return (int)GetValue(Max_Decimal_Places_Property);
			}

			set
			{
				SetValue(Max_Decimal_Places_Property, value);
			}
		}

		/// <summary>
		/// What value() is formatted as
		/// </summary>
		public string Value_Formatted
		{
			get
			{
				return Format(Value);
			}
		}

		/// <summary>
		/// What value is formatted as
		/// </summary>
		[Description("Whether to format as s or sec")]
		[System.ComponentModel.Category("ValmeRix")]
		public FormatMode Format_Mode
		{
			get
			{
				return (FormatMode)GetValue(Format_Mode_Property);
			}
			set
			{
				SetValue(Format_Mode_Property, value);
			}
		}

		[Description("Design time value to display. Not used at all at runtime.")]
		[System.ComponentModel.Category("ValmeRix")]
		public double Design_Time_Value
		{
			get
			{
				return (double)GetValue(Design_Time_Value_Property);
			}
			set
			{
				SetValue(Design_Time_Value_Property, value);
			}
		}

		[Description("A short label, all lower case, used in validation errors such 'time'")]
		[System.ComponentModel.Category("ValmeRix")]
		public string Description
		{
			get
			{
				return (string)GetValue(Description_Property);
			}
			set
			{
				SetValue(Description_Property, value);
			}
		}

		[Description("Displayed in error message if there is bad entry")]
		[System.ComponentModel.Category("ValmeRix")]
		public string Examples
		{
			get
			{
				return (string)GetValue(Examples_Property);
			}
			set
			{
				SetValue(Examples_Property, value);
			}
		}

		#endregion

		#region Binding

		/// <summary>
		/// Bind the specified object to this control. Only two-way binding allowed. Object must be
		/// a double (with possibly a prefix) type.
		/// </summary>
		public void Bind(object obj, string property)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("Target_Object");
			}

			if (string.IsNullOrEmpty(property))
			{
				throw new ArgumentNullException("Target_Member");
			}

			// Rebinding releases the previous member so its change notifications stop updating
			// this control.
			if (_bound_member != null)
			{
				_bound_member.Dispose();
			}

			_bound_member = new BoundMemberInfo(obj, property, new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(this.Bound_Member_PropertyChanged));

			// The type is checked after the member is created, so a wrong type throws with the new
			// binding already in place.
			if (_bound_member.Property_Type != typeof(double))
			{
				throw new ArgumentException("SecondsTextEntryControl: Bound object must be double");
			}

			Update_Display();
		}

		#endregion

		#region Formatting

		/// <summary>
		/// See Format(FormatMode,double)
		/// </summary>
		public string Format(double value)
		{
			return Format(Format_Mode, value);
		}

		/// <summary>
		/// Formats value examples: s9=>"-12.34ns" s=>"10.9ns" "long=>"-12.34nanoseconds"
		/// </summary>
		public static string Format(FormatMode mode, double value)
		{
			if (double.IsNaN(value))
			{ return "(invalid)"; }

			string t = PrefixUtils.SecToString(value);

			// Removes a leading zero in negative exponents, e.g. "1e-05" becomes "1e-5".
			t = t.Replace("e-0", "e-");

            if(mode==FormatMode.Long)
            {
                // Every "s" in the text is replaced, including the unit symbol, which turns
                // "10.9ns" into "10.9n seconds".
                t = t.Replace("s", " seconds");
            }

			return t;

		}

		#endregion

		#region Events

		private void Text1_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			var result = Validate_String(e.Value == null ? "" : e.Value.ToString());
			var error = result.Invalid_Reason;

			if (!string.IsNullOrEmpty(error))
			{
				// While the control is disabled errors are ignored and the entry is treated as
				// valid, so a locked field never shows a validation error.
				if (IsEnabled)
				{
					e.IsValid = false;
					e.ErrorContent = error;
					return;
				}

				e.IsValid = true;
				return;
			}

			e.IsValid = true;

			// When validation is forced by a limit change the text is only rechecked, so the bound
			// value is not overwritten with the parsed text.
			if (_validate_disabler == 0)
			{ Value = result.Value_Typed; }

		}

		private void Bound_Member_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Update_Display();
		}

		/// <summary>
		/// (Callback for Dependency Property) Called when it changes because
		/// UI can only reflect this change if triggered.
		/// </summary>
		protected void On_Format_Mode_Changed(DependencyPropertyChangedEventArgs e)
		{
			Update_Display();
		}

		/// <summary>
		/// (Callback for Dependency Property) Called when it changes because
		/// UI can only reflect this change if triggered.
		/// </summary>
		protected void On_Design_Time_Value_Changed(DependencyPropertyChangedEventArgs e)
		{
			Apply_Design_Time_Value();
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Update our display from the IP bound object.
		/// </summary>
		private void Update_Display()
		{
			// The counter marks that the text is being set from the bound value rather than by the
			// user.
			_setting_disabler++;
			Text1.Text = Value_Formatted;
			_setting_disabler--;
		}

		/// <summary>
		/// Positive invalid_Reason indicates failure, else has good value.
		/// </summary>
		private ValidationResult Validate_String(string text)
		{
			try
			{
				string prefix_text = null;

				// Empty or whitespace-only text is always rejected, even when there are no limits.
				if (string.IsNullOrWhiteSpace(text))
				{
					return new ValidationResult(){Invalid_Reason="Please enter a number for " + Description };
				}

				// Group 1 is the signed number with optional fraction and exponent, group 4 is the
				// trailing prefix text; anything after the number is accepted here and checked
				// against the known prefixes below.
				Match m = Regex.Match(text, @"^\s*(-?\d+(\.\d*)?(e[-+]?\d+)?)\s*(.*)\s*$", RegexOptions.IgnoreCase);

				if (!m.Success )
				{
					return new ValidationResult() { Invalid_Reason = "Enter a valid number followed by a valid prefix for " + Description + ", e.g. '" + Examples };
				}

				double value = double.Parse(m.Result("$1"), System.Globalization.CultureInfo.InvariantCulture);
				prefix_text = m.Result("$4");

				// An empty group 4 must match some prefix entry to accept a bare number; otherwise
				// every unprefixed entry fails as an invalid prefix.
				var prefix = PrefixUtils.Prefixes.Values.FirstOrDefault(p => p.Case_Sensitive_Symbol == prefix_text || p.English_Symbol == prefix_text);

				if (prefix == null)
				{ return new ValidationResult() { Invalid_Reason = "Invalid prefix" }; }

				// The prefix scales the number to seconds before rounding, so limits are always
				// compared in seconds, e.g. 3 with the "ns" prefix gives 3e-9 before range checks.
				value = (value * prefix.Unit_Factor).KeepRounded(5);

				// A zero minimum and zero maximum together mean no limits are applied; a limit of
				// zero on one side alone still enforces the other side.
				if (Min_Value != 0 || Max_Value != 0)
				{
					// Compare is checked first so a value equal to a limit within tolerance is
					// accepted rather than rejected by the strict comparisons below.
					if (!value.Compare(Min_Value))
					{
						if (value < Min_Value)
						{ return new ValidationResult() { Invalid_Reason = "Value " + this.Format(value) + " is smaller than the allowable minimum value of " + Format(Min_Value) }; }

						if (value > Max_Value)
						{ return new ValidationResult() { Invalid_Reason = "Value " + this.Format(value) + " is larger than the allowable maximum value of " + Format(Max_Value) }; }
					}
				}

				return new ValidationResult() { Value_Typed = value };
			}
			catch (Exception ex)
			{
				// Any exception from parsing or scaling becomes an error message instead of
				// propagating to the editor.
				return new ValidationResult() { Invalid_Reason = "Expected number for " + Description + "; " + ex.Summarize() };
			}
		}

		/// <summary>
		/// Shows the design time value when running inside a designer.
		/// </summary>
		private void Apply_Design_Time_Value()
		{
			if (UIUtils.Is_Design_Time(this))
			{
				Value = Design_Time_Value;
			}
		}

		#endregion

		#region CLasses

		public enum FormatMode
		{
			Short,
			Long,
			// The Si538x LOL clear timer: its own value, formatted as Short
			CommaSeparatedNoSpace,
		}

		#endregion

		#region Private classes

		private class Private_Data : NotifyPropertyChanged
		{
			public Private_Data()
			{

			}

			/// <summary>
			/// Default bound item until another object is bound.
			/// </summary>
			public double Prop
			{
				get { return Get_Prop<double>(); }
				set { Set_Prop(value); }
			}
		}

		private class ValidationResult
		{
			public string Invalid_Reason;
			public double Value_Typed;
		}
		#endregion
	}
}
