using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.DepProp;

namespace Com.ValmeRix.Timing.WPF.Controls {
    /// <summary>
    /// Provides a check box with text below, which wraps if there is not enough horizonal space.
    /// The extra text can be hidden.  By default clicking on the second piece of text does the 
    /// same thing as clicking on the check box.
    /// </summary>
    /// <remarks>
    /// This is useful for views with limited horizontal space.
    /// Use the Text2 property to specify the second piece of text.  This property is bindable. 
    /// IsChecked is TwoWay bindable.
    /// 
    /// This control contains a check box.
    /// </remarks>
    public partial class CheckEditWithTextWrap : System.Windows.Controls.UserControl, IInputNeeded {
        public CheckEditWithTextWrap() {
            InitializeComponent();

            // Binds the inner check box's IsChecked to this control's IsChecked in both
            // directions. IsChecked_Property shares CheckEdit.IsCheckedProperty through AddOwner,
            // so setting either side updates the other.
            Binding B = new Binding();
            B.Source = this;
            B.Path = new PropertyPath(nameof(IsChecked));
            B.Mode = BindingMode.TwoWay; //This code is equivalent to putting IsChecked="{Binding Path=IsChecked, Mode=TwoWay}" in the xaml
            CE.SetBinding(CheckEdit.IsCheckedProperty, B);

            // Text2 defaults to null, and a property-changed callback does not run for a default
            // value. Without this line the second row would stay visible until Text2 was first
            // set.
            TB_Text2.Visibility = Visibility.Collapsed; //Needed for desgin time support
            
            IsEnabledChanged += CheckEditWithTextWrap_IsEnabledChanged;
            // Callbacks do not run for default values, so the default Bold_Text1 rule
            // (OnlyIfText2NotEmpty) is applied here by hand. Text2 is still null at this point, so
            // Text1 starts Normal.
            On_Bold_Text1_Changed();
            throw new Exception("CheckEditWithTextWrap is not supported.");
        }

        /// <summary>
        /// Dependency property as the backing store for Click_Check_On_Text2_Click property
        /// </summary>
        public static DependencyProperty Click_Check_On_Text2_Click_Property = DependencyProperty.Register(nameof(Click_Check_On_Text2_Click), typeof(bool), typeof(CheckEditWithTextWrap), 
            new FrameworkPropertyMetadata(true)
        );
        /// <summary>
        /// Whether a click on Text2 line will be equivalent to clicking Text1/check box. Default is true.
        /// </summary>
        [Category("ValmeRix"), Description("Whether a click on Text2 line will be equivalent to clicking Text1/radio. Default is true.")]
        public bool Click_Check_On_Text2_Click {
            get { return (bool)GetValue(Click_Check_On_Text2_Click_Property); }
            set { SetValue(Click_Check_On_Text2_Click_Property, value); }
        }

        /// <summary>
        /// Dependency property as the backing store for Text1 property
        /// </summary>
        public static DependencyProperty Text1_Property = DependencyProperty.Register(nameof(Text1), typeof(string), typeof(CheckEditWithTextWrap),
            new FrameworkPropertyMetadata(nameof(Text1), FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => {
                ((CheckEditWithTextWrap)d).On_Text1_Changed(e);
            })
        );
        /// <summary>
        /// Standard check box text.
        /// </summary>
        [Category("ValmeRix"), Description("Standard radio button text.")]
        public string Text1 {
            get { return (string)GetValue(Text1_Property); }
            set { SetValue(Text1_Property, value); }
        }

        /// <summary>
        /// Dependency property as the backing store for Text2 property
        /// </summary>
        public static DependencyProperty Text2_Property = DependencyProperty.Register(nameof(Text2), typeof(string), typeof(CheckEditWithTextWrap),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => {
                ((CheckEditWithTextWrap)d).On_Text2_Changed(e);
            })
        );
        /// <summary>
        /// Optional text under Text1.  If empty, no space is taken up.
        /// </summary>
        [Category("ValmeRix"), Description("Optional text under Text1. If empty, no space is taken up.")]
        public string Text2 {
            get { return (string)GetValue(Text2_Property); }
            set { SetValue(Text2_Property, value); }
        }

