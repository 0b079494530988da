/*
 * A text box editor for a RationalFraction property on any object, reached through an
 * EVPropertyBinding. The constructor binds to a private Prop_Model so the control works before any
 * other Bind call. Text entered by the user is parsed in the Validate handler and written back
 * through Value. A change in the bound property refreshes the text through Update_UI. In the
 * designer, Design_Time_Value supplies the value shown instead.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.PyDesign;
using DevExpress.Xpf.Core;
using Com.ValmeRix.Timing.WPF;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// Interaction logic for RationalFractionControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class RationalFractionControl : UserControl, ISimpleBinding
    {
        /// <summary>
        /// A private holder that gives the control a bindable RationalFraction property with change
        /// notification when no outside object is bound.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
        class Prop_Model : NotifyPropertyChanged
        {
            public RationalFraction Prop
            {
                [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow")]
                get { return Get_Value<RationalFraction>(nameof(Prop)); }
                set { bool success = Set_Value(nameof(Prop), value); }
            }
        }

        /// <summary>
        /// Holds either a parsed fraction or an error message from Translate_Text; a failed parse
        /// leaves Result null.
        /// </summary>
        class Translate_Result
        {
            public string Error_Message;
            public RationalFraction Result;
        }

        private EVPropertyBinding Prop_Binding;

        public RationalFraction Min_Value = new RationalFraction(0);
        public RationalFraction Max_Value;

        /// <param name="obj">Parent object you bind to</param>
        /// <param name="property">Property not null</param>
        public void Bind(Object obj, string property)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException(nameof(property));
            }

            if (Prop_Binding != null)
            {
                Prop_Binding.Dispose();
            }

            Prop_Binding = new EVPropertyBinding(obj, property, Bound_Member_PropertyChanged);
            // A property typed as Object is accepted without a check; any other type must be
            // assignable to RationalFraction, or an ArgumentException is thrown.
            if (Prop_Binding.Property_Type != typeof(Object))
            {
                if (!typeof(RationalFraction).IsAssignableFrom(Prop_Binding.Property_Type))
                {
                    throw new ArgumentException("Expected double, but got ");
                }
            }

            Update_UI();
        }

        /// <summary>
        /// Parses the edited text; a parse error blocks the edit and shows the message only while
        /// the control is enabled.
        /// </summary>
        private void Text1_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // A null editor value is treated as empty text, which then goes to the
            // RationalFraction string constructor.
            string text = (e.Value == null) ? "" : e.Value.ToString();
            Translate_Result result = Translate_Text(text);

            if (!string.IsNullOrEmpty(result.Error_Message))
            {
                // Only block user input if this control is enabled
                // Don't block setting values programtically
                if (IsEnabled)
                {
                    e.IsValid = false;
                    e.ErrorContent = result.Error_Message;
                    return;
                }
            }

            // The parsed result is written through Value, which passes it to the bound property
            // with Set_With_Catch.
            e.IsValid = true;
            Value = result.Result;
        }

        /// <summary>
        /// Called by the binding when the source property changes, so outside updates reach the
        /// text box.
        /// </summary>
        private void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_UI();
        }

        protected void On_Format_Mode_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_UI();
        }

        protected void On_Design_Time_Value_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Design_Time_Value();
        }

        /// <summary>
        /// A double that defaults to 0.0; each change runs Update_Design_Time_Value, which acts
        /// only in the designer.
        /// </summary>
        public static DependencyProperty Design_Time_Value_Property = DependencyProperty.Register(
            nameof(Design_Time_Value),
            typeof(double),
            typeof(RationalFractionControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None,
                (d, e) => ((RationalFractionControl)d).On_Design_Time_Value_Changed(e)));

        public RationalFraction Value
        {
            // Both accessors go through Prop_Binding, so the constructor's Bind must come before
            // any read or write.
            get { return Prop_Binding.Get_Value<RationalFraction>(); }
            set { Prop_Binding.Set_With_Catch(value); }
        }

        public string Value_Formatted
        {
            // Null shows as empty text; anything else uses To_Display_String.
            get
            {
                if (Value != null)
                {
                    return Value.To_Display_String();
                }
                else
                {
                    return "";
                }
            }
        }

		private static string Default_Description;

        [Description("Design time value to display. Not used at all at runtime.")]
        [Category("ValmeRix")]
        public double Design_Time_Value
        {
            get { return (double)GetValue(Design_Time_Value_Property); }
            set { SetValue(Design_Time_Value_Property, value); }
        }

		private static double Default_Design_Time_Value = 0;

        /// <summary>
        /// Feeds the parse error text, so a value of "desired step size" gives "Cannot convert
        /// desired step size into valid fraction" followed by the exception details.
        /// </summary>
        public static DependencyProperty Description_Property = DependencyProperty.Register(
            nameof(Description),
            typeof(string),
            typeof(RationalFractionControl),
            new FrameworkPropertyMetadata(
                "Unset Description, define this property in the parent"
            ));

        [Description("A short label, all lower case, used in validation errors such 'desired step size'")]
        [Category("ValmeRix")]
        public string Description
        {
            get { return (string)GetValue(Description_Property); }
            set { SetValue(Description_Property, value); }
        }

        #region Control Internals
        int Global_No_Event_Ref_Count;

        /// <summary>
        /// Binding to a fresh Prop_Model comes first, so Value and Update_UI have a binding from
        /// the start.
        /// </summary>
        public RationalFractionControl()
        {
            InitializeComponent();

            Bind(new Prop_Model(), nameof(Prop_Model.Prop));

            // Don't add validation event during design mode
            if (!UIUtils.Is_Design_Time(this))
            {
                Text1.Validate += Text1_Validate;
            }

            Update_Design_Time_Value();
        }

        /// <summary>
        /// Replaces the whole text with the formatted value, so any text not yet validated is
        /// overwritten.
        /// </summary>
        private void Update_UI()
        {
            Global_No_Event_Ref_Count++;

            Text1.Text = Value_Formatted;

            Global_No_Event_Ref_Count--;
        }

        /// <summary>
        /// Any exception from the RationalFraction string constructor becomes the error message; no
        /// exception leaves this method.
        /// </summary>
        private Translate_Result Translate_Text(string Text1_Text)
        {
            Translate_Result result = new Translate_Result();

            try
            {
                result.Result = new RationalFraction(Text1_Text);
            }
            catch (Exception ex)
            {
                result.Error_Message = "Cannot convert " + Description + " into valid fraction\r\n" 
                                + ex.To_String_Ex();
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Converts the double to a RationalFraction and writes it through Value, but only when the
        /// control is in the designer.
        /// </summary>
        private void Update_Design_Time_Value()
        {
            if (UIUtils.Is_Design_Time(this))
            {
                Value = new RationalFraction(Design_Time_Value);
            }
        }
    }
}
