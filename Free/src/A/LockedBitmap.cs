namespace A
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// Pixel access is valid only between Lock and Unlock; outside that window scan0 is null.
    /// </summary>
    public class LockedBitmap
    {
        private Bitmap bitmap;
        private int stride = 0;
        private unsafe byte* scan0 = null;
        private BitmapData data = null;

        public unsafe LockedBitmap(Bitmap bitmap)
        {
            this.Bitmap = bitmap;
        }

        public unsafe LockedBitmap(int width, int height)
        {
            this.Bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        public unsafe Pixel GetPixel(int x, int y)
        {
            return *this.PixelPointer(x, y);
        }

        public unsafe void Lock()
        {
            GraphicsUnit pixel = GraphicsUnit.Pixel;
            RectangleF bounds = this.Bitmap.GetBounds(ref pixel);
            Rectangle rect = new Rectangle((int) bounds.X, (int) bounds.Y, (int) bounds.Width, (int) bounds.Height);
            // Row length in bytes, rounded up to a multiple of 4; a width of 10 gives 40.
            this.stride = ((int) bounds.Width) * sizeof(Pixel);
            if ((this.stride % 4) != 0)
            {
                this.stride = 4 * ((this.stride / 4) + 1);
            }
            // The bitmap is always locked as 32bpp ARGB whatever its own format, so the Pixel
            // layout holds.
            this.data = this.Bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            this.scan0 = (byte*) this.data.Scan0;
        }

        public unsafe void SetPixel(int x, int y, Pixel pixel)
        {
            *this.PixelPointer(x, y) = pixel;
        }

        public void SetPixel(int x, int y, Color color)
        {
            this.SetPixel(x, y, new Pixel(color));
        }

        public unsafe void Unlock()
        {
            if (this.data == null)
            {
                throw new Exception(UPL.ZZ(3873));
            }
            // Writes made through the pointer are committed to the Bitmap by UnlockBits.
            this.Bitmap.UnlockBits(this.data);
            this.data = null;
            this.scan0 = null;
        }

        /// <summary>
        /// x and y are not checked against the bitmap bounds, so callers must keep them inside.
        /// </summary>
        private unsafe Pixel* PixelPointer(int x, int y)
        {
            return (Pixel*) ((this.scan0 + (y * this.stride)) + (x * sizeof(Pixel)));
        }

        public Bitmap Bitmap
        {
            get => 
                this.bitmap;
            private set => 
                this.bitmap = value;
        }

        /// <summary>
        /// The field order matches the in-memory byte order of Format32bppArgb: blue, green, red,
        /// alpha.
        /// </summary>
        public struct Pixel
        {
            public byte Blue;
            public byte Green;
            public byte Red;
            public byte Alpha;
            public Pixel(Color color)
            {
                this.Red = color.R;
                this.Green = color.G;
                this.Blue = color.B;
                this.Alpha = color.A;
            }

            public Color ToColor() => 
                Color.FromArgb(this.Alpha, this.Red, this.Green, this.Blue);
        }
    }
}
