/*
 * Draws a button from bitmaps. A grid stacks a nine-patch image under a label, and the bitmap on
 * show follows a three-value state plus a separate pressed flag. Mouse overrides move the state
 * between Normal and Hover and set the flag on a left press. A left release after such a press
 * raises the bubbling Click routed event, while leaving the button clears the flag. IsEnabled
 * changes move the state into or out of Disabled. Property callbacks copy values to the label or
 * image, or call the image or cursor refresh, which reads the state, the flag and IsEnabled.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Plugs Image_Normal, Image_Down, and Image_Hover into a NinePatchImage and sits a Text
    /// on top of it.
    /// </summary>
    [DefaultEvent("Click")]
    [Obsolete("has issues on high DPI displays when scaling not integer multiple + consumes too much memory")]
    public class NinePatchButton : Grid
    {
        /// <summary>
        /// Bubble routing sends a Click raised here up through the button's ancestors after the
        /// button's own handlers run.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NinePatchButton));

        /// <summary>
        /// The accessors store handlers on the routed event itself. Handlers added here and
        /// handlers added with AddHandler(ClickEvent, ...) therefore receive the same raise.
        /// </summary>
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        // Private.
        // ------------------------------------------------------------------------------------------

        private Label Label_Text;
        private NinePatchImage Image_Display;

        /// <summary>
        /// There is no separate pressed state. Refresh_Image_Display combines Pressed with Hover to
        /// choose Image_Down.
        /// </summary>
        private enum Button_State
        {
            Normal,
            Disabled,
            Hover
        }

        /// <summary>
        /// Set to Disabled when IsEnabled turns false, so the disabled image and cursor apply
        /// from then on.
        /// </summary>
        private Button_State Button_State_;      // Including mouse state.

        /// <summary>
        /// Because the setter returns early on an unchanged value, refreshes run only on real
        /// transitions. Redraws that need no transition, such as press and release, call
        /// Refresh_Image_Display directly.
        /// </summary>
        private Button_State Current_State   // Must be called within the context of a change occuring.
        {
            get { return Button_State_; }
            set
            {
                if (Button_State_ == value)
                    return;

                Button_State_ = value;
                Refresh_Image_Display();
                Refresh_Cursor_State();
            }
        }

        /// <summary>
        /// Only a left press while not disabled sets this flag. A left release or the mouse leaving
        /// clears it.
        /// </summary>
        private bool Pressed;   // Must release mouse while over button to click.

        // ------------------------------------------------------------------------------------------

        /// <summary>
        /// A Grid composed of a Label overlapping a NinePatchImage.
        /// </summary>
        public NinePatchButton()
        {
            // Build the Text Label.
            {
                Label_Text = new Label();
                // At construction the alignments come from the property values, which are the
                // registered Center defaults. Later changes reach the label through the alignment
                // callbacks.
                Label_Text.HorizontalContentAlignment = Text_Horizontal_Alignment;
                Label_Text.VerticalContentAlignment = Text_Vertical_Alignment;

                // Binds the label's FontSize one way to this button's FontSize, which is the same
                // property through AddOwner. Setting FontSize on the button therefore resizes the
                // text without any callback.
                var Binding_FontSize = new Binding
                {
                    Source = this,
                    Path = new PropertyPath(Control.FontSizeProperty),
                    Mode = BindingMode.OneWay
                };
                var Binding_Expression_Base = Label_Text.SetBinding(Control.FontSizeProperty, Binding_FontSize);
            }

            // Build the NinePatchImage.
            {
                Image_Display = new NinePatchImage();
                // The fixed sides are set here directly, so the image has border widths before any
                // Image_Fixed_Sides change reaches On_Image_Fixed_Sides_Changed.
                Image_Display.Fixed_Sides = DEFAULT_FIXED_SIDES;
                // The image is added before the label so that it renders beneath the text, because
                // later Grid children draw on top.
                Children.Add(Image_Display);
            }

            // Add the Label to the Grid.
            {
                var Explicit_Array_Index = Children.Add(Label_Text);
            }

            // Complete the initialization of static things.
            {
                // These assignments store the same values the properties were registered with, now
                // as local values.
                Image_Fixed_Sides = DEFAULT_FIXED_SIDES;
                Cursor_Disabled = DEFAULT_DISABLED_CURSOR;
                Cursor_Hover = DEFAULT_HOVER_CURSOR;
            }

            // Evaluate the current state.
            {
                // This handler moves Current_State into or out of Disabled and redraws the image
                // for the new IsEnabled value.
                IsEnabledChanged += NinePatchButton_IsEnabledChanged;
            }
        }

        // Exposed Properties.
        // ------------------------------------------------------------------------------------------

        // Text
        [Category("ValmeRix"), Description("Text text to display within the button.")]
        public string Text
        {
            get { return (string)GetValue(Text_Property); }
            set { SetValue(Text_Property, value); }
        }

        /// <summary>
        /// The default is the empty string. Label content is written only in On_Text_Changed, so it
        /// stays unset until Text first changes.
        /// </summary>
        public static DependencyProperty Text_Property = DependencyProperty.Register("Text", typeof(string), typeof(NinePatchButton),
            new FrameworkPropertyMetadata("", new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Text_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Image_Normal

        [Category("ValmeRix"), Description("Nine patch image to display when the button is enabled and not hovered.")]
        public BitmapSource Image_Normal
        {
            get { return (BitmapSource)GetValue(Image_Normal_Property); }
            set { SetValue(Image_Normal_Property, value); }
        }

        /// <summary>
        /// Every other image falls back to Image_Normal when null, so its callback refreshes the
        /// display whatever the state.
        /// </summary>
        public static DependencyProperty Image_Normal_Property = DependencyProperty.Register("Image_Normal", typeof(BitmapSource), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Image_Normal_Changed(e);
            })));

        // Image_Hover

        [Category("ValmeRix"), Description("Nine patch image to display when the button is in hover state and not disabled.")]
        public BitmapSource Image_Hover
        {
            get { return (BitmapSource)GetValue(Image_Hover_Property); }
            set { SetValue(Image_Hover_Property, value); }
        }

        public static DependencyProperty Image_Hover_Property = DependencyProperty.Register("Image_Hover", typeof(BitmapSource), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Image_Hover_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Image_Down

        [Category("ValmeRix"), Description("Nine patch image to display when user presses the button and it is not disabled.")]
        public BitmapSource Image_Down
        {
            get { return (BitmapSource)GetValue(Image_Down_Property); }
            set { SetValue(Image_Down_Property, value); }
        }

        /// <summary>
        /// Image_Down appears only when Pressed is set in Hover state. In Normal state the normal
        /// image wins, because that branch is tested first.
        /// </summary>
        public static DependencyProperty Image_Down_Property = DependencyProperty.Register("Image_Down", typeof(BitmapSource), typeof(NinePatchButton), 
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Image_Down_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Image_Disabled

        [Category("ValmeRix"), Description("An image to use to show disabled state. This is OPTIONAL. If not supplied, Image_Normal is simply shown at Disabled_Opacity opacity (transparency).")]
        public BitmapSource Image_Disabled
        {
            get { return (BitmapSource)GetValue(Image_Disabled_Property); }
            set { SetValue(Image_Disabled_Property, value); }
        }

        public static DependencyProperty Image_Disabled_Property = DependencyProperty.Register("Image_Disabled", typeof(BitmapSource), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Image_Disabled_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Image_Fixed_Sides

        static readonly Thickness DEFAULT_FIXED_SIDES = new Thickness(5);

        [Category("ValmeRix"), Description("On each side of the image, what portion does not expand to grow.")]
        public Thickness Image_Fixed_Sides
        {
            get { return (Thickness)GetValue(Image_Fixed_Sides_Property); }
            set { SetValue(Image_Fixed_Sides_Property, value); }
        }

        /// <summary>
        /// This static initializer reads DEFAULT_FIXED_SIDES, and static fields initialize in
        /// textual order. The constant must stay above this line, or the default would be a zero
        /// Thickness.
        /// </summary>
        public static DependencyProperty Image_Fixed_Sides_Property = DependencyProperty.Register("Image_Fixed_Sides", typeof(Thickness), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(DEFAULT_FIXED_SIDES, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Image_Fixed_Sides_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Disabled_Opacity

        [Category("ValmeRix"), Description("When the button is in the disabled state and there is no Image_Disabled, we show Image_Normal and set Opacity to this amount.")]
        public double Disabled_Opacity
        {
            get { return (double)GetValue(Disabled_Opacity_Property); }
            set { SetValue(Disabled_Opacity_Property, value); }
        }

        /// <summary>
        /// The default is 0.35, so a disabled button with no Image_Disabled shows Image_Normal at
        /// 35% opacity.
        /// </summary>
        public static DependencyProperty Disabled_Opacity_Property = DependencyProperty.Register("Disabled_Opacity", typeof(double), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(0.35, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Disabled_Opacity_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Cursor_Hover

        static Cursor DEFAULT_HOVER_CURSOR = Cursors.Hand;

        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public Cursor Cursor_Hover
        {
            get { return (Cursor)GetValue(Cursor_Hover_Property); }
            set { SetValue(Cursor_Hover_Property, value); }
        }

        /// <summary>
        /// The same textual-order rule applies here: DEFAULT_HOVER_CURSOR must be initialized above
        /// this registration, or the default would be null.
        /// </summary>
        public static DependencyProperty Cursor_Hover_Property = DependencyProperty.Register("Cursor_Hover", typeof(Cursor), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(DEFAULT_HOVER_CURSOR, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Cursor_Hover_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Cursor_Disabled

        static Cursor DEFAULT_DISABLED_CURSOR = Cursors.Arrow; 

        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public Cursor Cursor_Disabled
        {
            get { return (Cursor)GetValue(Cursor_Disabled_Property); }
            set { SetValue(Cursor_Disabled_Property, value); }
        }

        /// <summary>
        /// DEFAULT_DISABLED_CURSOR also has to be declared above this registration, or the default
        /// would be null.
        /// </summary>
        public static DependencyProperty Cursor_Disabled_Property = DependencyProperty.Register("Cursor_Disabled", typeof(Cursor), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(DEFAULT_DISABLED_CURSOR, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Cursor_Disabled_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Text_Vertical_Alignment

        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public VerticalAlignment Text_Vertical_Alignment
        {
            get { return (VerticalAlignment)GetValue(Text_Vertical_Alignment_Property); }
            set { SetValue(Text_Vertical_Alignment_Property, value); }
        }

        public static DependencyProperty Text_Vertical_Alignment_Property = DependencyProperty.Register("Text_Vertical_Alignment", typeof(VerticalAlignment), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(VerticalAlignment.Center, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Text_Vertical_Alignment_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // Text_Horizontal_Alignment

        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public HorizontalAlignment Text_Horizontal_Alignment
        {
            get { return (HorizontalAlignment)GetValue(Text_Horizontal_Alignment_Property); }
            set { SetValue(Text_Horizontal_Alignment_Property, value); }
        }

        public static DependencyProperty Text_Horizontal_Alignment_Property = DependencyProperty.Register("Text_Horizontal_Alignment", typeof(HorizontalAlignment), typeof(NinePatchButton),
            new FrameworkPropertyMetadata(HorizontalAlignment.Center, new PropertyChangedCallback((sender, e) =>
            {
                (sender as NinePatchButton).On_Text_Horizontal_Alignment_Changed(e);
            })));

        // ------------------------------------------------------------------------------------------

        // FontSize
        
        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        [Bindable(true), TypeConverter(typeof(FontSizeConverter))]
        public double FontSize           // Hide underlying font size property so state is ALWAYS bindable.
        {
            get { return (double)GetValue(FontSize_Property); }
            set { SetValue(FontSize_Property, value); }
        }

        /// <summary>
        /// AddOwner reuses Control's FontSize property identity, so the label binding's path
        /// resolves against this button. The wrapper above gives this Grid a FontSize property.
        /// </summary>
        public static readonly DependencyProperty FontSize_Property = Control.FontSizeProperty.AddOwner(typeof(NinePatchButton));

        // Event Handlers.
        // ------------------------------------------------------------------------------------------

        // Hover Event Handlers
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            // A disabled button stays Disabled when the mouse enters. Only the IsEnabled handler
            // moves it out of that state.
            if (Current_State != Button_State.Disabled)
                Current_State = Button_State.Hover;

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            if (Current_State != Button_State.Disabled)
                Current_State = Button_State.Normal;

            // Once a press leaves the button it can never become a click, even if the pointer
            // comes back before release, because re-entering does not set Pressed again.
            Pressed = false;

            base.OnMouseLeave(e);
        }

        // Click Event Handlers
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Only a left release that follows a left press on this button clicks. A release with
            // no earlier press here, such as a drag that starts outside, does nothing.
            if (Pressed && e.ChangedButton == MouseButton.Left)
            {
                Pressed = false;
                // The refresh runs before the event so the pressed look is gone when handlers run.
                // With Pressed cleared in Hover state, the refresh picks Image_Hover, or
                // Image_Normal if that is null.
                Refresh_Image_Display();
                RaiseClickEvent();
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Pressing leaves Current_State unchanged, so the redraw is requested here. In Hover
            // with Pressed set, the redraw shows Image_Down or falls back to Image_Normal.
            if (Current_State != Button_State.Disabled && e.ChangedButton == MouseButton.Left)
            {
                Pressed = true;
                Refresh_Image_Display();
            }

            base.OnMouseDown(e);
        }

        // Image Callbacks
        protected void On_Image_Hover_Changed(DependencyPropertyChangedEventArgs e)
        {
            Refresh_Image_Display();
        }

        protected void On_Image_Normal_Changed(DependencyPropertyChangedEventArgs e)
        {
            Refresh_Image_Display();
        }

        protected void On_Image_Down_Changed(DependencyPropertyChangedEventArgs e)
        {
            Refresh_Image_Display();
        }

        protected void On_Image_Disabled_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Image_Disabled is read only while the button is disabled. A change made while
            // enabled is picked up by the refresh that runs on disabling.
            if (! IsEnabled)
                Refresh_Image_Display();
        }

        protected void On_Image_Fixed_Sides_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Only the border widths change, so the same bitmap is kept and no image refresh is
            // needed.
            Image_Display.Fixed_Sides = Image_Fixed_Sides;
        }

        // Text and Font Callbacks
        protected void On_Text_Changed(DependencyPropertyChangedEventArgs e)
        {
            Label_Text.Content = Text;
        }

        protected void On_Text_Vertical_Alignment_Changed(DependencyPropertyChangedEventArgs e)
        {
            Label_Text.VerticalContentAlignment = Text_Vertical_Alignment;
        }

        protected void On_Text_Horizontal_Alignment_Changed(DependencyPropertyChangedEventArgs e)
        {
            Label_Text.HorizontalContentAlignment = Text_Horizontal_Alignment;
        }

        // Enable/Disable Callbacks
        private void NinePatchButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // For example, re-enabling with the pointer over the button goes to Hover, and without
            // it goes to Normal; disabling always goes to Disabled.
            Current_State = IsEnabled ? (IsMouseOver ? Button_State.Hover : Button_State.Normal) : Button_State.Disabled;
            // The opacity branch in Refresh_Image_Display reads IsEnabled rather than the state,
            // and this call updates it as well.
            Refresh_Image_Display();
        }

        protected void On_Disabled_Opacity_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Like Image_Disabled, the opacity matters only while disabled, so enabled changes
            // wait for the next disable.
            if (! IsEnabled)
                Refresh_Image_Display();
        }

        protected void On_Cursor_Disabled_Changed(DependencyPropertyChangedEventArgs e)
        {
            Refresh_Cursor_State();
        }

        protected void On_Cursor_Hover_Changed(DependencyPropertyChangedEventArgs e)
        {
            Refresh_Cursor_State();
        }

        // Helper Functions.
        // ------------------------------------------------------------------------------------------

        // Refreshes displayed Nine_Patch image, using default values if images have not been supplied or a click.
        private void Refresh_Image_Display()
        {
            BitmapSource Display_Image;

            // Branch order sets precedence: Normal, then Disabled, then the pressed look, then
            // Hover. For example, Hover with Pressed set and Image_Down null takes the third
            // branch and shows Image_Normal. The final else runs only for a value outside the
            // three named states.
            if (Button_State_ == Button_State.Normal)
                Display_Image = Image_Normal;
            else if (Button_State_ == Button_State.Disabled)
                Display_Image = Image_Normal_If_NULL(Image_Disabled);
            else if (Pressed)
                Display_Image = Image_Normal_If_NULL(Image_Down);
            else if (Button_State_ == Button_State.Hover)
                Display_Image = Image_Normal_If_NULL(Image_Hover);
            else
                throw new Exception("Unknown button state encountered");

            // Handle special cases.
            if (! IsEnabled)
            {
                // Opacity follows IsEnabled, not Current_State, so a disabled button without a
                // disabled image fades.
                if (Image_Disabled == null)
                    Image_Display.Opacity = Disabled_Opacity;
                else
                    Image_Display.Opacity = 1;
            }
            else
            {
                // Enabled buttons always draw at full opacity, which undoes any fade left from a
                // disabled period.
                Image_Display.Opacity = 1;
            }

            // Update the display.
            if (Image_Display.Image == Display_Image || (Display_Image == null))
                return;

            // This line runs only when the chosen bitmap is non-null and differs from the one
            // shown. A null choice, such as Normal state with Image_Normal unset, keeps the image
            // already displayed.
            Image_Display.Image = Display_Image;
        }

        // Refreshes cursor displayed.
        void Refresh_Cursor_State()
        {
            // An element's Cursor shows only while the pointer is over it. Assigning Cursor_Hover
            // in Normal state as well as Hover therefore takes effect only on hover.
            if (Button_State_ == Button_State.Disabled)
                Cursor = Cursor_Disabled;
            else
                Cursor = Cursor_Hover;
        }
        
        // Substitutes missing images with Image_Normal.
        private BitmapSource Image_Normal_If_NULL(BitmapSource image)
        {
            // Used for the disabled, down and hover images. Image_Normal may itself be null, and
            // Refresh_Image_Display then leaves the display unchanged.
            if (image == null)
                return Image_Normal;
            else
                return image;
        }

        // Transform the Click-event into a routed-event.
        protected void RaiseClickEvent()
        {
            var newEventArgs = new RoutedEventArgs(NinePatchButton.ClickEvent);
            // RaiseEvent sends these args along the Bubble route registered for ClickEvent,
            // starting at this button.
            RaiseEvent(newEventArgs);
        }
    }
}
