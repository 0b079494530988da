/*
 * A selector button made of an icon beside a caption, highlighted while the mouse is over it. Each
 * custom dependency property has a change callback that copies its value to a named inner element
 * (Icon_Image or Caption_TextBlock). FontSize and LineHeight instead reach the caption through
 * two-way bindings set up in the constructor. Mouse enter swaps in the hover icon, a red fill,
 * white text and a hand cursor, and mouse leave puts back the white fill, black text, normal icon
 * and arrow cursor. Image_Icon_Hover is read only on mouse enter, so changing it shows nothing
 * until the next hover.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls.Support {
    /// <summary>Interaction logic for FunctionAndAppSelectorButtonControl.xaml</summary>
    public partial class FunctionAndAppSelectorButtonControl : UserControl {
        /// <summary>
        /// The icon defaults are set after InitializeComponent so their change callbacks find
        /// Icon_Image already built. Each value differs from its registered default (49 and 82
        /// against 0.0, and the margin against an all-zero Thickness), so every callback fires and
        /// sizes the image.
        /// </summary>
        public FunctionAndAppSelectorButtonControl () {
            InitializeComponent();
            MouseEnter += Selector_Button_Control_MouseEnter;
            MouseLeave += Selector_Button_Control_MouseLeave;

            Icon_Width = 49;
            Icon_Height = 82;
            Icon_Margin = new Thickness(10, 0, 5, 0);

            WPF.Misc.UIUtils.Tweak_Fonts_For_XP(this);

            // The bindings are created before FontSize and LineHeight are assigned below, so those
            // assignments already flow into the caption. TwoWay also carries a value set directly
            // on the TextBlock back to this control's property.
            Caption_TextBlock.SetBinding(TextBlock.LineHeightProperty, new Binding(nameof(LineHeight)) { Source = this, Mode = BindingMode.TwoWay });
            Caption_TextBlock.SetBinding(TextBlock.FontSizeProperty, new Binding(nameof(FontSize)) { Source = this, Mode = BindingMode.TwoWay });

            // These must come after the SetBinding calls; assigned earlier, the values would stay
            // on the control and not reach the caption.
            FontSize = 18;
            LineHeight = 22;
        }

        #region Properties and Dependency Properties

        /// <summary>
        /// The callback casts d back to this control and hands the change to its instance method,
        /// whose code copies the new value into Icon_Image or Caption_TextBlock.
        /// </summary>
        public static DependencyProperty Image_Icon_Normal_Property = DependencyProperty.Register(nameof(Image_Icon_Normal), typeof(BitmapSource), typeof(FunctionAndAppSelectorButtonControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (d, e) => ((FunctionAndAppSelectorButtonControl)d).On_Image_Icon_Normal_Changed(e)));
        public static DependencyProperty Image_Icon_Hover_Property = DependencyProperty.Register(nameof(Image_Icon_Hover), typeof(BitmapSource), typeof(FunctionAndAppSelectorButtonControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (d, e) => ((FunctionAndAppSelectorButtonControl)d).On_Image_Icon_Hover_Changed(e)));
        public static DependencyProperty Caption_Property = DependencyProperty.Register(nameof(Caption), typeof(string), typeof(FunctionAndAppSelectorButtonControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (d, e) => ((FunctionAndAppSelectorButtonControl)d).On_Caption_Changed(e)));
        /// <summary>
        /// The default is written as 0.0 because WPF rejects a default whose type does not match
        /// the registered type; a plain 0 would be an int here.
        /// </summary>
        public static DependencyProperty Icon_Width_Property = DependencyProperty.Register(nameof(Icon_Width), typeof(double), typeof(FunctionAndAppSelectorButtonControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, (d, e) => ((FunctionAndAppSelectorButtonControl)d).On_Icon_Width_Changed(e)));
        public static DependencyProperty Icon_Height_Property = DependencyProperty.Register(nameof(Icon_Height), typeof(double), typeof(FunctionAndAppSelectorButtonControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, (d, e) => ((FunctionAndAppSelectorButtonControl)d).On_Icon_Height_Changed(e)));
        public static DependencyProperty Icon_Margin_Property = DependencyProperty.Register(nameof(Icon_Margin), typeof(Thickness), typeof(FunctionAndAppSelectorButtonControl), new FrameworkPropertyMetadata(default(Thickness), FrameworkPropertyMetadataOptions.None, (d, e) => ((FunctionAndAppSelectorButtonControl)d).On_Icon_Margin_Changed(e)));
        /// <summary>It just passes it on to the inner TextBlock.</summary>
        public static readonly DependencyProperty LineHeight_Property = TextBlock.LineHeightProperty.AddOwner(typeof(FunctionAndAppSelectorButtonControl));
        /// <summary>It just passes it on to the inner TextBlock.</summary>
        public static readonly DependencyProperty FontSize_Property = TextBlock.FontSizeProperty.AddOwner(typeof(FunctionAndAppSelectorButtonControl));

        /// <summary>
        /// Category groups the property under "ValmeRix" in a designer's property grid.
        /// </summary>
        [Category("ValmeRix")]
        public BitmapSource Image_Icon_Normal { get { return (BitmapSource)GetValue(Image_Icon_Normal_Property); } set { SetValue(Image_Icon_Normal_Property, value); } }
        [Category("ValmeRix")]
        public BitmapSource Image_Icon_Hover { get { return (BitmapSource)GetValue(Image_Icon_Hover_Property); } set { SetValue(Image_Icon_Hover_Property, value); } }
        [Category("ValmeRix")]
        public string Caption { get { return (string)GetValue(Caption_Property); } set { SetValue(Caption_Property, value); } }
        [Category("ValmeRix")]
        public double Icon_Width { get { return (double)GetValue(Icon_Width_Property); } set { SetValue(Icon_Width_Property, value); } }
        [Category("ValmeRix")]
        public double Icon_Height { get { return (double)GetValue(Icon_Height_Property); } set { SetValue(Icon_Height_Property, value); } }
        [Category("ValmeRix")]
        public Thickness Icon_Margin { get { return (Thickness)GetValue(Icon_Margin_Property); } set { SetValue(Icon_Margin_Property, value); } }
        [Category("ValmeRix")]
        public double LineHeight { get { return (double)GetValue(LineHeight_Property); } set { SetValue(LineHeight_Property, value); } }
        [Category("ValmeRix")]
        [Description("This is displayed in VS.NET property editor")]
        public double FontSize { get { return (double)GetValue(FontSize_Property); } set { SetValue(FontSize_Property, value); } }

        protected void On_Caption_Changed (DependencyPropertyChangedEventArgs e) { Caption_TextBlock.Text = Caption; }
        /// <summary>
        /// Assigning a normal icon while the pointer is over the control replaces the hover icon
        /// until the next mouse enter.
        /// </summary>
        protected void On_Image_Icon_Normal_Changed (DependencyPropertyChangedEventArgs e) { Icon_Image.Source = Image_Icon_Normal; }
        protected void On_Image_Icon_Hover_Changed (DependencyPropertyChangedEventArgs e) { }
        protected void On_Icon_Height_Changed (DependencyPropertyChangedEventArgs e) { Icon_Image.Height = Icon_Height; }
        protected void On_Icon_Width_Changed (DependencyPropertyChangedEventArgs e) { Icon_Image.Width = Icon_Width; }
        protected void On_Icon_Margin_Changed (DependencyPropertyChangedEventArgs e) { Icon_Image.Margin = Icon_Margin; }

        #endregion

        #region Event handlers

        /// <summary>
        /// Restores exactly the state that the mouse-enter handler changes: fill, text colour, icon
        /// and cursor. If a new hover effect is added there, it needs a matching reset here.
        /// </summary>
        private void Selector_Button_Control_MouseLeave (object sender, MouseEventArgs e) {
            // A new brush is created on every leave rather than reusing a shared instance.
            Background_Rectangle.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            Caption_TextBlock.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            Icon_Image.Source = Image_Icon_Normal;
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void Selector_Button_Control_MouseEnter (object sender, MouseEventArgs e) {
            // The red hover fill is paired with white text so the caption stays readable against
            // it.
            Background_Rectangle.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(217, 30, 42));
            Caption_TextBlock.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            Icon_Image.Source = Image_Icon_Hover;
            Cursor = System.Windows.Input.Cursors.Hand;
        }

        #endregion

    }
}
