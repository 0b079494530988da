/*
 * Holds a list of points, each an integer key paired with a value of type T, with lookups by key
 * or by value, text and file output, and a cached minimum and maximum. The range is computed
 * lazily: Add and the indexer setter clear rangeComputed, and the next read of Minimum or Maximum
 * copies all values into a PelsaRel, sorts it and keeps its first and last elements. Write sends a
 * header and one row per point to an ELL output through the virtual FormatKey and FormatValue, so
 * derived series can change how each cell looks.
 */
using System;
using System.Text;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace A
{
    /// <summary>Series of (key, value) pairs, ex: (Stream ID 1, Datarate 1) (Stream ID 2, Datarate 2) .... etc.</summary>
    public class DataSeries<T>
    {
        //trying to speed up performance
        private bool rangeComputed;
        /// <summary>
        /// Valid only while rangeComputed is true. Only Add and the indexer setter clear that flag,
        /// so edits made directly on Points keep the old cached range until one of those runs.
        /// </summary>
        private T minimum;
        private T maximum;

        public PointList Points = new PointList();

        public Point this[int i] 
        {
            get { return Points[i]; }
            set { Points[i] = value; rangeComputed = false; }
        }

        public DataSeries() { }

        public int Count {  get { return Points.Count; } }
        public T Minimum {
            get
            {
                ComputeRange();
                return minimum;
            }
        }
        /// <summary>
        /// Key of the last point in list order, not necessarily the largest key. The int is widened
        /// to double.
        /// </summary>
        public double LastKey {  get { return Points.Last.Key; } }
        public T Maximum {
            get
            {
                ComputeRange();
                return maximum;
            }
        }

        public Point Add(int key, T value) {
            Point point = new Point();
            point.Key = key;
            point.Value = value;
            // Points.Add takes an array, so the single point is wrapped. Nothing stops a duplicate
            // key from being added.
            this.Points.Add(new Point[] { point });
            rangeComputed = false;
            return point;
        }

        /// <summary>
        /// Compares each value with Equals, so for reference types without an Equals override only
        /// the same instance matches. The result keeps list order and shares its Point objects with
        /// this series.
        /// </summary>
        public PointList FindAll(T value) 
        { // Find all
            PointList found = new PointList();

            foreach (Point point in this.Points)
            {
                if (point.Value.Equals(value))
                {
                    found.Add(new Point[] { point });
                }
            }

            return found;
        }

        /// <summary>
        /// Linear scan that returns the first point with the key, or null. When a key was added
        /// twice, the later points are never found here.
        /// </summary>
        public Point Find(int key) 
        {  // Find One
            foreach (Point point in this.Points)
            {
                if (point.Key == key)
                    return point; //return to exit
            }

            return null;
        }
        public string ToText () 
        {
            StringBuilder sb = new StringBuilder();

            foreach (var item in this.Points)
            {
                sb.Append(item.ToString() + Environment.NewLine);
            }

            return sb.ToString();
        }

        public void Write(string filepath, LineOutputFormat fileFormat) 
        {
            ELL outFile = new ELL(filepath, fileFormat);
            this.Write(outFile, true);
            // NZ is called on the output this overload created, after the header and rows are
            // written.
            outFile.NZ();
        }

        public void Write(ELL outFile, bool writeHeader) {
            if (writeHeader)
            {
                outFile.MZ("Key:", "Data" );
            }

            foreach (Point point in this.Points)
            {
                outFile.XZ(FormatKey(point.Key), FormatValue(point.Value));
            }
        }

        public void Write(ELL outFile) {
            Write(outFile, true);
        }

        public virtual string FormatValue(T value)
        {
            return value.ToString();
        }

        public virtual string FormatKey(int key) 
        {
            return key.ToString();
        }

        /// <summary>
        /// Sorting a copy leaves Points in its order. For values 5, 2 and 9 the sorted copy is 2,
        /// 5, 9, giving a minimum of 2 and a maximum of 9.
        /// </summary>
        private void ComputeRange() 
        {
            if (!rangeComputed)
            {
                PelsaRel<T> list = new PelsaRel<T>(Points.Count);

                foreach (Point point in Points)
                {
                    list.Add(point.Value);
                }

                list.Sort(); //need to sort them

                minimum = list.First;
                maximum = list.Last;

                rangeComputed = true;
            }
        }

        #region |   Nested Class: Point

        /// <summary>Holds a pair of Int32 and Generic Type for given datapoint.  Intent was timestamp of some kind (Int32, in this case), and datapoint. For RelatedStreams, Int32 = "Stream ID"</summary>
        public class Point : IComparable<Point>
        {
            public int Key;
            public T Value;

            public Point() { }

            public override string ToString()
            {
                return HYL.GZ("g2m3r: [{0}] {1}", Key, Value);
            }

            /// <summary>
            /// Orders by Key only, so two points with equal keys compare as 0 whatever their
            /// values.
            /// </summary>
            public int CompareTo(Point other)
            {
                return Key.CompareTo(other.Key);
            }
        }

        #endregion

        #region |   Nested Class: PointList

        public class PointList : PelsaRel<Point>
        {
            public PointList() : base() { }

            /// <summary>
            /// Sorts in place by key through CompareTo. The cached range stays valid because no
            /// value changes.
            /// </summary>
            public void SortByKey()
            {
                Sort(
                    delegate (Point _a, Point _b)
                    {
                        return _a.CompareTo(_b);
                    }
                );
            }
        }

        #endregion
    }
}
