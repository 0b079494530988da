using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Java nine patch image processing to C#/WPF
    /// </summary>
    /// <remarks>
    /// See
    ///     http://en.wikipedia.org/wiki/9-slice_scaling
    ///     http://en.wiki.factorio.com/Nine_Patch
    /// 
    /// USAGE
    ///     Create a bitmap resource.  Give it one solid pixel border
    ///     
    /// 
    /// </remarks>
    public class NinePatchImageHelper
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nine_patch_image">Nine patch image</param>
        /// <param name="fixed_sides">Fixed Sides</param>
        public NinePatchImageHelper ( BitmapSource nine_patch_image, Thickness fixed_sides )
        {
            // Save
            _image = nine_patch_image ;
            // The thickness values are used directly as pixel counts in the source image, so they
            // must not exceed the image's pixel width and height.
            _fixed_sides = fixed_sides ;
        }

        /// <summary>
        /// Original image
        /// </summary>
        BitmapSource _image ;
        /// <summary>
        /// Sides which are fixed
        /// </summary>
        Thickness _fixed_sides ;


        /// <summary>
        /// Windows Screen DPI - Widths
        /// </summary>
        static public readonly double DPI_x ;
        /// <summary>
        /// Read once per process in the static constructor; a DPI change while running is not
        /// picked up.
        /// </summary>
        static public readonly double DPI_y ;

        /// <summary>
        /// Ratio of screen DPI to the 96 DPI WPF unit; at 144 DPI this is 1.5, so a 100 unit wide
        /// image renders to 150 pixels.
        /// </summary>
        static public readonly double Scale_x ;
        static public readonly double Scale_y ;

        /// <summary>
        /// Runs once before the first use of the type, so every helper shares the same DPI and
        /// scale values.
        /// </summary>
        static NinePatchImageHelper ()
        {

            // A Graphics built from the zero window handle measures the desktop screen, which
            // gives the system DPI.
            using ( System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd ( IntPtr.Zero ) )
            {
                DPI_x = graphics.DpiX ;
                DPI_y = graphics.DpiY ;

                Scale_x = DPI_x / 96.0 ;
                Scale_y = DPI_y / 96.0 ;

                // The word count limit means the DPI is written twice after the label, x then y.
                DebugValues.WriteLine ( "Screen DPI is " , DPI_x , DPI_y ) ;
            }
        }




        /// <summary>
        /// Create image
        /// </summary>
        /// <param name="width">Size : Width</param>
        /// <param name="height">Size : Height</param>
        /// <returns>Image Source (ready for display)</returns>
        public BitmapSource Create ( int width , int height )
        {
            //
            // Get dimensions of the source image
            //
            double original_width = _image.PixelWidth ;
            // Kept as double so the slice arithmetic below stays in floating point.
            double original_height = _image.PixelHeight ;

            //
            // PixelFormats.Bgr24  
            //
            // Create a new array to contain the new pixels of the background image
            //
            PixelFormat format = PixelFormats.Bgr24 ;

            // Rounds bits up to whole bytes; Bgr24 has 24 bits, giving 3 bytes per pixel.
            int bytes_per_pixel = ( format.BitsPerPixel + 7 ) / 8 ;

                // Hardcoded limits
                width = Math.Min ( width , 2000 ) ;
                // Capped at 2000 so the blank pixel buffer stays bounded, at most 3 x 2000 x 2000
                // = 12,000,000 bytes; larger requests are drawn at the capped size.
                height = Math.Min ( height , 2000 ) ;

            // The buffer stays zero filled, and bitmap_source built from it is not drawn into the
            // visual below.
            byte []pixels = new byte [ bytes_per_pixel * width * height ] ;
            // Stride is the byte length of one row; 3 bytes x 100 pixels gives 300.
            int stride = bytes_per_pixel * width ;

            //
            // Create the background bitmap.
            //
            BitmapSource bitmap_source = BitmapSource.Create ( width , height ,
                      DPI_x , DPI_y , format , null , pixels , stride ) ;

            //
            // Render our background bitmap.
            //
            DrawingVisual drawingVisual = new DrawingVisual () ;

            // The context is closed explicitly before rendering, because the visual's content is
            // only committed on close; the using block then disposes an already closed context.
            using ( DrawingContext context = drawingVisual.RenderOpen () )
            {
                // Set only when all four fixed sides are zero, in which case the whole source is
                // scaled in one draw.
                bool stretched = false ;

                // Super - Simple just stretch
                if ( _fixed_sides.Left == 0 )
                {
                    // All sides zero means there are no corners or edges, so the nine slices
                    // collapse to one.
                    if ( _fixed_sides.Right == 0 && _fixed_sides.Top == 0 && _fixed_sides.Bottom == 0 )
                    {
                        // Stretches everything - no fixed sides
                        Draw ( context ,
                               0 , 0 , original_width , original_height ,
                               0 , 0 , width , height ) ;

                        stretched = true ;
                    }
                }


                // The nine slice path: corners are copied at their own size, edges stretch along
                // one axis, and the centre stretches along both.
                if ( stretched == false )
                {
                    // Half Width, Half Height - or more complex
                    double f_H = original_height - _fixed_sides.Top - _fixed_sides.Bottom ;
                    // f_W and f_Height are the stretched middle size in the output; e.g. width 200
                    // with Left 10 and Right 10 gives 180. f_H is the middle height in the source
                    // image.
                    double f_W = width - _fixed_sides.Left - _fixed_sides.Right ;
                    // A negative value here is clamped to zero in Draw, so that slice is skipped
                    // when the output is smaller than the fixed sides.
                    double f_Height = height - _fixed_sides.Top - _fixed_sides.Bottom ;


                    // TOP - LEFT
                    Draw ( context ,
                           0 , 0 , _fixed_sides.Left , _fixed_sides.Top ,
                           0 , 0 , _fixed_sides.Left , _fixed_sides.Top ) ;

                    // TOP - MID
                    Draw ( context ,
                           _fixed_sides.Left , 0 , 1 , _fixed_sides.Top ,
                           _fixed_sides.Left , 0 , f_W , _fixed_sides.Top ) ;

                    // TOP - RIGHT
                    Draw ( context ,
                           original_width - _fixed_sides.Right , 0 , _fixed_sides.Right , _fixed_sides.Top ,
                           width - _fixed_sides.Right , 0 , _fixed_sides.Right , _fixed_sides.Top ) ;


                    // MIDDLE - LEFT
                    Draw ( context ,
                           0 , _fixed_sides.Top , _fixed_sides.Left , f_H ,
                           0 , _fixed_sides.Top , _fixed_sides.Left , f_Height ) ;

                    // MIDDLE - MIDDLE
                    Draw ( context ,
                           _fixed_sides.Left , _fixed_sides.Top , 1 , f_H ,
                           _fixed_sides.Left , _fixed_sides.Top , f_W , f_Height ) ;

                    // MIDDLE - RIGHT
                    Draw ( context ,
                           original_width - _fixed_sides.Right , _fixed_sides.Top , _fixed_sides.Right , f_H ,
                           width - _fixed_sides.Right , _fixed_sides.Top , _fixed_sides.Right , f_Height ) ;

                    // BOTTOM - LEFT
                    Draw ( context ,
                           0 , original_height - _fixed_sides.Bottom , _fixed_sides.Left , _fixed_sides.Bottom ,
                           0 , height - _fixed_sides.Bottom , _fixed_sides.Left , _fixed_sides.Bottom ) ;

                    // BOTTOM - MIDDLE
                    Draw ( context ,
                           _fixed_sides.Left , original_height - _fixed_sides.Bottom , 1 , _fixed_sides.Bottom ,
                           _fixed_sides.Left , height - _fixed_sides.Bottom , f_W , _fixed_sides.Bottom ) ;

                    // BOTTOM - RIGHT
                    Draw ( context ,
                           original_width - _fixed_sides.Right , original_height - _fixed_sides.Bottom , _fixed_sides.Right , _fixed_sides.Bottom ,
                           width - _fixed_sides.Right , height - _fixed_sides.Bottom , _fixed_sides.Right , _fixed_sides.Bottom ) ;
                }

                // Must come before Render, or the visual has no committed drawing and the result
                // is blank.
                context.Close () ;


                // The target is sized in device pixels (units times scale) at the screen DPI, so
                // it displays at the requested unit size without extra scaling.
                RenderTargetBitmap result = new RenderTargetBitmap (
                                                                    (int) ( width * Scale_x ) ,
                                                                    (int) ( height * Scale_y ) ,
                                                                    DPI_x , DPI_y ,
                                                                    PixelFormats.Pbgra32 ) ;

                // Rendering happens on every Create call; nothing is cached between calls.
                result.Render ( drawingVisual ) ;

                return result ;
            }
        }

        /// <summary>
        /// Render tile
        /// </summary>
        /// <param name="context">Draw Context</param>
        /// <param name="container">Parent</param>
        public void Render ( DrawingContext context , FrameworkElement container )
        {
            // Dimensions to draw
            int width = (int) container.ActualWidth ;
            // Truncates fractional layout sizes down to whole units.
            int height = (int) container.ActualHeight ;

            // A collapsed or not yet measured container has zero size, and the zero size bitmap
            // would throw, so nothing is drawn then.
            if ( width > 0 && height > 0 )
            {
                // A new bitmap is built on every render pass.
                BitmapSource background_image_source = Create ( width , height ) ;
                context.DrawImage ( background_image_source , new Rect ( 0 , 0 , width , height ) ) ;
            }

        }

        /// <summary>
        /// Draw a source sub picture to an output location
        /// </summary>
        /// <param name="context">Draw Context</param>
        /// <param name="x_sou">Source X</param>
        /// <param name="y_sou">Source Y</param>
        /// <param name="w_sou">Source Width</param>
        /// <param name="h_sou">Source Height</param>
        /// <param name="x_out">Destination X</param>
        /// <param name="y_out">Destination Y</param>
        /// <param name="w_out">Destination Width</param>
        /// <param name="h_out">Destination Height</param>
        private void Draw ( DrawingContext context , 
                            double x_sou , double y_sou , double w_sou , double h_sou ,
                            double x_out , double y_out , double w_out , double h_out )
        {
            // Negative sizes come from outputs smaller than their fixed sides; they are clamped so
            // the check below skips the slice.
            if ( w_out < 0 ) w_out = 0 ;
            if ( h_out < 0 ) h_out = 0 ;

            // A Rect or crop with zero width or height is skipped, so empty corner or edge slices
            // are never drawn.
            if ( h_out <= 0 || w_out <= 0 || w_sou <= 0 || h_sou <= 0 )
                return ;

            // Get the portion of the original image we want to take
            CroppedBitmap take = new CroppedBitmap ( _image , new Int32Rect ( (int) x_sou , (int) y_sou , (int) w_sou , (int) h_sou ) ) ;

            // Now, draw the output destination rectangle
            Rect where = new Rect ( x_out , y_out , w_out , h_out ) ;

            // Copy the pixels
            context.DrawImage ( take , where ) ;

        }

    }
}
