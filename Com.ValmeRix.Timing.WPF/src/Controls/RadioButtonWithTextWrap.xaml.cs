/*
 * A user control that pairs an inner RadioButton with two text blocks, Text1 and an optional
 * Text2, where a press on the text can act as a click on the radio. Dependency property callbacks
 * copy each property into the named child elements, while UpdateBold and UpdateVisibilityOfText2
 * recompute Text1's weight and Text2's visibility from several properties at once. Bind ties the
 * checked state to a member of another object: UpdateIsChecked pulls the member's value into the
 * radio, Radio_Button_Checked writes Binding_Checked_Value back, and the Ignore_Selection_Change
 * counter keeps the two directions from feeding each other. On load, radios in the same panel that
 * have no group name get a shared generated one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using A;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for RadioButtonWithTextWrap.xaml
    /// </summary>
    public partial class RadioButtonWithTextWrap : UserControl, IInputNeeded
    {
        /// <summary>
        /// Read only by Text_Block2_MouseLeftButtonDown; when false, a press on Text2 is left
        /// unhandled and does not click the radio.
        /// </summary>
        public static DependencyProperty Click_Radio_On_Text2_Click_Property = DependencyProperty.Register(HJL.ZZ(29530), typeof(bool), typeof(RadioButtonWithTextWrap), new FrameworkPropertyMetadata(true) );

        /// <summary>
        /// The callback runs only when Text1 changes, so this default is not copied into
        /// Text_Block1 until Text1 is set.
        /// </summary>
        public static DependencyProperty Text1_Property = DependencyProperty.Register(HJL.ZZ(19314), typeof(string), typeof(RadioButtonWithTextWrap), new FrameworkPropertyMetadata(HJL.ZZ(19314), FrameworkPropertyMetadataOptions.None,
            (o, e) => ( (RadioButtonWithTextWrap) o).On_Text1_Changed( e ) ) );
        /// <summary>
        /// With the null default, Has_Text2 is false until Text2 is set; the callback does not run
        /// for the default, which is why the constructor collapses Text_Block2 itself.
        /// </summary>
        public static DependencyProperty Text2_Property = DependencyProperty.Register(HJL.ZZ(19325), typeof(string), typeof(RadioButtonWithTextWrap), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, 
            (o, e) => ( (RadioButtonWithTextWrap) o).On_Text2_Changed( e ) ) );
        public static DependencyProperty Hide_Text2_Property = DependencyProperty.Register(HJL.ZZ(19336), typeof(bool), typeof(RadioButtonWithTextWrap), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, 
            (o, e) => ( (RadioButtonWithTextWrap) o).On_Hide_Text2_Changed( e ) ) );
        /// <summary>
        /// Empty by default, which lets the Loaded handler generate a per-panel group name; any
        /// value set here goes straight to RadioButton.GroupName.
        /// </summary>
        public static DependencyProperty Group_Name_Property = DependencyProperty.Register(HJL.ZZ(29583), typeof(string), typeof(RadioButtonWithTextWrap), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.None,
            (o, e) => ( (RadioButtonWithTextWrap) o).On_Group_Name_Changed( e ) ) );
        /// <summary>
        /// Reuses ToggleButton's nullable IsChecked property; UpdateBold reads it for the Selected
        /// case.
        /// </summary>
        public static readonly DependencyProperty IsChecked_Property = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty.AddOwner(typeof(RadioButtonWithTextWrap));
        public static DependencyProperty Bold_Text1_Property = DependencyProperty.Register(HJL.ZZ(19357), typeof(BoldText1), typeof(RadioButtonWithTextWrap ), new FrameworkPropertyMetadata(BoldText1.OnlyIfText2NotEmpty, FrameworkPropertyMetadataOptions.None,
            (o, e) => ( (RadioButtonWithTextWrap) o).On_Bold_Text1_Changed( e ) ) );
        public static DependencyProperty Show_Radio_Property = DependencyProperty.Register(HJL.ZZ(29604), typeof (bool ), typeof(RadioButtonWithTextWrap), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None,
            (o, e) => ( (RadioButtonWithTextWrap) o).On_Show_Radio_Changed( e ) ) );
        /// <summary>
        /// Applied to both text blocks on change; an IsEnabled change also overwrites both
        /// foregrounds, so whichever ran last decides the colour.
        /// </summary>
        public static DependencyProperty Text_Color_Property = DependencyProperty.Register(HJL.ZZ(29625), typeof(Color), typeof(RadioButtonWithTextWrap), new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.None,
           (o, e) => ( (RadioButtonWithTextWrap) o).On_Text_Color_Changed( e ) ) );

        /// <summary>
        /// A plain event raised by OnChecked with a RoutedEventArgs that names no routed event, so
        /// it reaches direct subscribers only and does not travel the element tree.
        /// </summary>
        public event RoutedEventHandler Checked;

        /// <summary>
        /// Gets and sets the member chosen by Bind; it stays null until Bind is called, and until
        /// then checks are not written anywhere.
        /// </summary>
        protected Binding_Evaluator_Generic Bound_Member;
        /// <summary>
        /// The value the bound member must match for the radio to be checked, and the value written
        /// to it when the radio gets checked.
        /// </summary>
        protected object Binding_Checked_Value;

        /// <summary>
        /// Count of objects that want IsChecked ignored
        /// </summary>
        protected int Ignore_Selection_Change;

        public RadioButtonWithTextWrap()
        {
            // Must come first, since the lines below use RadioButton and Text_Block2, which the
            // markup creates.
            InitializeComponent();

            // Two-way binding from RadioButton.IsChecked to the path HJL.ZZ(18268) with this
            // control as the source, so a change on either end is copied to the other.
            Binding b = new Binding();
            b.Source = this;
            b.Path = new PropertyPath(HJL.ZZ(18268));
            b.Mode = BindingMode.TwoWay;

            var o = RadioButton.SetBinding( RadioButton.IsCheckedProperty, b );

            Text_Block2.Visibility = Visibility.Collapsed;

            Loaded += new RoutedEventHandler( RadioButtonWithTextWrap_Loaded );
            IsEnabledChanged += new DependencyPropertyChangedEventHandler( RadioButtonWithTextWrap_IsEnabledChanged );
            // BoldText1.Selected follows the check.
            RadioButton.Checked += ( s, e ) => UpdateBold();
            RadioButton.Unchecked += ( s, e ) => UpdateBold();

            // Sets the initial weight, because the Bold_Text1 callback does not run for its
            // default value.
            UpdateBold();
        }

        /// <summary>
        /// Whether a click on Text2 line will be equivalent to clicking Text1/radio. Default is true.
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Whether a click on Text2 line will be equivalent to clicking Text1/radio. Default is true.")]
        public bool Click_Radio_On_Text2_Click
        {
            get { return ( bool ) GetValue( Click_Radio_On_Text2_Click_Property ); }
            set { SetValue( Click_Radio_On_Text2_Click_Property, value ); }
        }

        /// <summary>
        /// Standard radio button text.
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Standard radio button text.")]
        public string Text1
        {
            get { return ( string ) GetValue( Text1_Property ); }
            set { SetValue( Text1_Property, value ); }
        }

        /// <summary>
        /// Optional text under Text1. If empty, no space is taken up.
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Optional text under Text1. If empty, no space is taken up.")]
        public string Text2
        {
            get { return ( string ) GetValue( Text2_Property ); }
            set { SetValue( Text2_Property, value ); }
        }

        /// <summary>
        /// Normally Text2 is displayed if not empty. This provides a way to force it collapsed.
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Normally Text2 is displayed if not empty. This provides a way to force it collapsed.")]
        public bool Hide_Text2
        {
            get { return ( bool ) GetValue( Hide_Text2_Property ); }
            set { SetValue( Hide_Text2_Property, value ); }
        }

        /// <summary>
        /// Gets/sets the name that specifies which radio button controls are mutually exclusive
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Gets/sets the name that specifies which radio button controls are mutually exclusive")]
        public string Group_Name
        {
            get { return ( string ) GetValue( Group_Name_Property ); }
            set { SetValue( Group_Name_Property, value ); }
        }

        public bool Has_Text2
        {
            // Whitespace counts as text; only null or empty gives false.
            get { return !string.IsNullOrEmpty( Text2 ); }
        }

        public bool Input_Needed
        {
            // Reads RadioButton's flag only; the setter keeps Text_Block1's flag in step with it.
            get { return UIElementDepProps.GetInput_Needed( RadioButton ); }
            set
            {
                UIElementDepProps.SetInput_Needed( RadioButton, value );
                UIElementDepProps.SetInput_Needed( Text_Block1, value );
            }
        }

        /// <summary>
        /// This is displayed in VS.NET property editor
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"),System.ComponentModel.Description("This is displayed in VS.NET property editor")]
        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsChecked_Property); }
            set { SetValue(IsChecked_Property, value); }
        }

        /// <summary>
        /// Under what conditions Text1 should be bold.
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Under what conditions Text1 should be bold.")]
        public BoldText1 Bold_Text1
        {
            get { return ( BoldText1 ) GetValue( Bold_Text1_Property ); }
            set { SetValue( Bold_Text1_Property, value ); }
        }

        [System.ComponentModel.Category("ValmeRix"), System.ComponentModel.Description("Allows the circular radio button to be hidden (collapsed), leaving Text1 and Text2 visible.")]
        public bool Show_Radio
        {
            get { return ( bool ) GetValue( Show_Radio_Property ); }
            set { SetValue( Show_Radio_Property, value ); }
        }

        /// <summary>
        /// This is displayed in VS.NET property editor
        /// </summary>
        [System.ComponentModel.Category("ValmeRix"),System.ComponentModel.Description("This is displayed in VS.NET property editor")]
        public Color Text_Color
        {
            get { return (Color)GetValue(Text_Color_Property); }
            set { SetValue(Text_Color_Property, value); }
        }

        /// <summary>
        /// Replaces any earlier binding: the old evaluator is disposed before the new one is
        /// created, then UpdateIsChecked sets the radio from the member's current value at once
        /// instead of waiting for a change notification.
        /// </summary>
        public void Bind( object obj, string property, object checked_value )
        {
            if ( Bound_Member != null )
                Bound_Member.Dispose();

            Bound_Member = new Binding_Evaluator_Generic( obj, property, Bound_Member_PropertyChanged );
            Binding_Checked_Value = checked_value;

            UpdateIsChecked();
        }

        protected virtual void Bound_Member_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            // UpdateIsChecked touches RadioButton, which WPF allows only on its owning thread, so
            // a change raised on another thread is run on the UI thread and waited for.
            UIUtils.Run_On_UI_Thread_Sync( delegate { UpdateIsChecked(); } );
        }

        protected virtual void Radio_Button_Checked( object sender, RoutedEventArgs e )
        {
            // While UpdateIsChecked is setting the radio, the counter is above zero and this
            // returns, so a check that only mirrors the bound member is neither written back nor
            // reported through Checked.
            if ( Ignore_Selection_Change > 0 )
                return;

            // Held above zero while writing, so a change notification from the member that comes
            // back through UpdateIsChecked can't re-enter here and write again.
            Ignore_Selection_Change++;

            if ( Bound_Member != null )
                Bound_Member.Set_With_Catch( Binding_Checked_Value );

            Ignore_Selection_Change--;

            // Raised after the counter is restored, and also when no member is bound.
            OnChecked();
        }

        private void Text_Block1_MouseLeftButtonDown( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            // Marking the press handled stops it from bubbling further; it is then passed on to
            // RadioButton through PerformClick.
            e.Handled = true;
            RadioButton.PerformClick();
        }

        private void Text_Block2_MouseLeftButtonDown( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            // When false, the press stays unhandled and keeps bubbling without clicking the radio.
            if ( Click_Radio_On_Text2_Click )
            {
                e.Handled = true;
                RadioButton.PerformClick();
            }
        }

        void RadioButtonWithTextWrap_Loaded( object sender, RoutedEventArgs e )
        {
            // An explicit Group_Name wins; a name is generated only while it is empty.
            if ( string.IsNullOrEmpty( Group_Name ) )
            {
                // If the parent of this is panel, then set the groupname to something unique for the panel. 
                // This allows multiple RadioButtonWithTextWrap to co-exist on a panel.

                Panel p = Parent as Panel;
                // Outside a Panel there are no siblings to search, so the inner radio's group name
                // is left unchanged.
                if ( p == null )
                    return;

                // One name per panel, taken from its hash code: a panel with hash 4711 yields the
                // HJL.ZZ(29339) prefix followed by 4711. Every sibling's Loaded computes the same
                // name, so loading order does not matter.
                string group_name = HJL.ZZ(29339) + p.GetHashCode().ToString();

                foreach ( RadioButtonWithTextWrap rb in UIUtils.Find_Controls< RadioButtonWithTextWrap >( p ) )
                {
                    // Only radios with no group yet are touched, so one already given a name keeps
                    // it; the name goes onto the inner RadioButton, and Group_Name itself stays
                    // empty.
                    if ( string.IsNullOrEmpty( rb.RadioButton.GroupName ) )
                        rb.RadioButton.GroupName = group_name;
                }
            }
        }

        protected void On_Text1_Changed( DependencyPropertyChangedEventArgs e )
        {
            Text_Block1.Text = Text1;
        }

        protected void On_Text2_Changed( DependencyPropertyChangedEventArgs e )
        {
            Text_Block2.Text = Text2;

            // Hand cursor only when there is text to click; On_Show_Radio_Changed also sets this
            // cursor, and the later call decides.
            Text_Block2.Cursor = ( Has_Text2 ? Cursors.Hand : Cursors.Arrow );

            // Both Text2's visibility and Text1's weight depend on Text2, so both are recomputed
            // here.
            UpdateVisibilityOfText2();
            UpdateBold();
        }

        protected void On_Hide_Text2_Changed( DependencyPropertyChangedEventArgs e )
        {
            UpdateVisibilityOfText2();
        }

        void RadioButtonWithTextWrap_IsEnabledChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            // Black when enabled and grey (100, 100, 100) when disabled; this replaces any
            // Text_Color brush until Text_Color changes again.
            Text_Block1.Foreground = Text_Block2.Foreground = new SolidColorBrush( ( IsEnabled ? Colors.Black : Color.FromRgb( 100, 100, 100 ) ) );
        }

        protected void On_Group_Name_Changed( DependencyPropertyChangedEventArgs e )
        {
            RadioButton.GroupName = Group_Name;
        }

        protected void On_Bold_Text1_Changed( DependencyPropertyChangedEventArgs e )
        {
            UpdateBold();
        }

        protected virtual void OnChecked()
        {
            if ( Checked != null )
                Checked( this, new RoutedEventArgs() );
        }

        protected void On_Show_Radio_Changed( DependencyPropertyChangedEventArgs e )
        {
            RadioButton.SetVisible( Show_Radio );
            // Hand cursor on both text blocks only while the radio is shown.
            Text_Block1.Cursor = Text_Block2.Cursor = ( Show_Radio ? Cursors.Hand : Cursors.Arrow );
        }

        protected void On_Text_Color_Changed( DependencyPropertyChangedEventArgs e )
        {
            Text_Block1.Foreground = new SolidColorBrush( Text_Color );
            Text_Block2.Foreground = new SolidColorBrush( Text_Color );
        }

        private void UpdateIsChecked()
        {
            // Without Bind nothing is read, and the radio keeps its current state.
            if ( Bound_Member != null )
            {
                // Raising the counter first makes Radio_Button_Checked ignore any check this
                // assignment causes, so the value just read is not written back to the member.
                Ignore_Selection_Change++;

                object v = Bound_Member.Get();

                // The result of IBL.DA on the member's value and Binding_Checked_Value decides
                // checked or unchecked.
                RadioButton.IsChecked = ( IBL.DA(v, Binding_Checked_Value ) );

                Ignore_Selection_Change--;
            }
        }

        void UpdateBold()
        {
            // For example, the default OnlyIfText2NotEmpty with Text2 "a" gives SemiBold, and with
            // Text2 null gives Normal. Selected gives SemiBold only while IsChecked is true, so
            // false or null stays Normal, and Never matches no term.
            bool? bold = Bold_Text1 == BoldText1.Always || ( !string.IsNullOrEmpty( Text2 ) && Bold_Text1 == BoldText1.OnlyIfText2NotEmpty ) || ( Bold_Text1 == BoldText1.Selected && IsChecked == true );

            Text_Block1.FontWeight = ( bold == true ? FontWeights.SemiBold : FontWeights.Normal );
        }

        void UpdateVisibilityOfText2()
        {
            // Visible only when Text2 has text and Hide_Text2 is false; Collapsed rather than
            // Hidden, so an absent Text2 takes no layout space.
            Text_Block2.Visibility = ( Has_Text2 && !Hide_Text2 ? Visibility.Visible : Visibility.Collapsed );
        }

        // The name the family views set in their markup (RadioButton's spelling): the same value as Group_Name.
        public string GroupName
        {
            get { return Group_Name; }
            set { Group_Name = value; }
        }

        public enum BoldText1
        {
            Always,
            /// <summary>
            /// Bold if Text2 is not empty
            /// </summary>
            OnlyIfText2NotEmpty,
            /// <summary>
            /// Never matches none of UpdateBold's terms, so Text1 stays at normal weight.
            /// </summary>
            Never,
            /// <summary>
            /// Bold while checked (the Si538x N divider radios)
            /// </summary>
            Selected
        }
    }
}
