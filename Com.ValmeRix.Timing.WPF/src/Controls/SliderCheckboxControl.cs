/*
 * Implements a two-state slider switch around the inner check editor m_cb. User toggles on m_cb
 * pass through Checkbox_Checked and Checkbox_Unchecked into the IsChecked dependency property and
 * out as the CheckChanged event. Every IsChecked change copies the value back to m_cb, moves the
 * slide by rewriting the first key frame of the m_cbTrans storyboard, and recolors the template
 * border from CheckedFill or UncheckedFill. Label text, label colors and the border are named
 * parts of m_cb's template, so the template must be applied before any of them are looked up,
 * which the constructor forces. The m_changing_state counter lets the control flip its own state
 * on load without raising CheckChanged.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Com.ValmeRix.CommUtils.DependencyProperties;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Interaction logic for SliderCheckbox.xaml
    /// </summary>
    [DefaultEvent("CheckChanged")]
    public partial class SliderCheckboxControl : UserControl, ISimpleBinding
    {
        /// <summary>
        /// Raised through OnCheckChanged whenever the inner checkbox's Checked or Unchecked handler
        /// runs while m_changing_state is zero; the load-time re-toggle in
        /// SliderCheckboxControl_Loaded does not raise it.
        /// </summary>
        public event EventHandler CheckChanged;

        #region Binding properties

        #region Common properties
        [Category("ValmeRix")]
        [Description("Fill color when checked.")]
        public Brush CheckedFill
        {
            get { return (Brush)GetValue(CheckedFill_Property); }
            set { SetValue(CheckedFill_Property, value); }
        }

        [Category("ValmeRix")]
        [Description("Fill color when unchecked")]
        public Brush UncheckedFill
        {
            get { return (Brush)GetValue(UncheckedFill_Property); }
            set { SetValue(UncheckedFill_Property, value); }
        }

        /// <summary>
        /// Both fill properties are registered with AffectsRender and send their change callback to
        /// Dynamic_Style_Property_Changed, so assigning either brush repaints the template border
        /// for the current state. The default is null; the constructor replaces it with a clone of
        /// the matching resource brush.
        /// </summary>
        public static DependencyProperty CheckedFill_Property = DependencyProperty.Register("CheckedFill", typeof(Brush), typeof(SliderCheckboxControl),
                            (PropertyMetadata)new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
                            delegate (DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SliderCheckboxControl)d).Dynamic_Style_Property_Changed(e); }));
        
        public static DependencyProperty UncheckedFill_Property = DependencyProperty.Register("UncheckedFill", typeof(Brush), typeof(SliderCheckboxControl),
                            (PropertyMetadata)new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
                            delegate (DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SliderCheckboxControl)d).Dynamic_Style_Property_Changed(e); }));

        #endregion

        
        /// <summary>
        /// The change callback, On_IsChecked_Changed, moves the slider, recolors the border and
        /// copies the value into m_cb. Setting the value it already has does not invoke that
        /// callback, which is why the Loaded handler sets false before true.
        /// </summary>
        [Category("ValmeRix")]
        [Description("Get/set checked state.")]
        public bool IsChecked
        {
            get { return (bool)GetValue(IsChecked_Property); }
            set { SetValue(IsChecked_Property, value); }
        }

        /// <summary>
        /// IsChecked property: used to set the inital position of the control.
        /// </summary>
        public static DependencyProperty IsChecked_Property = DependencyProperty.Register("IsChecked", typeof(bool), typeof(SliderCheckboxControl),
                            (PropertyMetadata)new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                            delegate (DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SliderCheckboxControl)d).On_IsChecked_Changed(e); }));

        [Category("ValmeRix")]
        [Description("Color of the text when the button is checked")]
        public Color CheckedTextColor
        {
            get { return (Color)GetValue(CheckedTextColor_Property); }
            set { SetValue(CheckedTextColor_Property, value); }
        }

        /// <summary>
        /// CheckedTextColor and CheckedText share the Text_Checked_Property_Changed callback, which
        /// rewrites both the color and the text of the m_cb_text_1 label. A change callback runs
        /// only when a value changes, not for the registered defaults of white and "Up".
        /// </summary>
        public static DependencyProperty CheckedTextColor_Property = DependencyProperty.Register("CheckedTextColor", typeof(Color), typeof(SliderCheckboxControl),
                            (PropertyMetadata)new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.None,
                            delegate (DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SliderCheckboxControl)d).Text_Checked_Property_Changed(e); }));

        [Category("ValmeRix")]
        [Description("Color of the text when the button is unchecked")]
        public Color UncheckedTextColor
        {
            get { return (Color)GetValue(UncheckedTextColor_Property); }
            set { SetValue(UncheckedTextColor_Property, value); }
        }

        /// <summary>
        /// Same pairing for the other side: UncheckedTextColor and UncheckedText both refresh the
        /// m_cb_text_2 label through Text_Unchecked_Property_Changed.
        /// </summary>
        public static DependencyProperty UncheckedTextColor_Property = DependencyProperty.Register("UncheckedTextColor", typeof(Color), typeof(SliderCheckboxControl),
                            (PropertyMetadata)new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.None,
                            delegate (DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SliderCheckboxControl)d).Text_Unchecked_Property_Changed(e); }));

        [Category("ValmeRix")]
        [Description("Text to show on the right hand side when checked")]
        public string CheckedText
        {
            get { return (string)GetValue(CheckedText_Property); }
            set { SetValue(CheckedText_Property, value); }
        }

        public static DependencyProperty CheckedText_Property = DependencyProperty.Register("CheckedText", typeof(string), typeof(SliderCheckboxControl),
                            (PropertyMetadata)new FrameworkPropertyMetadata("Up", FrameworkPropertyMetadataOptions.None,
                            delegate (DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SliderCheckboxControl)d).Text_Checked_Property_Changed(e); }));

        [Category("ValmeRix")]
        [Description("Text to show on the left hand side when checked")]
        public string UncheckedText
        {
            get { return (string)GetValue(UncheckedText_Property); }
            set { SetValue(UncheckedText_Property, value); }
        }

        public static DependencyProperty UncheckedText_Property = DependencyProperty.Register("UncheckedText", typeof(string), typeof(SliderCheckboxControl),
                            (PropertyMetadata)new FrameworkPropertyMetadata("Down", FrameworkPropertyMetadataOptions.None,
                            delegate (DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SliderCheckboxControl)d).Text_Unchecked_Property_Changed(e); }));



        /// <summary>
        /// IsReadOnly property: if true, user won't be able to make any edits, but the button will still look the same.
        /// We use this so that we don't have to grey out our buttons when the user isn't allowed to edit something.
        /// Make sure to wire up the change events of relevant buttons to not change the value when IsReadOnly = true.
        /// </summary>
        [Category("ValmeRix")]
        [Description("When true, user won't be able to make any edits but the button will not appear greyed out.")]
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnly_Property); }
            set { SetValue(IsReadOnly_Property, value); }
        }
        /// <summary>
        /// The change callback passes the new value to m_cb and swaps the cursor through
        /// set_readonly_state.
        /// </summary>
        public static DependencyProperty IsReadOnly_Property = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SliderCheckboxControl),
                                                                (PropertyMetadata)new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                                                                delegate (DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SliderCheckboxControl)d).On_IsReadOnly_Changed(e); }));

        #endregion


        public SliderCheckboxControl() 
        {
            // Must run first so that m_cb and the Resources dictionary used below exist.
            InitializeComponent();

            //Create the events
            this.m_cb.Checked += Checkbox_Checked;
            // These handlers are the only path from a click on m_cb to the IsChecked property and
            // the CheckChanged event.
            this.m_cb.Unchecked += Checkbox_Unchecked;

            //Force the template to be generated regardless of visibility.
            //https://stackoverflow.com/questions/2142700/wpf-why-does-findname-return-null-in-some-cases
            m_cb.ApplyTemplate();

            //We need a cloned fill for the checkbox itself.
            CheckedFill = BrushFromXaml("CheckedFillColor").Clone();
            // Clone gives the control a modifiable copy, so later changes to the fill do not alter
            // the brush held in the resource dictionary.
            UncheckedFill = BrushFromXaml("UncheckedFillColor").Clone();

            // Applies the initial border color and cursor from the current IsChecked and
            // IsReadOnly now that template parts can be found.
            AdjustingStyles();
            set_readonly_state();

            //Set initial State
            this.Loaded += SliderCheckboxControl_Loaded;
        }


        /// <summary>
        /// Keeps the load-time re-toggle to one run, even if Loaded fires again when the control is
        /// re-added to the visual tree.
        /// </summary>
        private bool m_check_is_initialized = false;
        /// <summary>
        /// m_changing_state will equal > 0 while this object is re-checking/unchecking itself.
        /// </summary>
        private int m_changing_state = 0;
        /// <summary>
        /// When the control starts checked, the first IsChecked change may have run before layout,
        /// while ActualWidth was still 0, so the slide went to 0 instead of, for a control later
        /// laid out 120 wide, 60. Flipping false then true re-runs On_IsChecked_Changed now that
        /// the width is known.
        /// </summary>
        private void SliderCheckboxControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsChecked)
            {
                if (m_check_is_initialized == false)
                {
                    m_check_is_initialized = true;
                    // Raising the counter makes both checkbox handlers return early, so the round
                    // trip through m_cb neither writes IsChecked again nor raises CheckChanged.
                    ++m_changing_state;
                    // The false step is needed because assigning true to a property that is
                    // already true does not fire its change callback.
                    IsChecked = false;
                    IsChecked = true;
                    --m_changing_state;
                }
            }
        }
        private void Checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Ignores events caused by the control's own re-toggle.
            if (m_changing_state > 0) { return; }
            // IsChecked follows m_cb; its callback slides back to 0 and recolors the border before
            // listeners are notified.
            IsChecked = false; OnCheckChanged();
        }
        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            if (m_changing_state > 0) { return; }
            // If IsChecked is already true because the change started from the property itself,
            // this assignment changes nothing and only the event is raised.
            IsChecked = true;    OnCheckChanged();
        }



        protected void Dynamic_Style_Property_Changed(DependencyPropertyChangedEventArgs e)
        {
            AdjustingStyles();
        }

        /// <summary>
        /// Color and text of one side are always reapplied together, so changing only the color
        /// keeps the current text and vice versa.
        /// </summary>
        protected void Text_Checked_Property_Changed(DependencyPropertyChangedEventArgs e) { ChangeLabel("m_cb_text_1", CheckedTextColor, CheckedText); }
        protected void Text_Unchecked_Property_Changed(DependencyPropertyChangedEventArgs e) { ChangeLabel("m_cb_text_2", UncheckedTextColor, UncheckedText); }

        /// <summary>
        /// The checked position is half the current ActualWidth, for example 60 for a control 120
        /// wide; unchecked is 0.
        /// </summary>
        protected void On_IsChecked_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Keeps m_cb in step when IsChecked is set from outside; when the change came from
            // m_cb, the value already matches.
            m_cb.IsChecked = IsChecked;

            //This should usually trigger at least once on load.
            if (IsChecked) { CheckedChanged((double)this.ActualWidth / 2); }
            else { CheckedChanged(0); }
        }

        protected void On_IsReadOnly_Changed(DependencyPropertyChangedEventArgs e)
        {
            set_readonly_state();
        }


        #region Private methods
        /// <summary>
        /// Reuses the single m_cbTrans storyboard from the control's resources, overwriting the
        /// value of the first key frame of its first child before starting it. The cast throws
        /// unless that child is a DoubleAnimationUsingKeyFrames.
        /// </summary>
        private void CheckedChanged(double x)
        {
            string ss = "m_cbTrans";
            Storyboard storyboard = (Storyboard)this.Resources[ss];

            DoubleAnimationUsingKeyFrames shortAnimation = (DoubleAnimationUsingKeyFrames)storyboard.Children[0];
            shortAnimation.KeyFrames[0].Value = x;
            // Passing m_cb and its template lets the storyboard's target names resolve against
            // elements inside m_cb's template rather than names in the UserControl.
            storyboard.Begin(this.m_cb, this.m_cb.Template);

            // The border color changes right away, not when the animation ends.
            AdjustingStyles();
        }

        /// <summary>
        /// Looks only in this control's own Resources, not in ancestors' or application resources.
        /// </summary>
        private Brush BrushFromXaml(string s) { return (Brush)(this.Resources[s]); }

        /// <summary>
        /// Chooses the border background from the current IsChecked; called from the constructor,
        /// from either fill's change callback and after each slide animation starts.
        /// </summary>
        private void AdjustingStyles()
        {
            Border border = FindName<Border>("m_cb_border");

            if (IsChecked)
            {
                border.Background = CheckedFill;
            }
            else
            {
                border.Background = UncheckedFill;
            }            
        }

        private void ChangeLabel(string name, Color color, string text)
        {
            Label label = FindName<Label>(name);
            // A new brush is created on each call, so the label never shares its brush instance
            // with other elements.
            label.Foreground = new System.Windows.Media.SolidColorBrush(color);
            label.Content = text;               
        }

        /// <summary>
        /// Looks the name up inside m_cb's applied template with m_cb as templated parent; this
        /// relies on the ApplyTemplate call in the constructor.
        /// </summary>
        private TValue FindName<TValue>(string name)
        {
            return (TValue)m_cb.Template.FindName(name, m_cb);
        }



        protected virtual void OnCheckChanged()
        { 
            // The event carries no details; the new state is available from the sender's
            // IsChecked.
            CheckChanged?.Invoke(this, new EventArgs());
        }


        private void set_readonly_state()
        {
            m_cb.IsReadOnly = IsReadOnly;
            // Hand cursor marks the switch as clickable; read-only shows the plain arrow without
            // greying the control.
            Cursor = (IsReadOnly == false ? Cursors.Hand : Cursors.Arrow);
        }
        #endregion

        #region ISimpleBinding implementation
        public void Bind(object obj, string property)
        {
            // The binding is handed the inner m_cb, not this control's IsChecked; changes to
            // m_cb's checked state reach IsChecked through the Checked and Unchecked handlers.
            DevExUtil.Bind_Check_Edit(m_cb, obj, property);
        }
        #endregion
    }
}
