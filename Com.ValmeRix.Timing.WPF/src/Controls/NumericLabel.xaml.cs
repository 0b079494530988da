/*
 * Displays one nullable number as text in LABEL_Text, formatted by UnitUtils.Format_Number with
 * Decimal_Places and Null_Text. Every property change leads to Update_Text, which rebuilds the
 * whole text from the current property values, so the order in which properties are set does not
 * matter. In the designer the shown value comes from the Value_Preview string, and at runtime only
 * Value_Double is used.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for NumericLabel.xaml
    /// </summary>
    public partial class NumericLabel : UserControl, INumericControl
    {
        /// <summary>
        /// Defaults to 2; the value is handed unchanged to UnitUtils.Format_Number, including the
        /// -1 the description mentions.
        /// </summary>
        public static DependencyProperty Decimal_Places_Property = DependencyProperty.Register(
            "Decimal_Places",
            typeof(int),
            typeof(NumericLabel),
            new FrameworkPropertyMetadata(
                2, 
                FrameworkPropertyMetadataOptions.None,
                (d,e) => (d as NumericLabel)?.On_Decimal_Places_Changed(e)
                )
            );



        public static DependencyProperty Value_Double_Property = DependencyProperty.Register(
            "Value_Double",
            typeof(double?),
            typeof(NumericLabel),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericLabel).On_Value_Double_Changed(e)
                )
            );

        /// <summary>
        /// Defaults to the string "null", which fails to parse, so a fresh label in the designer
        /// gets a null value and falls back to Null_Text.
        /// </summary>
        public static DependencyProperty Value_Preview_Property = DependencyProperty.Register(
            "Value_Preview",
            typeof(string),
            typeof(NumericLabel),
            new FrameworkPropertyMetadata(
                "null",
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericLabel).On_Value_Preview_Changed(e)
                )
            );

        public static DependencyProperty Null_Text_Property = DependencyProperty.Register(
            "Null_Text",
            typeof(string),
            typeof(NumericLabel),
            new FrameworkPropertyMetadata(
                "NULL",
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericLabel).On_Null_Text_Changed(e)
                )
            );




        [Category("ValmeRix")]
        [Description("The number of decimal places to display. Specify -1 to show as many as are necessary.")]
        public int Decimal_Places
        {
            get { return (int)GetValue(Decimal_Places_Property); }
            set { SetValue(Decimal_Places_Property, value); }
        }


        [Category("ValmeRix")]
        [Description("Value to display. If null, Null_Text will be shown.")]
        public double? Value_Double
        {
            get { return (double?)GetValue(Value_Double_Property); }
            set { SetValue(Value_Double_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("Value to show at design time. You can type in a number or 'null'. You can still set Value_Double, which will be the value to display at runtime. Value_Double defaults to null.")]
        public string Value_Preview
        {
            get { return (string)GetValue(Value_Preview_Property); }
            set { SetValue(Value_Preview_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("Text to display if Value_Double is null.")]
        public string Null_Text
        {
            get { return (string)GetValue(Null_Text_Property); }
            set { SetValue(Null_Text_Property, value); }
        }







        public NumericLabel()
        {
            InitializeComponent();

            // Property callbacks don't fire for default values, so the first text is set here,
            // after InitializeComponent has created LABEL_Text.
            Update_Text();
        }

        protected void On_Decimal_Places_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Text();
        }

        protected void On_Value_Double_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Text();
        }

        protected void On_Null_Text_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Text();
        }

        protected void On_Value_Preview_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Text();
        }

        private void Update_Text()
        {
            double? V;
            // Value_Preview is read only in the designer; at runtime it has no effect even when
            // set.
            if (UIUtils.Is_Design_Time(this))
            {
                try
                {
                    // double.Parse uses the current culture: "3.5" gives 3.5, while "null", an
                    // empty string, a null Value_Preview or any other unparsable text throws and
                    // is caught below, leaving V null.
                    V = double.Parse(Value_Preview);
                }
                catch
                {
                    V = null;
                }
            }
            else
            {
                V = Value_Double;
            }

            // The text is rebuilt from all three inputs on every call, so changing any one of them
            // refreshes the label.
            LABEL_Text.Content = UnitUtils.Format_Number(V, Decimal_Places, Null_Text);
        }

        #region INumericControl

        /// <summary>
        /// Reads and writes the control's own IsEnabled, so setting it through the interface and
        /// setting it directly change the same state.
        /// </summary>
        bool INumericControl.IsEnabled
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        #endregion
    }
}
