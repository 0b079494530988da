/*
 * Draws a clickable button from bitmaps inside a Grid, with an Image under a Label, and swaps the
 * bitmap for the normal, hover, pressed and disabled looks. Dependency properties hold the user's
 * images, text, alignment, opacity and cursors. Their change callbacks push new values into the
 * child Label or redraw the image. Mouse overrides and the IsEnabledChanged handler move the
 * private State and the IsDown flag, and the State setter redraws the image and cursor only when
 * the state really changes. A left press followed by a left release, without leaving the control
 * in between, raises the bubbling Click routed event.
 */
using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using System.Windows.Media.Imaging;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    /// <summary>
    /// Names Click as the class's default event for designers.
    /// </summary>
    [System.ComponentModel.DefaultEvent("Click")]
    public class ImageButton : Grid
    {
        #region Routed Click Event
        /// <summary>
        /// Registered as a bubbling routed event, so handlers on parent elements also see a click
        /// unless an earlier handler marks it handled.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageButton));

        /// <summary>
        /// The CLR wrapper stores handlers in the routed event system rather than in a delegate
        /// field, so subscriptions from XAML and from AddHandler both work.
        /// </summary>
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        /// <summary>
        /// Called only from OnMouseUp after a completed left-button press, so the event's source is
        /// this control.
        /// </summary>
        protected void RaiseClickEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(ImageButton.ClickEvent);
            RaiseEvent(args);
        }
        #endregion
        #region New DP - Actually these pre-existed but they weren't DPs, and they would not bind right
        #region Text
        /// <summary>
        /// The default is an empty string. The lambda casts the sender to ImageButton and forwards
        /// to the instance handler, the same pattern every property registered here uses.
        /// </summary>
        public static DependencyProperty Text_Property = DependencyProperty.Register("Text",
        typeof(string),
        typeof(ImageButton),
        new FrameworkPropertyMetadata((string)"",FrameworkPropertyMetadataOptions.None,
                                      new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Text_Changed(e))));
        [Category("ValmeRix"), Description("Text text to display within the button.")]
        public string Text
        {
            get { return (string)GetValue(Text_Property); }
            set { SetValue(Text_Property, value); }
        }
        #endregion
        #region Image_Normal
        /// <summary>
        /// Null by default. It is shown while State is Normal, and it is the fallback for the
        /// hover, down and disabled images when those are null.
        /// </summary>
        public static DependencyProperty Image_Normal_Property = DependencyProperty.Register("Image_Normal",
        typeof(BitmapSource),
        typeof(ImageButton),
        new FrameworkPropertyMetadata((BitmapSource)null, FrameworkPropertyMetadataOptions.None,
                                      new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Image_Normal_Changed(e))));
        [Category("ValmeRix"), Description("Nine patch image to display when the button is enabled and not hovered.")]
        public BitmapSource Image_Normal
        {
            get { return (BitmapSource)GetValue(Image_Normal_Property); }
            set { SetValue(Image_Normal_Property, value); }
        }
        #endregion
        #region Image_Hover
        /// <summary>
        /// Changing the normal, hover or down image redraws at once, whatever the current state.
        /// </summary>
        public static DependencyProperty Image_Hover_Property = DependencyProperty.Register("Image_Hover",
        typeof(BitmapSource),
        typeof(ImageButton),
        new FrameworkPropertyMetadata((BitmapSource)null, FrameworkPropertyMetadataOptions.None,
                                      new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Image_Hover_Changed(e))));
        [Category("ValmeRix"), Description("Nine patch image to display when the button is in hover state and not disabled.")]
        public BitmapSource Image_Hover
        {
            get { return (BitmapSource)GetValue(Image_Hover_Property); }
            set { SetValue(Image_Hover_Property, value); }
        }
        #endregion
        #region Image_Down
        public static DependencyProperty Image_Down_Property = DependencyProperty.Register("Image_Down",
        typeof(BitmapSource),
        typeof(ImageButton),
        new FrameworkPropertyMetadata((BitmapSource)null, FrameworkPropertyMetadataOptions.None,
                                      new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Image_Down_Changed(e))));
        [Category("ValmeRix"), Description("Nine patch image to display when user presses the button and it is not disabled.")]
        public BitmapSource Image_Down
        {
            get { return (BitmapSource)GetValue(Image_Down_Property); }
            set { SetValue(Image_Down_Property, value); }
        }
        #endregion
        #region Image_Disabled
        /// <summary>
        /// Unlike the other images, changing this one redraws only while the control is disabled.
        /// </summary>
        public static DependencyProperty Image_Disabled_Property = DependencyProperty.Register("Image_Disabled",
            typeof(BitmapSource),
            typeof(ImageButton),
            new FrameworkPropertyMetadata((BitmapSource)null, FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Image_Disabled_Changed(e))));
        [Category("ValmeRix"), Description("An image to use to show disabled state. This is OPTIONAL. If not supplied, Image_Normal is simply shown at Disabled_Opacity opacity (transparency).")]
        public BitmapSource Image_Disabled
        {
            get { return (BitmapSource)GetValue(Image_Disabled_Property); }
            set { SetValue(Image_Disabled_Property, value); }
        }
        #endregion
        #region Disabled_Opacity
        /// <summary>
        /// Defaults to 0.35 and is applied to the Image child only while the control is disabled
        /// and has no Image_Disabled. The value is passed straight to Opacity without clamping
        /// here.
        /// </summary>
        public static DependencyProperty Disabled_Opacity_Property = DependencyProperty.Register("Disabled_Opacity",
            typeof(double),
            typeof(ImageButton),
            new FrameworkPropertyMetadata((double)0.35, FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Disabled_Opacity_Changed(e))));

        [Category("ValmeRix"), Description("When the button is in the disabled state and there is no Image_Disabled, we show Image_Normal and set Opacity to this amount.")]
        public double Disabled_Opacity
        {
            get { return (double)GetValue(Disabled_Opacity_Property); }
            set { SetValue(Disabled_Opacity_Property, value); }
        }
        #endregion
        #region Cursor_Hover
        /// <summary>
        /// Assigned to the control's Cursor whenever State is not Disabled, so it shows in Normal
        /// as well as in Hover.
        /// </summary>
        public static DependencyProperty Cursor_Hover_Property = DependencyProperty.Register("Cursor_Hover",
            typeof(Cursor),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(Default_Cursor_Hover, FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Cursor_Hover_Changed(e))));
        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public Cursor Cursor_Hover
        {
            get { return (Cursor)GetValue(Cursor_Hover_Property); }
            set { SetValue(Cursor_Hover_Property, value); }
        }
        #endregion
        #region Cursor_Disabled
        /// <summary>
        /// Assigned to Cursor while State is Disabled. The constructor also sets both cursor
        /// properties explicitly.
        /// </summary>
        public static DependencyProperty Cursor_Disabled_Property = DependencyProperty.Register("Cursor_Disabled",
            typeof(Cursor),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(Default_Cursor_Disabled, FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Cursor_Disabled_Changed(e))));
        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public Cursor Cursor_Disabled
        {
            get { return (Cursor)GetValue(Cursor_Disabled_Property); }
            set { SetValue(Cursor_Disabled_Property, value); }
        }
        #endregion
        #region Text_Vertical/Horizontal_Alignment
        /// <summary>
        /// The change callback pushes this value into the Label's VerticalContentAlignment. The
        /// constructor copies the starting value itself, because a default value never fires the
        /// callback.
        /// </summary>
        public static DependencyProperty Text_Vertical_Alignment_Property = DependencyProperty.Register("Text_Vertical_Alignment",
            typeof(VerticalAlignment),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(VerticalAlignment.Center, FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Text_Vertical_Alignment_Changed(e))));
        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public VerticalAlignment Text_Vertical_Alignment
        {
            get { return (VerticalAlignment)GetValue(Text_Vertical_Alignment_Property); }
            set { SetValue(Text_Vertical_Alignment_Property, value); }
        }
        /// <summary>
        /// Mirrors the vertical property, feeding the Label's HorizontalContentAlignment.
        /// </summary>
        public static DependencyProperty Text_Horizontal_Alignment_Property = DependencyProperty.Register("Text_Horizontal_Alignment",
            typeof(HorizontalAlignment),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(HorizontalAlignment.Center, FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback((d, e) => ((ImageButton)d).On_Text_Horizontal_Alignment_Changed(e))));
        [Category("ValmeRix"), Description("This is displayed in VS.NET property editor")]
        public HorizontalAlignment Text_Horizontal_Alignment
        {
            get { return (HorizontalAlignment)GetValue(Text_Horizontal_Alignment_Property); }
            set { SetValue(Text_Horizontal_Alignment_Property, value); }
        }
        #endregion
        #region FontSize
        /// <summary>
        /// Reuses Control's FontSize property rather than registering a new one. The constructor
        /// binds the Label's FontSize to it one way, so changes reach the text without any
        /// callback.
        /// </summary>
        public static readonly DependencyProperty FontSize_Property = Control.FontSizeProperty.AddOwner(typeof(ImageButton));

        [System.ComponentModel.Category("ValmeRix"),
        System.ComponentModel.Bindable(true), TypeConverter(typeof(FontSizeConverter)),
        System.ComponentModel.Description("This is displayed in VS.NET property editor")] 
        public double FontSize
        {
            get { return (double)GetValue(FontSize_Property); }
            set { SetValue(FontSize_Property, value); }
        }
        #endregion
        #endregion
        #region Member Data
        private static double Default_Disabled_Opacity;

        /// <summary>
        /// Visible states only. IsDown is tracked separately, so the pressed look is shown only on
        /// top of Hover.
        /// </summary>
        enum ImageState { Normal, Disabled, Hover }

        /// <summary>
        /// Copied into the cursor properties by the constructor.
        /// </summary>
        private static Cursor Default_Cursor_Disabled = Cursors.Arrow;
        private static Cursor Default_Cursor_Hover = Cursors.Hand;

        /// <summary>
        /// The two children built in the constructor, shared by every redraw and property callback.
        /// </summary>
        private Label Label_Object;
        private Image Image_Object;

        static VerticalAlignment Default_Text_Vertical_Alignment;
        static HorizontalAlignment Default_Text_Horizontal_Alignment;

        /// ***********************************************
        /// This is a bit confusing.  The On_Foo_Changed(),
        /// are DP-initiated. e.g USER sets something.
        /// Clearly on mouse down, mouse up, and 
        /// mouse enter, and IsEnable changed,
        /// we need to toggle the image related to that.
        /// 'state' is the current visible state.
        private ImageState State
        {
            get { return State_Internal; }
            set
            {
                // Skipping an unchanged state avoids redundant redraws. Code that changes only
                // IsDown must therefore redraw itself, as OnMouseDown and OnMouseUp do.
                if (State_Internal == value)
                {
                    return;
                }
                State_Internal = value;
                
                // Both updates read State, which already holds the new value.
                Update_Hover_Down_Normal_Disabled_Image();
                Update_Cursor();
            }
        }
        /// <summary>
        /// Starts as Normal, the enum's zero value.
        /// </summary>
        private ImageState State_Internal;
        /// <summary>
        /// True between a left press on the control and either the release or the mouse leaving. It
        /// only affects the image while State is Hover.
        /// </summary>
        private bool IsDown;
        #endregion
        public ImageButton()
        {
            Label_Object = new Label();
            // Copies the default alignments into the Label, since property defaults never raise
            // the change callbacks.
            Label_Object.HorizontalContentAlignment = Text_Horizontal_Alignment;
            Label_Object.VerticalContentAlignment = Text_Vertical_Alignment;

            // A one-way binding from this control's FontSize to the Label's FontSize, so the label
            // text follows the button's font size.
            Binding Bind = new Binding();
            Bind.Source = this;
            Bind.Path = new PropertyPath("FontSize");
            Bind.Mode = BindingMode.OneWay;
            
            BindingExpressionBase BE = Label_Object.SetBinding(Label.FontSizeProperty, Bind);

            Image_Object = new Image();
            // High-quality scaling keeps stretched bitmaps smooth.
            RenderOptions.SetBitmapScalingMode(Image_Object, BitmapScalingMode.HighQuality);

            // The Image is added first so that the Label, added second, draws on top of it in the
            // Grid's single shared cell.
            Int32 Retval = Children.Add(Image_Object);
            Children.Add(Label_Object);

            // Set some default cursor properties

            
            this.Cursor_Disabled = Default_Cursor_Disabled;
            this.Cursor_Hover = Default_Cursor_Hover;

            // Install event handlers
            IsEnabledChanged += ImagehButton_IsEnabledChanged;
        }

        #region MOSTLY User Event Handlers
        /// <summary>
        /// Enter and leave switch between Hover and Normal but leave Disabled alone, so a disabled
        /// button keeps its look while the mouse moves over it.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            if (State != ImageState.Disabled)
            {
                State = ImageState.Hover;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (State != ImageState.Disabled)
            {
                State = ImageState.Normal;
            }
            // Leaving clears IsDown. A press, a move out and a later release therefore raise no
            // Click, even if the pointer comes back before releasing.
            IsDown = false;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Raises Click only when the press also began here. The redraw comes first, so the
            // down image is replaced by the hover image before handlers run. State stays Hover.
            if (IsDown && e.ChangedButton == MouseButton.Left)
            {
                IsDown = false;
                Update_Hover_Down_Normal_Disabled_Image();

                RaiseClickEvent();
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Right and middle presses are ignored. The code sets IsDown and redraws directly,
            // because State does not change and its setter would not redraw.
            if (State != ImageState.Disabled && e.ChangedButton == MouseButton.Left)
            {
                IsDown = true;
                Update_Hover_Down_Normal_Disabled_Image();
            }
            base.OnMouseDown(e);
        }
        #endregion
        #region Property-Changed Event Handlers
        /// <summary>
        /// Changing the hover, normal or down image redraws whatever state is current.
        /// </summary>
        protected void On_Image_Hover_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Hover_Down_Normal_Disabled_Image();
        }
        protected void On_Image_Normal_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Hover_Down_Normal_Disabled_Image();
        }
        protected void On_Image_Down_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Hover_Down_Normal_Disabled_Image();
        }
        protected void On_Image_Disabled_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Redraws only while disabled, because Image_Disabled is not shown at any other time.
            if (IsEnabled == false)
            {
                Update_Hover_Down_Normal_Disabled_Image();
            }
        }
        protected void On_Text_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Copies the new value into the Label's Content. Nothing else reads Text.
            Label_Object.Content = Text;
        }
        protected void On_Text_Vertical_Alignment_Changed(DependencyPropertyChangedEventArgs e)
        {
            Label_Object.VerticalContentAlignment = Text_Vertical_Alignment;
        }
        protected void On_Text_Horizontal_Alignment_Changed(DependencyPropertyChangedEventArgs e)
        {
            Label_Object.HorizontalContentAlignment = Text_Horizontal_Alignment;
        }
        /// <summary>
        /// This moves State to Disabled, or back to Hover or Normal, and then redraws.
        /// </summary>
        private void ImagehButton_IsEnabledChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // Example: when re-enabled with the pointer over the control it goes to Hover,
            // otherwise to Normal. When disabled it always goes to Disabled.
            State = IsEnabled ? (IsMouseOver ? ImageState.Hover : ImageState.Normal) : ImageState.Disabled;
            // Redraws even if State did not change, so that Opacity, which depends on IsEnabled
            // rather than State, is refreshed.
            Update_Hover_Down_Normal_Disabled_Image();
        }
        protected void On_Disabled_Opacity_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Opacity matters only while disabled, so the image is redrawn only in that case.
            if (IsEnabled == false)
            {
                Update_Hover_Down_Normal_Disabled_Image();
            }
        }
        protected void On_Cursor_Disabled_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Cursor changes take effect immediately in whichever state applies.
            Update_Cursor();
        }
        protected void On_Cursor_Hover_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Cursor();
        }
        #endregion
        #region Private Helpers
        /// <summary>
        /// Picks the bitmap from State and IsDown in a fixed priority: Normal, then Disabled, then
        /// pressed, then Hover. A missing disabled, down or hover image falls back to Image_Normal.
        /// Example: with State Hover, IsDown true and Image_Down null, Image_Normal is shown.
        /// </summary>
        private void Update_Hover_Down_Normal_Disabled_Image()
        {
            BitmapSource Visible_Image;
            // Normal is tested before IsDown, so the pressed image appears only when State is
            // Hover.
            if (State == ImageState.Normal)
            {
                Visible_Image = Image_Normal;
            }
            else if (State == ImageState.Disabled)
            {
                Visible_Image = Get_Image_Or_Normal(Image_Disabled);
            }
            else if (IsDown == true)
            {
                Visible_Image = Get_Image_Or_Normal(Image_Down);
            }
            else if (State == ImageState.Hover)
            {
                Visible_Image = Get_Image_Or_Normal(Image_Hover);
            }
            else
            {
                // Reached only if State holds a value outside the three enum members.
                throw new Exception("Update_Hover_Down_Normal_Disabled_Image - how did we get here?");
            }

            // In the event of a disabled image, we don't even use that if the whole thing is
            // enabled.  We just show Image_Normal.

            if (IsEnabled == false && Image_Disabled == null)
            {
                // Disabled with no dedicated image: the displayed bitmap, Image_Normal, is dimmed,
                // for example to the default 0.35.
                Image_Object.Opacity = Disabled_Opacity;
            }
            else
            {
                // Full opacity in every other case, including while disabled when Image_Disabled
                // is supplied.
                Image_Object.Opacity = 1.0;
            }

            // Update if needed
            if (Image_Object.Source == Visible_Image || Visible_Image == null)
            {
                // A null choice keeps the current bitmap rather than blanking the control. Opacity
                // has already been updated above in either case.
                return;
            }
            Image_Object.Source = Visible_Image;
        }
        private void Update_Cursor()
        {
            // Only Disabled differs. Normal and Hover both use Cursor_Hover.
            if (State == ImageState.Disabled)
            {
                Cursor = Cursor_Disabled;
            }
            else
            {

                Cursor = Cursor_Hover;
            }
        }
        #endregion
        #region Extra Helpers
        private BitmapSource Get_Image_Or_Normal(BitmapSource TEST)
        {
            // The fallback used for every state image except the normal one.
            return TEST == null ? Image_Normal : TEST;
        }
        #endregion
    }
}
