using System.ComponentModel;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Free {
    ///  <devdoc>
    ///     Defines a Width / Height pair
    ///  </devdoc>
    [Serializable, ComVisible(true),
     TypeConverter(typeof(System.Drawing.SizeFConverter))]
    public struct SizeD {
        /// <summary>
        /// Default value: width and height are both 0.
        /// </summary>
        public static readonly SizeD Empty;
        private double width;
        private double height;

        public SizeD(SizeD size) {
            width = size.width;
            height = size.height;
        }

        /// <devdoc>
        ///   Converts a PointD to a SizeD
        /// </devdoc>
        public SizeD(PointD pt) {
            width = pt.X;
            height = pt.Y;
        }

        /// <devdoc>
        ///    <para>
        ///       Creates a new <see cref='SizeD'/> from the
        ///       specified dimensions.
        ///    </para>
        /// </devdoc>
        public SizeD(double width, double height) {
            this.width = width;
            this.height = height;
        }

        /// <devdoc>
        ///    <para>
        ///       Performs vector addition of two <see cref='SizeD'/> objects.
        ///    </para>
        /// </devdoc>
        public static SizeD operator +(SizeD sz1, SizeD sz2) {
            return Add(sz1, sz2);
        }

        /// <devdoc>
        ///    <para>
        ///       Performs vector subtraction of two <see cref='SizeD'/>
        ///       objects.
        ///    </para>
        /// </devdoc>
        public static SizeD operator -(SizeD sz1, SizeD sz2) {
            return Subtract(sz1, sz2);
        }

        /// <devdoc>
        ///    <para>
        ///       Tests to see whether two <see cref='SizeD'/> objects are
        ///       identical.
        ///    </para>
        /// </devdoc>
        public static bool operator ==(SizeD sz1, SizeD sz2) {
            // Exact double comparison with no tolerance: 0.1 + 0.2 does not equal 0.3, and NaN
            // never equals itself.
            return sz1.Width == sz2.Width && sz1.Height == sz2.Height;
        }

        /// <devdoc>
        ///    <para>
        ///       Tests to see whether two <see cref='SizeD'/> objects are
        ///       different.
        ///    </para>
        /// </devdoc>
        public static bool operator !=(SizeD sz1, SizeD sz2) {
            return !(sz1 == sz2);
        }

        /// <summary>
        /// Explicit because a size and a point differ in meaning, though the numbers carry over
        /// unchanged.
        /// </summary>
        public static explicit operator PointD(SizeD size) {
            return new PointD(size.Width, size.Height);
        }

        [Browsable(false)]
        public bool IsEmpty {
            // Both dimensions must be exactly 0; a NaN or -0.0 case follows IEEE rules (-0.0
            // counts as empty, NaN does not).
            get { return this.width == 0.0 && this.height == 0.0; }
        }

        public double Width {
            get { return width; }
            set { width = value; }
        }

        public double Height {
            get { return height; }
            set { height = value; }
        }

        /// <devdoc>
        ///    <para>
        ///       Performs vector addition of two <see cref='SizeD'/>
        ///       objects.
        ///    </para>
        /// </devdoc>
        public static SizeD Add(SizeD sz1, SizeD sz2) {
            return new SizeD(sz1.Width + sz2.Width, sz1.Height + sz2.Height);
        }

        /// <devdoc>
        ///    <para>
        ///       Contracts a <see cref='SizeD'/> by another
        ///       <see cref='SizeD'/>
        ///       .
        ///    </para>
        /// </devdoc>
        public static SizeD Subtract(SizeD sz1, SizeD sz2) {
            return new SizeD(sz1.Width - sz2.Width, sz1.Height - sz2.Height);
        }

        /// <internalonly/>
        public override bool Equals(object obj) {
            if (!(obj is SizeD))
                return false;

            SizeD comp = (SizeD)obj;
            // Note value semantics for comparison
            return (comp.Width == this.Width) && (comp.Height == this.Height) && (comp.GetType().Equals(this.GetType()));
        }

        /// <internalonly/>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <devdoc>
        ///     Converts a SizeD to a PointD
        /// </devdoc>
        public PointD ToPointD() {
            return (PointD)this;
        }

        public Size ToSize() {
            // Math.Round defaults to banker's rounding: 2.5 becomes 2 and 3.5 becomes 4; values
            // beyond the int range are cast unchecked.
            return new Size((int)Math.Round(Width), (int)Math.Round(Height));
        }

        /// <internalonly/>
        public override string ToString() {
            // Uses the current culture, so the decimal separator can be a comma, e.g. {Width=1,5,
            // Height=2}.
            return "{Width=" + width.ToString(System.Globalization.CultureInfo.CurrentCulture) + ", Height=" + height.ToString(System.Globalization.CultureInfo.CurrentCulture) + "}";
        }

    }
}
