/*
 * Provides WPF user controls for editing a timing-device design: a design ID editor and a notes
 * editor bound two-way to the design, a right-aligned clock frequency combo, a crosstalk indicator
 * for one clock output, and a text box for percent or ppm-style values. The crosstalk indicator
 * listens for property changes on its output config only while it is loaded, and redraws its
 * glyph, tooltip and visibility from that state. The percent entry holds its source through a
 * BindCatch. It parses typed text into a RationalFraction and checks it against optional bounds
 * before writing it back, and it redraws its text whenever the bound property changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using NotifyPropertyChanged = Com.ValmeRix.Timing.Device.WPF.Misc.NotifyPropertyChanged;

namespace Com.ValmeRix.Timing.Device.WPF.Controls {
    /// <summary>
    /// Interaction logic for NewDesignIntroDiagram.xaml
    /// </summary>
    public partial class NewDesignIntroDiagram : UserControl {

        public NewDesignIntroDiagram () {
            this.InitializeComponent ();
        }
    }


    public partial class DesignIDControl : UserControl {

        public DesignIDControl () {
            this.InitializeComponent ();
        }

        /// <summary>
        /// Runs the macro replacement on the data before binding, so the text box shows the data as
        /// it stands after that step. The TwoWay binding writes edits straight back to the property
        /// named by User_Scratch_Key. Both padding selectors bind to the same padding property, one
        /// with StringPadding.Space and one with StringPadding.Null.
        /// </summary>
        public void Bind ( IUserScratchBasedDesignID data ) {
            this.Replace_Design_ID_Text_Macros ( data );
            this.Text.SetBinding ( DevExpress.Xpf.Editors.TextEdit.TextProperty , new Binding ( ) {
                Source = data ,
                Path = new PropertyPath ( SingleDeviceDesign.User_Scratch_Key ) ,
                Mode = BindingMode.TwoWay ,
            } );
            // The mask length comes from the data. For example, a User_Scratch_Length of 4 builds
            // "(A|0|\d){0,4}", which caps entry at four repeats and still allows empty text.
            this.Text.Mask = @"(A|0|\d){0," + data.User_Scratch_Length.ToString () + @"}";
            this.Right.Bind ( data , SingleDeviceDesign.User_Scratch_Padding_Key , StringPadding.Space );
            this.Left.Bind ( data , SingleDeviceDesign.User_Scratch_Padding_Key , StringPadding.Null );
        }
    }

    public partial class DesignNotesControl : UserControl {
        public DesignNotesControl () {
            this.InitializeComponent ();
        }

        /// <summary>
        /// Reads and writes the Text of the Desc element directly. It has no dependency property of
        /// its own, so it cannot itself be the target of a binding.
        /// </summary>
        [Description ( "Controls the text at the top." )]
        [Category ( "ValmeRix" )]
        public String Description {
            get { return (String)this.Desc.GetValue ( TextBlock.TextProperty ); }
            set { this.Desc.SetValue ( TextBlock.TextProperty, value ); }
        }

        /// <summary>
        /// TwoWay binding to the property named by Notes_Key, so text typed in the editor is stored
        /// on the design.
        /// </summary>
        public void Bind ( ISingleDeviceDesign design ) {
            this.Notes.SetBinding ( DevExpress.Xpf.Editors.TextEdit.TextProperty , new Binding ( ) {
                Source = design ,
                Path = new PropertyPath ( SingleDeviceDesign.Notes_Key ) ,
                Mode = BindingMode.TwoWay ,
            } );
        }
    }


    public class ClockFrequencyComboEditControl : RationalFractionFrequencyComboEditControl {
        public ClockFrequencyComboEditControl () {
            this.Combo_Edit.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
        }

        public void Bind ( IClock clock , IEnumerable<RationalFraction> frequencies ) {
            // Set before the base binding runs, so the base already has this value when it binds.
            this.Decimal_Paces = -1;
            base.Bind ( clock , ClockFrequency.Frequency_Key , frequencies );
        }
    }

    public partial class ClockOutputCrosstalkIndicatorControl : UserControl , IBindClock, IBindClock<ISingleDeviceDesign> {
        /// <summary>
        /// The output config being watched. Its PropertyChanged handler is attached only while the
        /// control is loaded and an output is set.
        /// </summary>
        protected IDesignCrosstalkativeClockOutputConfig Output;
        /// <summary>
        /// Chosen per part family of the output's design. It is null when there is no output or
        /// design, and then neither the Always nor the CollapseIfOK branch in Update can match.
        /// </summary>
        private IPartFamilyUIService UIS;
        /// <summary>
        /// Read only by Compute_ToolTip, where it gates the optimizer hint.
        /// </summary>
        public bool Show_Crosstalk_Wizard_Tooltip = true;

        #region Constructors
        /// <summary>
        /// The glyph is made fully opaque only at run time. Locked-feature changes trigger a
        /// redraw, and Load1/Unload1 tie the event subscription to loading and unloading of the
        /// control.
        /// </summary>
        public ClockOutputCrosstalkIndicatorControl () {
            InitializeComponent ();
            if ( UIUtils.Is_Run_Time ( this ) ) {
                this.Glyph.Opacity = 1;
            }

            this.Run_On_TimingAPI_LockedFeatureEnableChanged ( Update );
            this.Run_Load_Unload ( Load1 , Unload1 );
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Looks the output up by name. If the result is not an
        /// IDesignCrosstalkativeClockOutputConfig, the cast yields null and an ArgumentException is
        /// thrown.
        /// </summary>
        public void Bind ( ISingleDeviceDesign design , string clock_name ) {
            IDesignCrosstalkativeClockOutputConfig output = design.Config.Outputs [ clock_name ] as IDesignCrosstalkativeClockOutputConfig;

            if ( output == null ) {
                throw new ArgumentException ( clock_name + " not found" );
            }

            Bind ( output );
        }


        /// <summary>
        /// Order matters here. The handler is removed from the old output before the field is
        /// replaced, and it is attached to the new one only if the control is already loaded;
        /// otherwise Load1 attaches it later. With a null output, UIS becomes null and Update
        /// leaves the control as it is.
        /// </summary>
        public void Bind ( IDesignCrosstalkativeClockOutputConfig output ) {
            this.Unload1 ();
            this.Output = output;
            if ( this.IsLoaded ) {
                this.Load1 ();
            }
            this.UIS = this.Output?.Design == null ? null : PartFamilyUIServices.Service ( this.Output.Design.Part.ID );


            this.Update ();
        }
        #endregion

        #region Private methods
        private void Output_PropertyChanged ( object sender , System.ComponentModel.PropertyChangedEventArgs e ) {
            // Only these property names cause a redraw. Any other property that should change the
            // indicator has to be added to this list.
            if ( new List<string> { ClockFrequency.Frequency_Key , DesignCrosstalkativeClockOutputConfig.Crosstalk_State_Key , DesignCrosstalkativeClockOutputConfig.Crosstalk_Score_Key , DesignCrosstalkativeClockOutputConfig.Integration_Bandwidth_Key , nameof ( IDesignCrosstalkativeClockOutputConfig.Crosstalk_Warnings ) , ClockConfig.Mode_Key }.Contains ( e.PropertyName ) ) {
                this.Update ();
            }
        }
        #endregion

        /// <summary>
        /// Picks the glyph in this order: a filled cross when fundamental or harmonic crosstalk
        /// exists, a hollow cross when the part family asks for the indicator Always, and otherwise
        /// a zero local opacity with no tooltip. The fade target comes from Get_Opacity. The local
        /// opacity decides whether a CollapseIfOK policy collapses the control.
        /// </summary>
        private void Update () {
            if ( this.Output != null ) {
                var opacity = this.Get_Opacity ();

                object image = null;
                string tt = this.Compute_ToolTip ();
                var vis = this.UIS?.Crosstalk_Indicator_Visibility ( this.Output.Design );

                if ( this.Output.Has_Fundamental_Crosstalk () || this.Output.Has_Harmonic_Crosstalk () ) {
                    image = this.Images [ "Cross_BMP" ];
                } else if ( vis == CrosstalkIndicatorVisibility.Always ) {
                    image = this.Images [ "Cross_Hollow_BMP" ];
                } else {
                    opacity = 0;
                    tt = null;
                }

                var opacity2 = this.Get_Opacity ();
                // Fades only when the target opacity or the image actually differs, so repeated
                // updates with the same state start no new animation.
                if ( this.Glyph.Opacity != opacity2 || this.Glyph.Source != image ) {
                    // The result of FadeTo is discarded. Update does not wait for the fade before
                    // setting the tooltip and visibility.
                    var _ = this.Glyph.FadeTo ( image as ImageSource , opacity2 );
                }
                this.Glyph.ToolTip = tt;

                if ( opacity == 0 && vis == CrosstalkIndicatorVisibility.CollapseIfOK ) {
                    this.Visibility = Visibility.Collapsed;
                } else {
                    this.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Builds a header line naming the output, the warnings indented below it, and a jitter
        /// sentence when an integration bandwidth is set. It adds an optimizer hint only when there
        /// are warnings, the wizard flag is on and the design's meta supports the optimizer. For
        /// example, output "CLK0" with two warnings gives the header followed by two indented
        /// lines.
        /// </summary>
        protected virtual string Compute_ToolTip () {
            var sb1 = new IndentedStringBuilder ( string.Format ( "{0} has crosstalk issue." , this.Output.Name ) );

            var wrns = this.Output.Crosstalk_Warnings.Any ();
            if ( wrns ) {
                sb1.Indent ();
                foreach ( var wrn in this.Output.Crosstalk_Warnings ) {
                    sb1.AppendLine ( wrn );
                }
            }

            if ( this.Output.Integration_Bandwidth != null ) {
                var bw = this.Output.Integration_Bandwidth.Format_QMN ();
                string ex = "";
                sb1.AppendFormatLine ( @"Indicates an estimated jitter at or below {0}{1}. Click to open in timing wizard." , bw , ex );
            }

            if ( wrns && this.Show_Crosstalk_Wizard_Tooltip ) {
                if ( this.Output.Design.Meta.Supports_Crosstalk_Optimizer ) {
                    sb1.AppendLine ( "Click to open in optimizer wizard." );
                }
            }
            return sb1.Build ().ToString ();
        }

        /// <summary>
        /// Returns 1 only when an output is set and its Show_Crosstalk_Indicator is true; in every
        /// other case it returns 0.
        /// </summary>
        private double Get_Opacity () {
            if ( this.Output != null ) {
                if ( this.Output.Show_Crosstalk_Indicator ) {
                    return 1;
                }
            }
            return 0;
        }


        #region IBindClock<ISingleDeviceDesign>
        /// <summary>
        /// Forwards the interface's Tag to the control's own Tag property.
        /// </summary>
        object IBindClock<ISingleDeviceDesign>.Tag {
            get {return this.Tag;}
            set {this.Tag = value;}
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Matches the bool-taking callback signature used for locked-feature changes; the flag
        /// itself is ignored.
        /// </summary>
        private void Update ( Boolean notused ) {
            this.Update ();
        }

        private void Load1 () {
            if ( this.Output != null ) {
                this.Output.PropertyChanged += this.Output_PropertyChanged;
            }
        }

        /// <summary>
        /// Removing a handler that was never added has no effect in C#, so the unconditional call
        /// at the start of Bind is harmless.
        /// </summary>
        private void Unload1 () {
            if ( this.Output != null ) {
                this.Output.PropertyChanged -= this.Output_PropertyChanged;
            }
        }
        #endregion

    }


    public partial class PercentTextEntryControl : UserControl, ISimpleBinding {
        /// <summary>
        /// Percent shows the value times 100 followed by "%". PPx leaves formatting to
        /// Human.Rationalfraction_To_Formatted_Percent.
        /// </summary>
        public enum FormatMode {
            Percent ,
            PPx ,
        }

        /// <summary>
        /// A placeholder binding source, so Value and the formatting code have a BindCatch to read
        /// from before a caller binds a real object.
        /// </summary>
        private class VM :NotifyPropertyChanged {
            public static string PROP_NAME;

            public VM () {}
            public RationalFraction Prop {
                get {return base.Get<RationalFraction> ( "Prop" );}
                set {base.Set ( "Prop" , value );}
            }
        }

        /// <summary>
        /// With the default minimum of 0, any negative result is rejected. A null Max_Value means
        /// there is no upper check.
        /// </summary>
        public RationalFraction Min_Value = RationalFraction.FromUInt32 ( 0 );
        public RationalFraction Max_Value;

        /// <summary>
        /// Holds the bound object, the property name and the change callback. Bind disposes the
        /// previous one before creating a new one.
        /// </summary>
        private BindCatch bc;
        private int suppress;

        /// <summary>
        /// Binds first to a fresh VM so bc is never null. The Validate handler is attached only
        /// outside the designer, so typed input is parsed only at run time. The design-time value
        /// is applied last.
        /// </summary>
        public PercentTextEntryControl () {
            this.InitializeComponent ();

            this.Bind ( new VM () , "Prop" );

            if ( !UIUtils.Is_Design_Time ( this ) ) {
                this.Percent.Validate += this.Text1_Validate;
            }

            this.On_Design_Time_Value_Changed_ ();
        }

        #region DPs
        /// <summary>
        /// The default is PPx. Changing the mode redraws the text through Update.
        /// </summary>
        public static DependencyProperty Format_Mode_Property = DependencyProperty.Register(
            "Format_Mode" ,
            typeof ( FormatMode ) ,
            typeof ( PercentTextEntryControl ) ,
            new FrameworkPropertyMetadata ( FormatMode.PPx , FrameworkPropertyMetadataOptions.None , ( o , args ) => ( (PercentTextEntryControl)o ).On_Format_Mode_Changed ( args ) )
            );

        /// <summary>
        /// Applied to Value only when running in the designer, through
        /// On_Design_Time_Value_Changed_.
        /// </summary>
        public static DependencyProperty Design_Time_Value_Property = DependencyProperty.Register(
            "Design_Time_Value" ,
            typeof ( double ) ,
            typeof ( PercentTextEntryControl ) ,
            new FrameworkPropertyMetadata ( 0.0 , FrameworkPropertyMetadataOptions.None , ( o , args ) => ( (PercentTextEntryControl)o ).On_Design_Time_Value_Changed ( args ) )
            );

        public static DependencyProperty Description_Property = DependencyProperty.Register(
            "Description" ,
            typeof ( String ) ,
            typeof ( PercentTextEntryControl ) ,
            new FrameworkPropertyMetadata ( "" )
            );

        /// <summary>
        /// Defaults to true, so a disabled control normally shows no validation error.
        /// </summary>
        public static DependencyProperty Hide_Validation_Error_If_Disabled_Property = DependencyProperty.Register(
            "Hide_Validation_Error_If_Disabled" ,
            typeof ( Boolean ) ,
            typeof ( PercentTextEntryControl ) ,
            new FrameworkPropertyMetadata ( true )
            );
        #endregion

        /// <summary>
        /// Reads through bc and writes with Set_With_Catch. A successful write raises the bound
        /// object's change event, which calls Update.
        /// </summary>
        public RationalFraction Value {
            get { return (RationalFraction)this.bc.VALUE<RationalFraction> (); }
            set {this.bc.Set_With_Catch ( value );}
        }

        /// <summary>
        /// Returns an empty string for a null Value.
        /// </summary>
        public string Value_Formatted {
            get {
                if ( this.Value == null ) {
                    return "";
                }

                if ( this.Format_Mode == FormatMode.Percent ) {
                    // Value is multiplied by 100 before formatting to 100 digits. The text ends
                    // with a "%" sign, like Value_Formatted2.
                    var vpc = this.Value * RationalFraction.FromUInt32 ( 100 );
                    var v2 = vpc.Format ( 100 ) + "%";
                    return v2;
                } else {
                    return Human.Rationalfraction_To_Formatted_Percent ( this.Value );
                }
            }
        }

        [Description ( "Whether to format as % or ppm/ppb/ppt" )]
        [Category ( "ValmeRix" )]
        public FormatMode Format_Mode {
            get { return (FormatMode)this.GetValue ( Format_Mode_Property ); }
            set { this.SetValue ( Format_Mode_Property, value ); }
        }

        [Description ( "Design time value to display. Not used at all at runtime." )]
        [Category ( "ValmeRix" )]
        public double Design_Time_Value {
            get { return (double)this.GetValue ( Design_Time_Value_Property ); }
            set { this.SetValue ( Design_Time_Value_Property, value ); }
        }

        [Description ( "A short label, all lower case, used in validation errors such 'desired step size'" )]
        [Category ( "ValmeRix" )]
        public String Description {
            get { return (String)this.GetValue ( Description_Property ); }
            set { this.SetValue ( Description_Property, value ); }
        }

        [Description ( "When true, no error is shown if the value is out-of-range/etc but the control is disabled" )]
        [Category ( "ValmeRix" )]
        public Boolean Hide_Validation_Error_If_Disabled {
            get { return (Boolean)this.GetValue ( Hide_Validation_Error_If_Disabled_Property ); }
            set { this.SetValue ( Hide_Validation_Error_If_Disabled_Property, value ); }
        }

        /// <summary>
        /// Both checks run before the old BindCatch is disposed. Only a property whose type a
        /// RationalFraction can be assigned to is accepted, and Update shows the bound value at
        /// once.
        /// </summary>
        public void Bind ( object obj , string property ) {
            if ( obj == null ) {
                throw new ArgumentNullException ( "obj is null" );
            }
            if ( String.IsNullOrEmpty ( property ) ) {
                throw new ArgumentNullException ( "property is null or empty" );
            }

            if ( this.bc != null ) {
                this.bc.Dispose ();
            }
            this.bc = new BindCatch ( obj , property , this.Bound_Member_PropertyChanged );
            if ( !typeof ( RationalFraction ).IsAssignableFrom ( this.bc.Property_Type ) ) {
                throw new ArgumentException ( "PercentTextEntryControl.Bind() can only bind to RationalFraction" );
            }

            this.Update ();
        }

        /// <summary>
        /// An error is reported only when the control is enabled or hiding is turned off. If the
        /// control is disabled and hiding is on, e is marked valid, but RF is null, so Value is
        /// left unchanged.
        /// </summary>
        private void Text1_Validate ( object sender , DevExpress.Xpf.Editors.ValidationEventArgs e ) {
            var validator = this.Get_Validator ( e.Value == null ? "" : e.Value.ToString () );
            if ( validator.Has_Error ) {
                if ( this.IsEnabled || !this.Hide_Validation_Error_If_Disabled ) {
                    e.IsValid = false;
                    e.ErrorContent = validator.Error_Message;
                    return;
                }
            }

            e.IsValid = true;
            // RF is set only on a fully successful parse within bounds, so only then is the bound
            // property written.
            if ( validator.RF != null ) {
                this.Value = validator.RF;
            }
        }

        private void Bound_Member_PropertyChanged ( object sender , System.ComponentModel.PropertyChangedEventArgs e ) {
            this.Update ();
        }

        protected void On_Format_Mode_Changed ( DependencyPropertyChangedEventArgs e ) {
            this.Update ();
        }

        protected void On_Design_Time_Value_Changed ( DependencyPropertyChangedEventArgs e ) {
            this.On_Design_Time_Value_Changed_ ();
        }

        /// <summary>
        /// Pushes the current formatted value into the text box; suppress is raised around that
        /// write.
        /// </summary>
        private void Update () {
            this.suppress++;
            this.Percent.Text = this.Value_Formatted;
            this.suppress--;
        }

        /// <summary>
        /// Same formatting as Value_Formatted but for any fraction. Used to print the input and the
        /// limits in range errors.
        /// </summary>
        private string Value_Formatted2 ( RationalFraction rf ) {
            if ( rf == null ) {
                return "";
            }

            if ( this.Format_Mode == FormatMode.Percent ) {
                var vpc = rf * RationalFraction.FromUInt32 ( 100 );
                var v2 = vpc.Format ( 100 ) + "%";
                return v2;
            } else {
                return Human.Rationalfraction_To_Formatted_Percent ( rf );
            }
        }

        /// <summary>
        /// Either Error_Message or RF is filled, never both. Has_Error treats an empty message as
        /// success.
        /// </summary>
        class Validator {
            public String Error_Message;
            public RationalFraction RF;

            public bool Has_Error { get {return !String.IsNullOrEmpty ( this.Error_Message );}}
        }

        /// <summary>
        /// Turns text into a Validator. Blank text is reported as "Empty", and text not matching
        /// the pattern as "Invalid". A parsed value below Min_Value or above Max_Value gives a
        /// range message. Any exception, such as a failed lookup or conversion, ends in the catch.
        /// </summary>
        private Validator Get_Validator ( String text ) {
            try {
                if ( String.IsNullOrWhiteSpace ( text ) ) {
                    return new Validator { Error_Message = "Empty " + this.Description };
                }

                // The pattern allows a number with an optional decimal point, then a unit, and has
                // no end anchor, so trailing text is ignored. For "50ppm", group 1 is "50" and
                // group 2 is "ppm". The pattern has no sign, so "-5%" fails; "5." matches, but
                // ".5" does not.
                var match = Regex.Match ( text , @"^\s*(\d+\.?\d*)\s*(%|ppb|ppm|ppt|ppq)\s*" , RegexOptions.IgnoreCase );
                if ( !match.Success ) {
                    return new Validator { Error_Message = "Invalid " + this.Description + ". Please enter a valid value. For example 50ppm or 0.005%" };
                }

                var mantissa = new RationalFraction ( match.Result ( "$1" ) );
                var units = match.Result ( "$2" );
                // The parsed number is multiplied by the table entry (the unit's part of one) for the unit as typed, so every
                // unit lands on the same scale as Value, Min_Value and Max_Value. A unit missing
                // from the table throws, and the catch below turns that into an "Invalid" message.
                mantissa = mantissa * new RationalFraction ( TimingDeviceGlobals.Percentages [ units ] );

                // The bound checks are strict, so a value equal to Min_Value or Max_Value is
                // accepted.
                if ( this.Min_Value != null ) {
                    if ( mantissa < this.Min_Value ) {
                        return new Validator { Error_Message = "Input of " + this.Value_Formatted2 ( mantissa ) + " is below the minimum " + this.Value_Formatted2 ( this.Min_Value ) };
                    }
                }
                if ( this.Max_Value != null ) {
                    if ( mantissa > this.Max_Value ) {
                        return new Validator { Error_Message = "Input of " + this.Value_Formatted2 ( mantissa ) + " is above the maximum " + this.Value_Formatted2 ( this.Max_Value ) };
                    }
                }

                return new Validator { RF = mantissa };
            } catch ( Exception ent ) {
                return new Validator { Error_Message = "Invalid " + this.Description + ". " + ent.Message };
            }
        }

        /// <summary>
        /// Only in the designer, converts the double to a RationalFraction and writes it through
        /// Value.
        /// </summary>
        private void On_Design_Time_Value_Changed_ () {
            if ( UIUtils.Is_Design_Time ( this ) ) {
                this.Value = new RationalFraction ( this.Design_Time_Value );
            }
        }
    }
}
