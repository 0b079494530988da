/*
 * Holds one color both as RGB bytes and as hue, luminance and saturation floats, and keeps the two
 * forms in step. The Red, Green, Blue and Color setters call RGBtoHLS, and the Hue, Luminance and
 * Saturation setters call HLStoRGB, which fills each channel through FindColor. Hue is in degrees
 * from 0 to 360, and luminance and saturation run from 0 to 1. The checked setters throw outside
 * these ranges, while the Set methods clamp with Fix first. Alpha takes no part in the conversion.
 */
using System;
using System.Drawing;

namespace Free {
    /// <summary>
    ///  Represents a color in the HSL format
    /// </summary>
    [Serializable]
    public class HLSRGB {
        private byte alpha;
        private byte red;
        private byte green;
        private byte blue;

        private float hue;
        private float luminance;
        private float saturation;

        public HLSRGB(Color color) {
            red = color.R;
            green = color.G;
            blue = color.B;
            alpha = color.A;
            RGBtoHLS();
        }

        /// <summary>
        /// Alpha keeps its default of 0 here, so Color comes out fully transparent unless the alpha
        /// overload is used.
        /// </summary>
        public HLSRGB(float hue, float luminance, float saturation) {
            this.hue = hue;
            this.luminance = luminance;
            this.saturation = saturation;
            HLStoRGB();
        }

        public HLSRGB(float hue, float luminance, float saturation, byte alpha) :
            this(hue, luminance, saturation) {
            this.alpha = alpha;
        }

        public HLSRGB(byte red, byte green, byte blue) {
            this.red = red;
            this.green = green;
            this.blue = blue;
            RGBtoHLS();
        }

        public HLSRGB(byte red, byte green, byte blue, byte alpha) :
            this(red, green, blue) {
            this.alpha = alpha;
        }

        public HLSRGB(HLSRGB HLSRGB) {
            red = HLSRGB.Red;
            blue = HLSRGB.Blue;
            green = HLSRGB.Green;
            alpha = HLSRGB.Alpha;
            luminance = HLSRGB.Luminance;
            hue = HLSRGB.Hue;
            saturation = HLSRGB.Saturation;
        }

        public HLSRGB() {
        }

        public virtual byte Alpha {
            get { return alpha; }
            set { alpha = value; }
        }

        public virtual byte Red {
            get { return red; }
            set {
                red = value;
                RGBtoHLS();
            }
        }

        public virtual byte Green {
            get { return green; }
            set {
                green = value;
                RGBtoHLS();
            }
        }

        public virtual byte Blue {
            get { return blue; }
            set {
                blue = value;
                RGBtoHLS();
            }
        }

        public virtual float Luminance {
            get { return luminance; }
            set {
                if (value < 0f || value > 1f)
                    throw new ArgumentOutOfRangeException("Luminance",
                        "Luminance must be between 0.0 and 1.0");
                luminance = value;
                HLStoRGB();
            }
        }

        public void SetLuminance(float luminance) {
            // Clamps instead of throwing, so 1.3 becomes 1 before the checked setter runs.
            Fix(ref luminance, 0f, 1f);
            Luminance = luminance;
        }

        public virtual float Luminance_Percentage {
            get { return Luminance * 100.0f; }
            set {
                if (value < 0f || value > 100f)
                    throw new ArgumentOutOfRangeException("Luminance_Percentage",
                        "Luminance_Percentage must be between 0.0 and 100.0");
                // Stored as a fraction: 50 becomes 0.5.
                Luminance = value / 100f;
            }
        }

        public virtual float Hue {
            get { return hue; }
            set {
                if (value < 0f || value > 360f)
                    throw new ArgumentOutOfRangeException("Hue", "Hue must be between 0.0 and 360.0");
                hue = value;
                HLStoRGB();
            }
        }

        public void SetHue(float hue) {
            Fix(ref hue, 0f, 360f);
            Hue = hue;
        }

        public virtual float Saturation {
            get { return saturation; }
            set {
                if (value < 0.0f || value > 1.0f)
                    throw new ArgumentOutOfRangeException("Saturation",
                        "Saturation must be between 0.0 and 1.0");
                saturation = value;
                HLStoRGB();
            }
        }

        public virtual float Saturation_Percentage {
            get { return Saturation * 100.0f; }
            set {
                if (value < 0f || value > 100f)
                    throw new ArgumentOutOfRangeException("Saturation",
                        "Saturation must be between 0.0 and 100.0");
                Saturation = value / 100f;
            }
        }

        public void SetSaturation(float saturation) {
            Fix(ref saturation, 0f, 1f);
            Saturation = saturation;
        }

