using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace A {
    public static class XC {
        /// <summary>
        /// Save as a JPEG, including setting quality.
        /// </summary>
        /// <param name="Image"></param>
        /// <param name="JpegPath"></param>
        /// <param name="Quality">Between 1-100.</param>
        public static void E(Image Image, string JpegPath, long Quality) {
            // Get the correct encoder
            ImageCodecInfo jpegEncoder = K(LN.H(29890));
            // No encoder found
            if (jpegEncoder == null)
                throw new Exception(LN.H(29911));

            // Create the value's and the list of encoder value's
            EncoderParameter encoderParameter = new EncoderParameter(Encoder.Quality, Quality);
            // The parameter list holds exactly one entry, the quality setting.
            EncoderParameters encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = encoderParameter;
            // Save the image
            Image.Save(JpegPath, jpegEncoder, encoderParameters);
        }
        /// <summary>
        /// Save an image as Png.
        /// </summary>
        /// <param name="Img"></param>
        /// <param name="Path"></param>
        public static void H(Image Img, string Path) {

            Img.Save(Path, ImageFormat.Png);
        } // func
        /// <summary>
        /// Change the pixel format of an image and save it as Png.
        /// </summary>
        /// <param name="Img"></param>
        /// <param name="Path"></param>
        /// <param name="Pixel_Format"></param>
        public static void H(Image Img, string Path, PixelFormat Pixel_Format) {
            // The converted copy is disposed after saving; the Img passed in is not disposed here.
            using (Bitmap bmp = XC.Q(Img, Pixel_Format))
                XC.H(bmp, Path);
        } // func
        /// <summary>
        /// Grab an encoder.
        /// </summary>
        /// <param name="MimeType"></param>
        /// <returns></returns>
        public static ImageCodecInfo K(string MimeType) {
            //Get the image encodors of different formats 
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length; i++) {
                // The MIME type must match exactly, including case, and the first match is
                // returned.
                if (encoders[i].MimeType == MimeType)
                    return encoders[i];
            } // for
            // Null means no encoder matched, and callers must check for it.
            return null;
        } // func
        /// <summary>
        /// Change an image to a different pixel format.
        /// </summary>
        /// <param name="Img"></param>
        /// <param name="P_Format"></param>
        /// <returns></returns>
        public static Bitmap Q(Image Img, PixelFormat P_Format) {
            // Clone an image and do this kind of thing to resolve the locked bitmap GDI+ exception...
            Bitmap value = new Bitmap(Img.Width, Img.Height, P_Format);
            // Drawing onto a fresh Bitmap gives an image that no longer depends on the source, at
            // the requested pixel format; the caller owns the returned Bitmap and must dispose it.
            using (Graphics graphics = Graphics.FromImage(value)) {
                graphics.DrawImage(Img, 0, 0);
            } // using
            return value;
        } // func

        /// <summary>
        /// Get the size of an image, quick and dirty.
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        public static Size U(string Path) {
            // The using will make sure the resource is released immediately
            using (Bitmap img = new Bitmap(Path)) {
                // The Size is a struct and is copied out, so it stays valid after the bitmap is
                // disposed.
                return img.Size;
            } // using
        } // func
    }
} // A
