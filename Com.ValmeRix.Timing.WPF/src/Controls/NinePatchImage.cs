/*
 * Renders a bitmap as a nine-patch at the element's current size by handing it and the fixed-side
 * thickness to NinePatchImageHelper on every render pass.
 */
namespace Com.ValmeRix.Timing.WPF.Controls
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Com.ValmeRix.Timing.WPF.Misc;

    /// <summary>
    /// Draws a nine-patch image stretched to the element's size: the fixed sides keep their pixels, the
    /// middle stretches (see NinePatchImageHelper).
    /// </summary>
    public class NinePatchImage : FrameworkElement
    {
        /// <summary>
        /// AffectsRender makes any new Image or Fixed_Sides value invalidate the visual, so
        /// OnRender runs again without an explicit call.
        /// </summary>
        public static readonly DependencyProperty Image_Property = DependencyProperty.Register("Image", typeof(BitmapSource), typeof(NinePatchImage),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty Fixed_Sides_Property = DependencyProperty.Register("Fixed_Sides", typeof(Thickness), typeof(NinePatchImage),
            new FrameworkPropertyMetadata(new Thickness(), FrameworkPropertyMetadataOptions.AffectsRender));

        public BitmapSource Image { get { return (BitmapSource)GetValue(Image_Property); } set { SetValue(Image_Property, value); } }

        public Thickness Fixed_Sides { get { return (Thickness)GetValue(Fixed_Sides_Property); } set { SetValue(Fixed_Sides_Property, value); } }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // With no image set, nothing is drawn.
            if (Image == null) return;
            // A fresh helper is built on each pass, so it always sees the current property values.
            new NinePatchImageHelper(Image, Fixed_Sides).Render(drawingContext, this);
        }
    }
}
