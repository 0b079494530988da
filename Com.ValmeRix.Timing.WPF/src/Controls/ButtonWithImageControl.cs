/*
 * A user control that pairs a button (Button1) with an optional image (image1) and a text label,
 * and re-raises the button's click as its own Click event. The Image and Caption dependency
 * properties reach the inner elements through their change callbacks. On every resize the image
 * height is recomputed from the control's height and its width from the image source's aspect
 * ratio; while Image is None the image is collapsed and left unsized.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.DepProp;

namespace Com.ValmeRix.Timing.WPF.Controls {
    /// <summary>
    /// Interaction logic for ButtonWithImageControl.xaml
    /// </summary>
    [DefaultEvent("Click")]
    public partial class ButtonWithImageControl : UserControl {
        /// <summary>
        /// Only None versus any other value matters to this code: any other value just makes image1
        /// visible and sized.
        /// </summary>
        public enum ImageID { None, Refresh };

        public static DependencyProperty Image_Property = DependencyProperty.Register("Image", typeof(ImageID), typeof(ButtonWithImageControl), new FrameworkPropertyMetadata(ImageID.None, FrameworkPropertyMetadataOptions.None, (d, e) => ((ButtonWithImageControl)d).On_Image_Changed(e)));
        public static DependencyProperty Caption_Property = DependencyProperty.Register("Caption", typeof(string), typeof(ButtonWithImageControl), new FrameworkPropertyMetadata("Refresh", FrameworkPropertyMetadataOptions.None, (d, e) => ((ButtonWithImageControl)d).On_Caption_Changed(e)));

        public event EventHandler Click;

        [Category("ValmeRix"), Description("The image to display. Set to None for no image.")]
        public ImageID Image {
            get { return (ImageID)GetValue(Image_Property); }
            set { this.SetValue(Image_Property, value); }
        }

        [Category("ValmeRix"), Description("Label for the button")]
        public string Caption {
            get { return (string)GetValue(Caption_Property); }
            set { this.SetValue(Caption_Property, value); }
        }


        #region Ctor and implementation

        public ButtonWithImageControl() {
            InitializeComponent();

            this.SizeChanged += new System.Windows.SizeChangedEventHandler(this.RefreshButtonControl_SizeChanged);

            Update_Image();
            Update_Image_Size();

            Button1.Click += new RoutedEventHandler(Button1_Click);

        }

        private void RefreshButtonControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            Update_Image_Size();
        }

        private void Button1_Click(object sender, RoutedEventArgs e) {
            OnClick();
        }

        protected void On_Caption_Changed(DependencyPropertyChangedEventArgs e) {
            Button1_Text_Box.Text = Caption;
        }

        protected void On_Image_Changed(DependencyPropertyChangedEventArgs e) {
            Update_Image();
        }

        private void Update_Image_Size() {
            if (Image != ImageID.None) {
                // Leaves the button's vertical padding plus 6 free, never below 2: with
                // ActualHeight 30 and padding 4 top and 4 bottom, size is 30 - 8 - 6 = 16.
                double size = Math.Max(ActualHeight - (Button1.Padding.Top + Button1.Padding.Bottom) - 6, 2);

                image1.Height = size;
                // Keeps the source's aspect ratio, so a 32 by 16 source at height 16 gets width
                // 32.
                image1.Width = image1.Height * image1.Source.Width / image1.Source.Height;
            }
        }

        private void Update_Image() {
            if (Image == ImageID.None) {
                image1.Visibility = Visibility.Collapsed;
                return;
            }

            Update_Image_Size();
            image1.Visibility = Visibility.Visible;
        }


        protected virtual void OnClick() {
            // Raised with this control, not the inner button, as sender, and with empty event
            // args.
            Click?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
