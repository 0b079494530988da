/*
 * Shows a nullable number as a scaled value in LABEL_Number, with its unit abbreviation in
 * LABEL_Unit. The value comes from Value_Double at runtime, from the Value_Preview string in the
 * designer, or from another object's property after Bind, whose change events are moved onto the
 * UI thread before the value is read again. Update_Text formats the value through UnitUtils and
 * then splits the result with a regex into number and unit parts. Update_Label_Size sets the unit
 * label's width so the number does not shift as the prefix changes.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for NumericWithUnitsLabel.xaml
    /// </summary>
    public partial class NumericWithUnitsLabel : UserControl, INumericControl
    {
        public static DependencyProperty Decimal_Places_Property = DependencyProperty.Register(
            "Decimal_Places",
            typeof(int),
            typeof(NumericWithUnitsLabel),
            new FrameworkPropertyMetadata(
                2,
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericWithUnitsLabel).On_Decimal_Places_Changed(e)
                )
            );



        public static DependencyProperty Value_Double_Property = DependencyProperty.Register(
            "Value_Double",
            typeof(double?),
            typeof(NumericWithUnitsLabel),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericWithUnitsLabel).On_Value_Double_Changed(e)
                )
            );

        public static DependencyProperty Value_Preview_Property = DependencyProperty.Register(
            "Value_Preview",
            typeof(string),
            typeof(NumericWithUnitsLabel),
            new FrameworkPropertyMetadata(
                "null",
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericWithUnitsLabel).On_Value_Preview_Changed(e)
                )
            );

        public static DependencyProperty Null_Text_Property = DependencyProperty.Register(
            "Null_Text",
            typeof(string),
            typeof(NumericWithUnitsLabel),
            new FrameworkPropertyMetadata(
                "NULL",
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericWithUnitsLabel).On_Null_Text_Changed(e)
                )
            );

        public static DependencyProperty Units_Property = DependencyProperty.Register(
            "Units",
            typeof(UnitUtils.UnitID),
            typeof(NumericWithUnitsLabel),
            new FrameworkPropertyMetadata(
                UnitUtils.UnitID.None,
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericWithUnitsLabel).On_Units_Changed(e)
                )
            );

        /// <summary>
        /// Default true picks UnitUtils.Auto_Scale; false picks UnitUtils.Scale with
        /// Units_Prefix_When_Auto_Scale_Off, which is read only in that case.
        /// </summary>
        public static DependencyProperty Auto_Scale_Property = DependencyProperty.Register(
            "Auto_Scale",
            typeof(bool),
            typeof(NumericWithUnitsLabel),
            new FrameworkPropertyMetadata(
                true,
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericWithUnitsLabel).On_Auto_Scale_Changed(e)
                )
            );

        public static DependencyProperty Units_Prefix_When_Auto_Scale_Off_Property = DependencyProperty.Register(
            "Units_Prefix_When_Auto_Scale_Off",
            typeof(UnitUtils.PrefixID),
            typeof(NumericWithUnitsLabel),
            new FrameworkPropertyMetadata(
                UnitUtils.PrefixID.U,
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericWithUnitsLabel).On_Units_Prefix_When_Auto_Scale_Off_Changed(e)
                )
            );

        /// <summary>
        /// The default of -1 makes Update_Label_Size measure the width; any value of zero or more
        /// is used as the width directly.
        /// </summary>
        public static DependencyProperty Units_Width_Property = DependencyProperty.Register(
            "Units_Width",
            typeof(int),
            typeof(NumericWithUnitsLabel),
            new FrameworkPropertyMetadata(
                -1,
                FrameworkPropertyMetadataOptions.None,
                (d, e) => (d as NumericWithUnitsLabel).On_Units_Width_Changed(e)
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

        [Category("ValmeRix")]
        [Description("Whether the value represents Hertz, Volts, Amps, etc.")]
        public UnitUtils.UnitID Units
        {
            get { return (UnitUtils.UnitID)GetValue(Units_Property); }
            set { SetValue(Units_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("When true, the units will be scaled automatically. For example, 1234 with Units set to Hertz will yield 1.x kHz. But if set to false, then the units specified in Units_Prefix_When_Auto_Scale_Off will be used.")]
        public bool Auto_Scale
        {
            get { return (bool)GetValue(Auto_Scale_Property); }
            set { SetValue(Auto_Scale_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("This is only used when Auto_Scale is false, as it defines the units (None, Kilo, Milli, etc) to scale the number to ALWAYS.")]
        public UnitUtils.PrefixID Units_Prefix_When_Auto_Scale_Off
        {
            get { return (UnitUtils.PrefixID)GetValue(Units_Prefix_When_Auto_Scale_Off_Property); }
            set { SetValue(Units_Prefix_When_Auto_Scale_Off_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("The width of the units. Specify 0 to hide units altogether but still scale numbers (does not make much sense). Specify -1 to auto size based on maximum size that could be held (i.e. Mxxx, such as MHz). This way, in auto mode the label width will be fixed and not change as readings are changed from Mhz to Hz, for example. The padding will be on the right side.")]
        public int Units_Width
        {
            get { return (int)GetValue(Units_Width_Property); }
            set { SetValue(Units_Width_Property, value); }
        }



        /// <summary>
        /// Null until Bind runs; Update_Bound_Member reads through it and is called only from Bind
        /// and from the listener's callback, both after the field is set.
        /// </summary>
        EGenericListener GL;

        public void Bind( object obj, string property )
        {
            // The listener calls Bound_Member_PropertyChanged when the watched property changes; a
            // second Bind replaces this field with a new listener.
            GL = new EGenericListener(obj, property, Bound_Member_PropertyChanged);
            // Reads the current value at once, so the label does not stay at Null_Text until the
            // source first changes.
            Update_Bound_Member();
        }



        public NumericWithUnitsLabel()
        {
            this.InitializeComponent();

            // Size first, then text; dependency property callbacks don't fire for defaults, so
            // both must run here, after InitializeComponent has created the labels.
            Update_Label_Size();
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

        protected void On_Units_Changed(DependencyPropertyChangedEventArgs e)
        {
            // The unit abbreviation sets both the measured width and the shown text, so a Units
            // change needs both steps.
            Update_Label_Size();
            Update_Text();
        }

        protected void On_Units_Width_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Label_Size();
        }

        protected void On_Value_Preview_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Text();
        }

        protected void On_Auto_Scale_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Text();
        }

        protected void On_Units_Prefix_When_Auto_Scale_Off_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Text();
        }


        private void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Value_Double is a dependency property and may only be set on the thread that owns
            // the control, so the read is queued onto the UI thread instead of running on whatever
            // thread raised the event. e.PropertyName is not checked, so every change event the
            // listener delivers causes a read.
            UIUtils.Run_On_UI_Thread_Async( Bound_Member_PropertyChanged_UI );
        }

        private void Update_Label_Size()
        {
            if (Units_Width < 0)
            {
                // The measured text is a minus sign, "M" and "xxx" ahead of the abbreviation; for
                // an abbreviation "Hz" it measures "-MxxxHz", so the width does not change as
                // readings move between prefixes.
                string str = UnitUtils.Lookup_Dictionary[Units].Abbrev;

                Size S = UIUtils.MeasureString("-Mxxx" + str, LABEL_Unit);

                // Left and right padding are added to the measured width so the text still fits
                // once the label's padding is applied.
                LABEL_Unit.Width = S.Width + LABEL_Unit.Padding.Left + LABEL_Unit.Padding.Right;

            }
            else
            {
                // A width of 0 hides the unit text, while the number is still scaled.
                LABEL_Unit.Width = Units_Width;
            }
        }

        // The names the Si538x MCU loop panel sets in its markup: a text shown before the number, and
        // its number format, unit text, width behaviour and decimal hiding, kept as given.
        private string prefix;
        /// <summary>
        /// A plain CLR property: setting it does not call Update_Text, so a new prefix shows only
        /// when a later property change rebuilds the text.
        /// </summary>
        public string Prefix { get { return prefix; } set { prefix = value; } }
        public string FormatString { get; set; }
        public string Unit { get; set; }
        public string BehaviorWidth { get; set; }
        public string DecimalHiding { get; set; }

        private void Update_Text()
        {
            double? V;
            if( UIUtils.Is_Design_Time(this))
            {
                try
                {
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

            // In the null case the unit label still shows the plain abbreviation from
            // Lookup_Dictionary, with no prefix letter, next to Null_Text.
            if (V == null)
            {
                LABEL_Number.Content = Null_Text;
                LABEL_Unit.Content = UnitUtils.Lookup_Dictionary[Units].Abbrev;
            }
            else
            {
                // The scaled result is a single string; the regex below separates a trailing unit
                // from it.
                string str = Auto_Scale ? UnitUtils.Auto_Scale(V, Decimal_Places, Units) : UnitUtils.Scale(V, Decimal_Places, Units_Prefix_When_Auto_Scale_Off, Units);

                // Break into number and abbrev pieces
                Match m = Regex.Match( str, @"^(.+?)(\s*([pnumkKMGT])?([dDhH][zZ]|A|W|V|F|H|[oO][hH][mM]))?$" );
                // Group 1 is lazy, so it stops at the shortest start that lets the optional unit
                // group reach the end; for "1.23 kHz" that gives $1 "1.23" and $2 " kHz", keeping
                // the space. The unit group takes an optional p, n, u, m, k, K, M, G or T before a
                // d or h followed by z (as in Hz), A, W, V, F, H or Ohm in any case. When none
                // matches, $2 is empty and $1 is the whole string.
                if( m.Success )
                {
                    LABEL_Number.Content = m.Result("$1");
                    LABEL_Unit.Content = m.Result("$2");
                }
                else
                {
                    // Reached, for example, for an empty string, since group 1 needs at least one
                    // character; the whole string then goes to the number and the unit is cleared.
                    LABEL_Number.Content = str;
                    LABEL_Unit.Content = "";
                }
            }
            // Applied after both branches, so Null_Text gets the prefix too; with prefix "Gain"
            // and number "1.23" the label reads "Gain 1.23".
            if (!string.IsNullOrEmpty(prefix))
                LABEL_Number.Content = prefix + " " + LABEL_Number.Content;
        }

        private void Update_Bound_Member()
        {
            try
            {
                // The assignment runs On_Value_Double_Changed only when the value differs, because
                // a dependency property skips its callback when an equal value is set.
                this.Value_Double = GL.GetValue<double>();
            }
            catch (Exception)
            {
                // Type mismatch or some other exception thrown.
                this.Value_Double = null;
            }
        }

        private void Bound_Member_PropertyChanged_UI()
        {
            // Runs on the UI thread once Bound_Member_PropertyChanged has queued it.
            Update_Bound_Member();
        }

        #region INumericControl

        bool INumericControl.IsEnabled
        {
            get { return IsEnabled; }
            set { this.IsEnabled = value; }
        }

        #endregion
    }
}