        public static Color HLstoRGB(float hue, float luminance,
            float saturation) {
            return new HLSRGB(hue, luminance, saturation, 255).Color;
        }

        public static Color HLStoRGB(int hue, int luminance, int saturation) {
            // HLStoRGBObject leaves alpha at 0, so this rebuilds the color with alpha 255.
            return Color.FromArgb(255, HLStoRGBObject(hue, luminance, saturation).Color);
        }

        public static HLSRGB HLStoRGBObject(int hue, int luminance,
            int saturation) {
            // Integer inputs use a 0 to 240 scale, with hue divided by 239: (160, 120, 240) gives
            // hue of about 241 degrees, luminance 0.5 and saturation 1.
            return new HLSRGB((float)hue / 239.0f * 360.0f, (float)luminance / 240.0f,
                (float)saturation / 240.0f);
        }

        public Color Color {
            get { return Color.FromArgb(alpha, red, green, blue); }
            set {
                red = value.R;
                green = value.G;
                blue = value.B;
                alpha = value.A;
                RGBtoHLS();
            }
        }

        public void LighterBy(float percentage) {
            // Raises luminance by a fraction of itself and caps it at 1: 0.2 on 0.5 gives 0.6. The
            // field is set directly, so no range check runs.
            luminance += luminance * percentage;
            if (luminance > 1f)
                luminance = 1f;
            HLStoRGB();
        }

        public void DarkenBy(float percentage) {
            // The argument is the fraction kept: 0.8 on 0.5 gives 0.4.
            luminance *= percentage;
            HLStoRGB();
        }

        private void RGBtoHLS() {
            byte min = Math.Min(red, Math.Min(green, blue));
            byte max = Math.Max(red, Math.Max(green, blue));

            float delta = (float)(max - min);
            float sum = (float)(max + min);

            // Luminance is the midpoint of the highest and lowest channel, so (255, 0, 0) gives
            // 0.5.
            luminance = sum / (2 * 255);

            if (max == min) {
                saturation = 0;
                hue = 0f;
            } else {
                float red_delta = (float)(max - red) / delta;
                float green_delta = (float)(max - green) / delta;
                float blue_delta = (float)(max - blue) / delta;

                // Divides the spread by the sum when luminance is at most 0.5 and by its
                // complement above that, so (255, 0, 0) gives 255/255 = 1.
                saturation = luminance <= 0.5f ? ((float)delta / (float)sum) : ((float)delta / (float)(2 * 255 - sum));

                // The three tests are not exclusive, so when channels tie for the maximum the
                // later test wins: (255, 255, 0) takes the green branch, 60 * (2 + 0 - 1) = 60.
                // Pure red gives 360, which the wrap below keeps.
                if (red == max)
                    hue = 60.0f * (6.0f + blue_delta - green_delta);
                if (green == max)
                    hue = 60.0f * (2.0f + red_delta - blue_delta);
                if (blue == max)
                    hue = 60.0f * (4.0f + green_delta - red_delta);

                if (hue > 360f)
                    hue -= 360f;
            }
        }

        private void HLStoRGB() {
            // With no saturation, all three channels take the gray value of luminance times 255.
            // Otherwise the channels sample FindColor at hue +120, 0 and -120. For hue 120,
            // luminance 0.5 and saturation 1, m2 = 1 and m1 = 0, giving (0, 255, 0).
            if (saturation == 0) {
                red = (byte)(luminance * 255);
                green = red;
                blue = red;
            } else {
                float m1, m2;

                if (luminance <= .5)
                    m2 = luminance + luminance * saturation;
                else
                    m2 = luminance + saturation - luminance * saturation;
                m1 = 2 * luminance - m2;
                red = FindColor(m1, m2, hue + 120);
                green = FindColor(m1, m2, hue);
                blue = FindColor(m1, m2, hue - 120);
            }
        }

        private byte FindColor(float m1, float m2, float hue) {
            // One turn brings a shifted hue back into range. The value then ramps up from m1 below
            // 60, holds m2 up to 180, ramps down until 240 and stays m1 after that. The byte cast
            // truncates, so 0.999 becomes 254.
            if (hue > 360)
                hue -= 360;
            else if (hue < 0)
                hue += 360;

            if (hue < 60)
                m1 = m1 + ((m2 - m1) * hue / 60f);
            else if (hue < 180)
                m1 = m2;
            else if (hue < 240)
                m1 = m1 + ((m2 - m1) * (240 - hue) / 60);

            return (byte)(m1 * 255);
        }

        private void Fix(ref float value, float min, float max) {
            if (value < min)
                value = min;
            if (value > max)
                value = max;
        }
    }
}
