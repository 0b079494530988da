/*
 * Saves System.Drawing images as PNG, or through an encoder found by MIME type with a quality
 * setting. It also converts pixel formats by redrawing and reads image sizes from files.
 */
using System;
using System.Drawing.Imaging;

namespace A {
    public static class ImageSaver {
        /// <summary>
        /// Throws when no installed encoder matches the MIME type. The quality value is passed as
        /// the only encoder parameter.
        /// </summary>
        public static void SaveWithQuality(System.Drawing.Image image, string path, long quality) {
            ImageCodecInfo imageCodecInfo = ImageSaver.GetEncoder(IIL.ZZ(29763));
            if (imageCodecInfo == null) {
                throw new Exception(IIL.ZZ(29784));
            }
            EncoderParameter encoderParameter = new EncoderParameter(Encoder.Quality, quality);
            EncoderParameters encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = encoderParameter;
            image.Save(path, imageCodecInfo, encoderParameters);
        }

        public static void SavePng(System.Drawing.Image image, string path) {
            image.Save(path, ImageFormat.Png);
        }

        /// <summary>
        /// The converted copy is disposed after saving, and the original image is left unchanged.
        /// </summary>
        public static void SavePng(System.Drawing.Image image, string path, PixelFormat pixelFormat) {
            using (System.Drawing.Bitmap bitmap = ImageSaver.ConvertPixelFormat(image, pixelFormat)) {
                ImageSaver.SavePng(bitmap, path);
            }
        }

        /// <summary>
        /// Returns the first encoder whose MIME type matches exactly, or null if none does.
        /// </summary>
        public static ImageCodecInfo GetEncoder(string mimeType) {
            ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < imageEncoders.Length; i++) {
                if (imageEncoders [i].MimeType == mimeType) {
                    return imageEncoders [i];
                }
            }
            return null;
        }

        /// <summary>
        /// The caller owns the returned bitmap and must dispose it. Graphics.FromImage throws for
        /// indexed pixel formats, so those cannot be targets.
        /// </summary>
        public static System.Drawing.Bitmap ConvertPixelFormat(System.Drawing.Image image, PixelFormat pixelFormat) {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Width, image.Height, pixelFormat);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap)) {
                graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            }

            return bitmap;
        }

        public static System.Drawing.Size GetSize(string path) {
            System.Drawing.Size size;
            // Disposing the bitmap right away releases the file it was loaded from.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(path)) {
                size = bitmap.Size;
            }
            return size;
        }
    }
}