        /// <summary>
        /// Dependency property as the backing store for Hide_Text2 property
        /// </summary>
        public static DependencyProperty Hide_Text2_Property = DependencyProperty.Register(nameof(Hide_Text2), typeof(bool), typeof(CheckEditWithTextWrap),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => {
                ((CheckEditWithTextWrap)d).On_Hide_Text2_Changed(e);
            })
        );
        /// <summary>
        /// Normally Text2 is displayed if not empty.  This provides a way to force it collapsed.
        /// </summary>
        [Category("ValmeRix"), Description("Normally Text2 is displayed if not empty. This provides a way to force it collapsed.")]
        public bool Hide_Text2 {
            get { return (bool)GetValue(Hide_Text2_Property); }
            set { SetValue(Hide_Text2_Property, value); }
        }

        /// <summary>
        /// If true then Text2 has some text in it.
        /// Note that Text2 is not visible if hidden, but this will still be true if it contains text.
        /// </summary>
        public bool Has_Text2 => !string.IsNullOrEmpty(Text2);

        /// <summary>
        /// Whether more input is needed.
        /// </summary>
        public bool Input_Needed {
            // The getter reads only from the check box. The setter writes to both the check box
            // and Text1, so the two can only differ if one is changed elsewhere.
            get { return UIElementDepProps.GetInput_Needed(CE); }
            set { 
                UIElementDepProps.SetInput_Needed(CE, value);
                UIElementDepProps.SetInput_Needed(TB_Text1, value);
            }
        }

        /// <summary>
        /// Dependency property as the backing store for IsChecked property
        /// </summary>
        public static readonly DependencyProperty IsChecked_Property = CheckEdit.IsCheckedProperty.AddOwner(typeof(CheckEditWithTextWrap));
        /// <summary>
        /// This is displayed in VS.NET property editor
        /// </summary>
        [Description("This is displayed in VS.NET property editor"), Category("ValmeRix")]
        public bool? IsChecked {
            get { return (bool?)GetValue(IsChecked_Property); }
            set { SetValue(IsChecked_Property, value); }
        }

        /// <summary>
        /// Event raised when this control's check box's edit value changes.
        /// </summary>
        public event RoutedEventHandler EditValueChanged;

        #region Binding Support
        protected Extensions.Bound_Property_Helpers.Helper Bound_Member;
        /// <summary>
        /// Contains the value that means the check box is checked.
        /// </summary>
        protected object Binding_Checked_Value;
        /// <summary>
        /// Contains the value that means the check box is unchecked.
        /// </summary>
        protected object Binding_Unchecked_Value;
        /// <summary>
        /// Contains the value that means the check box is indeterminate.
        /// </summary>
        protected object Binding_Indeterminate_Value;
        /// <summary>
        /// Used to prevent the control's check box's edit value change event handler from triggering a change.
        /// </summary>
        /// <remarks>
        /// This prevents endless loops of update.
        /// </remarks>
        protected int Ignore_Selection_Change = 0;

        /// <summary>
        /// Bind this control's check box to a property with 3 states.
        /// Use this after any property changed subscriptions.
        /// </summary>
        /// <param name="obj">Object to access.</param>
        /// <param name="property">Property to access.  The object should support PropertyChanged.</param>
        public void Bind(object obj, string property) {
            // Maps true to checked, false to unchecked and null to indeterminate. Any other
            // property value shows as indeterminate, because Update_Edit falls through to null.
            Bind(obj, property, true, false, null);
        }
        /// <summary>
        /// Bind this control's check box to a property with 3 states.
        /// Use this after any property changed subscriptions.
        /// </summary>
        /// <param name="obj">Object to access.</param>
        /// <param name="property">Property to access.  The object should support PropertyChanged.</param>
        /// <param name="checked_value">Property value when this control's check box is checked.</param>
        /// <param name="unchecked_value">Property value when this control's check box is unchecked.</param>
        /// <param name="indeterminate_value">Property value when this control's check box is indeterminate.</param>
        public void Bind(object obj, string property, object checked_value, object unchecked_value, object indeterminate_value) {
            // Disposes the previous helper so that changes on a previously bound object stop
            // driving this check box after a rebind.
            if (Bound_Member != null) {
                Bound_Member.Dispose();
            }
            // The three mapping values must be stored before Update_Edit runs, because Update_Edit
            // compares the current property value against them.
            Bound_Member = new Extensions.Bound_Property_Helpers.Helper(obj, property, Bound_Member_PropertyChanged);
            Binding_Checked_Value = checked_value;
            Binding_Unchecked_Value = unchecked_value;
            Binding_Indeterminate_Value = indeterminate_value;

            // Syncs the check box to the property's current value immediately, rather than waiting
            // for the next PropertyChanged.
            Update_Edit();
        }
        /// <summary>
        /// Called when our property changes its value.
        /// </summary>
        /// <param name="sender">Not sure what this is.</param>
        /// <param name="e">Not sure what this is.</param>
        protected virtual void Bound_Member_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // PropertyChanged may be raised on any thread, so the check box is updated through the
            // UI thread and the call waits for it to finish.
            UIUtils.Run_On_UI_Thread_Sync(Update_Edit_Safe);
        }
        private void Update_Edit_Safe() {
            Update_Edit();
        }
        /// <summary>
        /// Called when this control's check box's edit value is changed by the user.
        /// </summary>
        /// <param name="sender">Not sure what this is.</param>
        /// <param name="e">Not sure what this is.</param>
        private void Check_Edit_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            // Changes made by Update_Edit, or made while the bound property is being written,
            // raise EditValueChanged again. Ignoring them prevents writing the value back in a
            // loop. This also means EditValueChanged is not raised for changes that come from the
            // bound property.
            if (Ignore_Selection_Change > 0) return;

            if (Bound_Member != null) {
                // The counter is raised before the write because the write can raise
                // PropertyChanged, which re-enters Update_Edit and sets CE.IsChecked, firing this
                // handler again.
                ++Ignore_Selection_Change;
                // A non-bool new value (null, meaning indeterminate) maps to
                // Binding_Indeterminate_Value.
                if (e.NewValue is bool) {
                    Bound_Member.Set_With_Catch((bool)e.NewValue ? Binding_Checked_Value : Binding_Unchecked_Value);
                } else {
                    Bound_Member.Set_With_Catch(Binding_Indeterminate_Value);
                }
                --Ignore_Selection_Change;
            }
            OnEditValueChanged();
        }
        #endregion

        /// <summary>
        /// Provides functionality so that clicking on Text1 is like clicking on the check box.
        /// </summary>
        /// <param name="sender">Not sure what this is.</param>
        /// <param name="e">Not sure what this is.</param>
        private void Text_Block1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Marks the click as handled so it does not bubble further after toggling the check
            // box.
            e.Handled = true;
            CE.PerformClick();
        }
     
        /// <summary>
        /// Provides functionality so that clicking on Text2 is like clicking on the check box.
        /// </summary>
        /// <param name="sender">Not sure what this is.</param>
        /// <param name="e">Not sure what this is.</param>
        private void Text_Block2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // When this is false, the event is left unhandled and continues to bubble to parents.
            if (Click_Check_On_Text2_Click) {
                e.Handled = true;
                CE.PerformClick();
            }
        }

        #region Property Changed Handlers
        /// <summary>
        /// Updates the first text.
        /// </summary>
        /// <param name="e">Not sure what this is.</param>
        protected void On_Text1_Changed(DependencyPropertyChangedEventArgs e) {
            TB_Text1.Text = Text1;
        }

        /// <summary>
        /// Updates the second text and its cursor and visibility.
        /// </summary>
        /// <param name="e">Not sure what this is.</param>
        protected void On_Text2_Changed(DependencyPropertyChangedEventArgs e) {
            TB_Text2.Text = Text2;
            // The hand cursor is shown only when there is text to click. Both this line and
            // On_Show_Check_Changed set TB_Text2.Cursor, so whichever runs last wins.
            TB_Text2.Cursor = Has_Text2 ? Cursors.Hand : Cursors.Arrow;
            Update_Text2_Visibility();
            // Boldness of Text1 depends on Text2 being non-empty, so it is recomputed whenever
            // Text2 changes.
            On_Bold_Text1_Changed();
        }

        /// <summary>
        /// Updates the second text's visibility.
        /// </summary>
        /// <param name="e">Not sure what this is.</param>
        protected void On_Hide_Text2_Changed(DependencyPropertyChangedEventArgs e) {
            Update_Text2_Visibility();
        }

        /// <summary>
        /// Event handler used to update colors when enabled state is changed.  Does not affect visibility
        /// </summary>
        /// <param name="sender">Not sure what this is.</param>
        /// <param name="e">Not sure what this is.</param>
        void CheckEditWithTextWrap_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Both lines turn grey (RGB 100,100,100) when the control is disabled and black when
            // enabled. A new brush is created on each change.
            TB_Text1.Foreground = TB_Text2.Foreground = new SolidColorBrush(IsEnabled ? Colors.Black : Color.FromRgb(100, 100, 100));
        }

        /// <summary>
        /// Dependency property as the backing store for Bold_Text1 property
        /// </summary>
        public static DependencyProperty Bold_Text1_Property = DependencyProperty.Register(nameof(Bold_Text1), typeof(BoldText1), typeof(CheckEditWithTextWrap),
            new FrameworkPropertyMetadata(BoldText1.OnlyIfText2NotEmpty, FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => {
                ((CheckEditWithTextWrap)d).On_Bold_Text1_Changed(e);
            })
        );
        /// <summary>
        /// Under what conditions Text1 should be bold.
        /// </summary>
        [Category("ValmeRix"), Description("Under what conditions Text1 should be bold.")]
        public BoldText1 Bold_Text1 {
            get { return (BoldText1)GetValue(Bold_Text1_Property); }
            set { SetValue(Bold_Text1_Property, value); }
        }

        /// <summary>
        /// When Bold_Text1 property changes we reconfigure that text's font.
        /// </summary>
        /// <param name="e">Not sure what this is.</param>
        protected void On_Bold_Text1_Changed(DependencyPropertyChangedEventArgs e) {
            On_Bold_Text1_Changed();
        }

        /// <summary>
        /// Dependency property as the backing store for Show_Check property
        /// </summary>
        public static DependencyProperty Show_Check_Property = DependencyProperty.Register(nameof(Show_Check), typeof(bool), typeof(CheckEditWithTextWrap),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, (DependencyObject d, DependencyPropertyChangedEventArgs e) => {
                ((CheckEditWithTextWrap)d).On_Show_Check_Changed(e);
            })
        );
        /// <summary>
        /// Allows the check box to be hidden (collapsed), leaving Text1 and Text2 visible.
        /// </summary>
        [Description("Allows the circular radio button to be hidden (collapsed), leaving Text1 and Text2 visible."), Category("ValmeRix")]
        public bool Show_Check {
            get { return (bool)GetValue(Show_Check_Property); }
            set { SetValue(Show_Check_Property, value); }
        }

        /// <summary>
        /// When Show_Check property changes we reconfigure the check box's visibility.
        /// </summary>
        /// <param name="e">Not sure what this is.</param>
        protected void On_Show_Check_Changed(DependencyPropertyChangedEventArgs e) {
            CE.SetVisible(Show_Check);
            // With the check box hidden, both texts get the arrow cursor, although clicks on them
            // still call PerformClick.
            TB_Text1.Cursor = TB_Text2.Cursor = Show_Check ? Cursors.Hand : Cursors.Arrow;
        }
        #endregion

        /// <summary>
        /// Get's the check box's check status from its bound property and updates the check box.'
        /// </summary>
        void Update_Edit() {
            if (Bound_Member != null) {
                ++Ignore_Selection_Change;
                object Value = Bound_Member.Get();
                // Object.Equals handles null on either side. If the checked and unchecked values
                // are equal, checked wins. A value matching neither shows as indeterminate.
                if (Equals(Value, Binding_Checked_Value)) {
                    CE.IsChecked = true;
                } else if (Equals(Value, Binding_Unchecked_Value)) {
                    CE.IsChecked = false;
                } else {
                    CE.IsChecked = null;
                }
                --Ignore_Selection_Change;
            }
        }

        /// <summary>
        /// Changes the first text's font to the preferences.
        /// </summary>
        void On_Bold_Text1_Changed() {
            // With Bold_Text1 = OnlyIfText2NotEmpty, Text2 "abc" gives SemiBold and Text2 "" or
            // null gives Normal. Always and Never ignore Text2.
            bool Bold = Bold_Text1 == BoldText1.Always || (!string.IsNullOrEmpty(Text2) && Bold_Text1 == BoldText1.OnlyIfText2NotEmpty);
            TB_Text1.FontWeight = Bold ? FontWeights.SemiBold : FontWeights.Normal;
        }

        /// <summary>
        /// Updates the second text's visibility according to the preference and if it has non-empty text.
        /// </summary>
        void Update_Text2_Visibility() {
            // Visible only when Text2 has text and Hide_Text2 is false. Collapsed takes no layout
            // space, unlike Hidden.
            TB_Text2.Visibility = (Has_Text2 && !Hide_Text2) ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Events
        protected virtual void OnEditValueChanged() {
            EditValueChanged?.Invoke(this, new RoutedEventArgs());
        }
        #endregion

        /// <summary>
        /// Conditions under which Text1 is bold.
        /// </summary>
        public enum BoldText1 {
            /// <summary>
            /// Text1 is always bold.
            /// </summary>
            Always = 0,
            /// <summary>
            /// Text1 is bold only if Text2 has text.
            /// </summary>
            OnlyIfText2NotEmpty = 1,
            /// <summary>
            /// Text1 is never bold.
            /// </summary>
            Never = 2,
        }
    }
}
