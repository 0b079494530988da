namespace Free
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComVisible(true), StructLayout(LayoutKind.Sequential), Serializable]
    public struct PointD
    {
        public static readonly PointD Empty;
        private double x;
        private double y;
        public PointD(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        static PointD() => 
            Empty = new PointD();

        /// <summary>
        /// Exact comparison with zero; -0.0 also counts as empty.
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty =>
            ((this.x == 0.0) && (this.y == 0.0));
        public double X
        {
            get => 
                this.x;
            set => 
                this.x = value;
        }
        public double Y
        {
            get => 
                this.y;
            set => 
                this.y = value;
        }
        public static PointD operator +(PointD pt, Size sz) => 
            Add(pt, sz);

        public static PointD operator -(PointD pt, Size sz) => 
            Subtract(pt, sz);

        public static PointD operator +(PointD pt, SizeD sz) => 
            Add(pt, sz);

        public static PointD operator -(PointD pt, SizeD sz) => 
            Subtract(pt, sz);

        /// <summary>
        /// Exact double comparison, so a point with NaN coordinates never equals anything, itself
        /// included.
        /// </summary>
        public static bool operator ==(PointD left, PointD right) => 
            ((left.X == right.X) && (left.Y == right.Y));

        public static bool operator !=(PointD left, PointD right) => 
            !(left == right);

        public static PointD Add(PointD pt, Size sz) => 
            new PointD(pt.X + sz.Width, pt.Y + sz.Height);

        public static PointD Subtract(PointD pt, Size sz) => 
            new PointD(pt.X - sz.Width, pt.Y - sz.Height);

        public static PointD Add(PointD pt, SizeD sz) => 
            new PointD(pt.X + sz.Width, pt.Y + sz.Height);

        public static PointD Subtract(PointD pt, SizeD sz) => 
            new PointD(pt.X - sz.Width, pt.Y - sz.Height);

        public override bool Equals(object obj)
        {
            if (!(obj is PointD))
            {
                return false;
            }
            PointD ed = (PointD) obj;
            return (((ed.X == this.X) && (ed.Y == this.Y)) && ed.GetType().Equals(base.GetType()));
        }

        public override int GetHashCode() => 
            base.GetHashCode();

        public override string ToString() => 
            string.Format(CultureInfo.CurrentCulture, A.UPL.ZZ(3609), new object[] { this.x, this.y });

        /// <summary>
        /// Narrowing to float keeps only about seven significant digits.
        /// </summary>
        public PointF ToPointF() => 
            new PointF((float) this.X, (float) this.Y);

        /// <summary>
        /// Slope of the line through both points. Equal X values divide by zero and give infinity,
        /// or NaN when the points coincide; no exception is thrown.
        /// </summary>
        public static double GetK(PointD point1, PointD point2) => 
            ((point2.Y - point1.Y) / (point2.X - point1.X));

        /// <summary>
        /// Y on the line through point1 with that slope. For example, (0,0) and (2,4) give K = 2,
        /// so an XValue of 3 gives 6.
        /// </summary>
        public static double ValueYWithXByP1P2K(PointD point1, PointD point2, double XValue) => 
            ((GetK(point1, point2) * (XValue - point1.X)) + point1.Y);

        /// <summary>
        /// Inverse of the above. A horizontal line, where K is zero, gives infinity or NaN.
        /// </summary>
        public static double ValueXWithYByP1P2K(PointD point1, PointD point2, double YValue) => 
            (((YValue - point1.Y) / GetK(point1, point2)) + point1.X);
    }
}
