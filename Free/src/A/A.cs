/*
 * Gathers several helpers in one namespace: descriptive statistics over a double array, a cubic
 * spline fitter and evaluator, an XSLT-based XML-to-Markdown converter, a collection-changed
 * listener built on a weak-event base class, and a cached invoker that emits delegate types at run
 * time. Statistics sorts a private copy with its own merge sort for the mode and percentiles, and
 * turns caught exceptions into NaN. CubicSpline needs Fit before Eval or EvalSlope, which move a
 * shared segment index forward and so expect query points in ascending order. DynamicInvoker keeps
 * one static dynamic module and a static cache keyed by method signature, both filled on first
 * use.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Text;
using System.IO;
using System.Security.Policy;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace A {
    /// <summary>
    /// Keeps a reference to the caller's array rather than a copy, so later changes to that array
    /// show in later results.
    /// </summary>
    public class Statistics {
        private double[] values;

        public Statistics(params double[] values) {
            this.values = values;
        }

        public void SetValues(params double[] values) {
            this.values = values;
        }

        /// <summary>
        /// Sorts a copy, then counts runs of equal values. When a run ends longer than the best so
        /// far, its value becomes the mode; a run tied with the best sets the result to NaN until a
        /// longer run replaces it. Example {1,2,2,3}: the run of 1 sets max 1, the run of 2 sets
        /// max 2 and mode 2, and the run of 3 is shorter, so 2 is returned. Empty input fails at
        /// sorted[0] and is caught as NaN.
        /// </summary>
        public double Mode() {
            try {
                double[] sorted = new double[values.Length];
                values.CopyTo(sorted, 0);
                Sort(sorted);
                double mode = sorted[0];
                double current = sorted[0];
                int maxCount = 0;
                int count = 0;
                int i = 0;
                for (; i <= sorted.Length - 1; i++) {
                    if (sorted[i] == current) {
                        count++;
                    } else if (count > maxCount) {
                        maxCount = count;
                        count = 1;
                        current = sorted[i];
                        mode = sorted[i - 1];
                    } else if (count == maxCount) {
                        mode = double.NaN;
                        current = sorted[i];
                        count = 1;
                    } else {
                        current = sorted[i];
                        count = 1;
                    }
                }
                // The last run is still open after the loop, so it gets the same longer-or-tied
                // check; i equals the length here, so sorted[i - 1] is the last element.
                if (count > maxCount) {
                    mode = sorted[i - 1];
                } else if (count == maxCount) {
                    mode = double.NaN;
                }
                return mode;
            } catch (Exception) {
                return double.NaN;
            }
        }

        public int Count() {
            return values.Length;
        }

        /// <summary>
        /// Empty input returns +Infinity because no element replaces the start value; Max mirrors
        /// this with -Infinity.
        /// </summary>
        public double Min() {
            double min = double.PositiveInfinity;
            for (int i = 0; i <= values.Length - 1; i++) {
                if (values[i] < min) {
                    min = values[i];
                }
            }
            return min;
        }

        public double Max() {
            double max = double.NegativeInfinity;
            for (int i = 0; i <= values.Length - 1; i++) {
                if (values[i] > max) {
                    max = values[i];
                }
            }
            return max;
        }

        public double FirstQuartile() {
            return Percentile(0.25);
        }

        public double Median() {
            return Percentile(0.5);
        }

        public double ThirdQuartile() {
            return Percentile(0.75);
        }

        /// <summary>
        /// Floating-point division does not throw, so an empty array gives 0/0 = NaN; the catch
        /// only sees other failures, such as a null array.
        /// </summary>
        public double Mean() {
            try {
                double sum = 0;
                for (int i = 0; i <= values.Length - 1; i++) {
                    sum += values[i];
                }
                return sum / values.Length;
            } catch (Exception) {
                return double.NaN;
            }
        }

        public double Range() {
            double min = Min();
            return (Max() - min);
        }

        public double InterquartileRange() {
            return (ThirdQuartile() - FirstQuartile());
        }

        public double MidRange() {
            double min = Min();
            double max = Max();
            return (min + max) / 2;
        }

        /// <summary>
        /// Sample variance by the shortcut sum(x²) − n·mean², divided by n − 1. Example {2,4,6}:
        /// 4+16+36 = 56, 3·16 = 48, (56 − 48)/2 = 4. A single value gives 0/0 = NaN.
        /// </summary>
        public double Variance() {
            try {
                double sumOfSquares = 0;
                for (int i = 0; i <= values.Length - 1; i++) {
                    sumOfSquares += Math.Pow(values[i], 2);
                }
                return (sumOfSquares - values.Length * Math.Pow(Mean(), 2)) / (values.Length - 1);
            } catch (Exception) {
                return double.NaN;
            }
        }

        public double StandardDeviation() {
            return Math.Sqrt(Variance());
        }

        /// <summary>
        /// Computes (Q3 − M) − (M − Q1) over the interquartile range, re-sorting the data for each
        /// quartile call. Equal quartiles give 0/0 = NaN rather than an exception.
        /// </summary>
        public double QuartileSkewness() {
            try {
                return (ThirdQuartile() - Median() - (Median() - FirstQuartile())) / (ThirdQuartile() - FirstQuartile());
            } catch (Exception) {
                return double.NaN;
            }
        }

        /// <summary>
        /// Returns NaN for any value not present in the data; presence is tested by exact equality.
        /// </summary>
        public double ZScore(double value) {
            try {
                if (Contains(value))
                    return (value - Mean()) / StandardDeviation();
                return double.NaN;
            } catch (Exception) {
                return double.NaN;
            }
        }

        /// <summary>
        /// Pairs values by index and returns the sample covariance, with the same n − 1 as
        /// Variance; differing counts give NaN. Example {1,2,3} with {2,4,6}: products sum to 28,
        /// 3·2·4 = 24, (28 − 24)/2 = 2.
        /// </summary>
        public double Covariance(Statistics other) {
            try {
                if (Count() != other.Count()) {
                    return double.NaN;
                }
                int n = Count();
                double sumOfProducts = 0;
                for (int i = 0; i <= n - 1; i++) {
                    sumOfProducts += this.values[i] * other.values[i];
                }
                return (sumOfProducts - n * Mean() * other.Mean()) / (n - 1);
            } catch (Exception) {
                return double.NaN;
            }
        }

        /// <summary>
        /// Same computation as the instance overload, with first in the role of this.
        /// </summary>
        public static double Covariance(Statistics first, Statistics second) {
            try {
                if (first.Count() != second.Count()) {
                    return double.NaN;
                }
                int n = first.Count();
                double sumOfProducts = 0;
                for (int i = 0; i <= n - 1; i++) {
                    sumOfProducts += first.values[i] * second.values[i];
                }
                return (sumOfProducts - n * first.Mean() * second.Mean()) / (n - 1);
            } catch (Exception) {
                return double.NaN;
            }
        }

        /// <summary>
        /// Pearson correlation: both the covariance and the standard deviations use n − 1, so those
        /// factors cancel.
        /// </summary>
        public double Correlation(Statistics other) {
            try {
                return this.Covariance(other) / (StandardDeviation() * other.StandardDeviation());
            } catch (Exception) {
                return double.NaN;
            }
        }

        public static double Correlation(Statistics first, Statistics second) {
            try {
                return Covariance(first, second) / (first.StandardDeviation() * second.StandardDeviation());
            } catch (Exception) {
                return double.NaN;
            }
        }

        /// <summary>
        /// Least-squares slope of this data regressed on other: covariance over the variance of
        /// other, so other is the x side. Continuing the Covariance example, 2 / 4 = 0.5.
        /// </summary>
        public double Slope(Statistics other) {
            try {
                return this.Covariance(other) / Math.Pow(other.StandardDeviation(), 2);
            } catch (Exception) {
                return double.NaN;
            }
        }

        public static double Slope(Statistics first, Statistics second) {
            try {
                return Covariance(first, second) / Math.Pow(second.StandardDeviation(), 2);
            } catch (Exception) {
                return double.NaN;
            }
        }

        /// <summary>
        /// Puts the fitted line through both means: mean(this) − slope·mean(other), which for the
        /// example gives 2 − 0.5·4 = 0.
        /// </summary>
        public double Intercept(Statistics other) {
            return Mean() - this.Slope(other) * other.Mean();
        }

        public static double Intercept(Statistics first, Statistics second) {
            return first.Mean() - Slope(first, second) * second.Mean();
        }

        /// <summary>
        /// When n·fraction is a whole number, averages the two sorted values on either side of that
        /// position; otherwise takes the element at the rounded-up position. Example: n = 4, 0.5 →
        /// 2 → (sorted[1] + sorted[2])/2; n = 5, 0.5 → 2.5 → sorted[2]. Empty data yields index −1,
        /// caught as NaN. The fractions 0.25, 0.5 and 0.75 are exact in binary, so the whole-number
        /// test is exact for them.
        /// </summary>
        private double Percentile(double fraction) {
            try {
                double[] sorted = new double[this.values.Length];
                this.values.CopyTo(sorted, 0);
                Sort(sorted);
                if (Math.Ceiling(this.values.Length * fraction) == this.values.Length * fraction) {
                    return (sorted[(int)(this.values.Length * fraction - 1)] + sorted[(int)(this.values.Length * fraction)]) / 2;
                } else {
                    return sorted[(int)Math.Ceiling(this.values.Length * fraction) - 1];
                }
            } catch (Exception) {
                return double.NaN;
            }
        }

        /// <summary>
        /// One scratch buffer is shared by every merge level; an empty array gives right = −1, so
        /// MergeSort returns at once.
        /// </summary>
        private void Sort(double[] items) {
            double[] buffer = new double[items.Length];
            MergeSort(items, buffer, 0, items.Length - 1);
        }

        /// <summary>
        /// Top-down recursion. middle belongs to the left half, so Merge receives middle + 1 as the
        /// start of the right half.
        /// </summary>
        private void MergeSort(double[] items, double[] buffer, int left, int right) {
            if (left < right) {
                int middle = (left + right) / 2;
                MergeSort(items, buffer, left, middle);
                MergeSort(items, buffer, middle + 1, right);
                Merge(items, buffer, left, middle + 1, right);
            }
        }

        /// <summary>
        /// Merges items[left..middle−1] and items[middle..right] into the same slots of buffer,
        /// taking from the left run on ties so equal values keep their order. It then copies those
        /// length slots back by walking right downward, because left and middle have already been
        /// advanced.
        /// </summary>
        private void Merge(double[] items, double[] buffer, int left, int middle, int right) {
            int i;
            int leftEnd = middle - 1;
            int length;
            int position = left;
            length = right - left + 1;
            while (left <= leftEnd && middle <= right) {
                if (items[left] <= items[middle]) {
                    buffer[position] = items[left];
                    position++;
                    left++;
                } else {
                    buffer[position] = items[middle];
                    position++;
                    middle++;
                }
            }
            while (left <= leftEnd) {
                buffer[position] = items[left];
                left++;
                position++;
            }
            while (middle <= right) {
                buffer[position] = items[middle];
                middle++;
                position++;
            }
            for (i = 1; i <= length; i++) {
                items[right] = buffer[right];
                right--;
            }
        }

        private bool Contains(double value) {
            bool found = false;
            // The loop has no body: the iterator clause compares the current element and advances,
            // and the condition ends the scan once a match is found.
            for (int i = 0; i <= this.values.Length - 1 && !found; found = this.values[i] == value, i++) ;
            return found;
        }
    }

    /// <summary>
    /// Interpolating cubic spline through knots with ascending x. Fit solves for a slope at each
    /// knot and stores per-segment coefficients, and Eval and EvalSlope evaluate the piecewise
    /// cubic; the knot lists are kept by reference.
    /// </summary>
    public class CubicSpline {
        private IList<double> coefficientsA;
        private IList<double> coefficientsB;
        private IList<double> knotsX;
        private IList<double> knotsY;
        /// <summary>
        /// Segment index shared with GetNextXIndex during one Eval or EvalSlope pass, reset to 0 at
        /// the start of each.
        /// </summary>
        private int lastIndex;

        public CubicSpline() {
        }

        public CubicSpline(IList<double> x, IList<double> y, double startSlope = double.NaN, double endSlope = double.NaN, bool debug = false) {
            Fit(x, y, startSlope, endSlope, debug);
        }

        /// <summary>
        /// Fit assigns coefficientsA, so null here means no fit has run.
        /// </summary>
        private void CheckAlreadyFitted() {
            if (coefficientsA == null) {
                throw new Exception("Cubic spline has not yet been calculated.");
            }
        }

        /// <summary>
        /// Moves forward only, so a query left of the current segment start throws, and any query
        /// below the first knot throws. The index stops at Count − 2, so points past the last knot
        /// are extrapolated on the final segment. Example: knots 0, 1, 2 and x = 1.5 advances the
        /// index from 0 to 1.
        /// </summary>
        private int GetNextXIndex(double x) {
            if (x < knotsX[lastIndex]) {
                throw new ArgumentException("Value must lie within the value range upon which cubic spline is calculated.");
            }
            while (lastIndex < knotsX.Count - 2 && x > knotsX[lastIndex + 1]) {
                lastIndex++;
            }
            return lastIndex;
        }

        /// <summary>
        /// Uses local t from 0 to 1: linear interpolation plus t(1 − t) times a blend of the
        /// segment's two coefficients. That correction is zero at both ends, so the curve passes
        /// exactly through the knots.
        /// </summary>
        private double EvalSpline(double x, int j, bool debug = false) {
            double dx = knotsX[j + 1] - knotsX[j];
            double t = (x - knotsX[j]) / dx;
            double y = (1 - t) * knotsY[j] + t * knotsY[j + 1] + t * (1 - t) * (coefficientsA[j] * (1 - t) + coefficientsB[j] * t);
            if (debug) {
                Console.WriteLine("value = {0}; i = {1}; t = {2}", x, j, t);
            }
            return y;
        }

        public IList<double> FitAndEval(IList<double> x, IList<double> y, IList<double> xs, double startSlope = double.NaN, double endSlope = double.NaN, bool debug = false) {
            Fit(x, y, startSlope, endSlope, debug);
            return Eval(xs, debug);
        }

        /// <summary>
        /// Builds a tridiagonal system in the unknown knot slopes. Interior rows make the second
        /// derivative continuous across each knot; each end row uses a zero second derivative when
        /// its slope is NaN, otherwise it ties the end slope to the given value. Needs at least two
        /// knots with distinct, increasing x, since every gap is a divisor.
        /// </summary>
        public void Fit(IList<double> x, IList<double> y, double startSlope = double.NaN, double endSlope = double.NaN, bool debug = false) {
            // NaN is reserved to select the free-end condition, so only finite slopes are accepted
            // as fixed end slopes.
            if (double.IsInfinity(startSlope) || double.IsInfinity(endSlope)) {
                throw new Exception("Please specify finite endpoint first derivatives with NaN for the default endpoint input.");
            }
            this.knotsX = x;
            this.knotsY = y;
            int n = x.Count;
            IList<double> r = new double[n];
            TridiagonalMatrix m = new TridiagonalMatrix(n);
            double dx1;
            if (double.IsNaN(startSlope)) {
                dx1 = x[1] - x[0];
                m.Upper[0] = 1.0 / dx1;
                m.Diagonal[0] = 2.0 * m.Upper[0];
                r[0] = 3.0 * (y[1] - y[0]) / (dx1 * dx1);
            } else {
                m.Diagonal[0] = 1.0;
                r[0] = startSlope;
            }
            double dx2;
            double dy1;
            double dy2;
            IList<double> k;
            for (int i = 1; i < n - 1; i++) {
                dx1 = x[i] - x[i - 1];
                dx2 = x[i + 1] - x[i];
                m.Lower[i] = 1.0 / dx1;
                m.Upper[i] = 1.0 / dx2;
                m.Diagonal[i] = 2 * (m.Lower[i] + m.Upper[i]);
                dy1 = y[i] - y[i - 1];
                dy2 = y[i + 1] - y[i];
                r[i] = 3 * (dy1 / (dx1 * dx1) + dy2 / (dx2 * dx2));
            }
            if (double.IsNaN(endSlope)) {
                dx1 = x[n - 1] - x[n - 2];
                dy1 = y[n - 1] - y[n - 2];
                m.Lower[n - 1] = 1.0 / dx1;
                m.Diagonal[n - 1] = 2.0 * m.Lower[n - 1];
                r[n - 1] = 3.0 * (dy1 / (dx1 * dx1));
            } else {
                m.Diagonal[n - 1] = 1.0;
                r[n - 1] = endSlope;
            }
            if (debug) {
                Console.WriteLine("Upper diagonal = " + m.Format());
            }
            if (debug) {
                Console.WriteLine("Right-hand side = " + ListFormatter.Format(r));
            }
            k = m.Solve(r);
            if (debug) {
                Console.WriteLine("The new b vector: " + ListFormatter.Format(k));
            }
            // With the knot slopes k known, each segment gets a = k_left·dx − dy and b =
            // −k_right·dx + dy, the terms EvalSpline scales by t(1 − t). Example: knots (0,0) and
            // (1,1) with both slopes 1 give a = 0 and b = 0, a straight line.
            this.coefficientsA = new double[n - 1];
            this.coefficientsB = new double[n - 1];
            for (int i = 1; i < n; i++) {
                dx1 = x[i] - x[i - 1];
                dy1 = y[i] - y[i - 1];
                this.coefficientsA[i - 1] = k[i - 1] * dx1 - dy1;
                this.coefficientsB[i - 1] = -k[i] * dx1 + dy1;
            }
            if (debug) {
                Console.WriteLine("WZ = " + ListFormatter.Format(this.coefficientsA));
            }
            if (debug) {
                Console.WriteLine("ZZ = " + ListFormatter.Format(this.coefficientsB));
            }
        }

        /// <summary>
        /// Evaluates in one pass in the given order, with lastIndex reset here and only moving
        /// forward, so x must be ascending and not below the first knot.
        /// </summary>
        public IList<double> Eval(IList<double> x, bool debug = false) {
            CheckAlreadyFitted();
            int n = x.Count;
            IList<double> y = new double[n];
            lastIndex = 0;
            for (int i = 0; i < n; i++) {
                int j = GetNextXIndex(x[i]);
                y[i] = EvalSpline(x[i], j, debug);
            }
            return y;
        }

        public IList<double> EvalSlope(IList<double> x, bool debug = false) {
            CheckAlreadyFitted();
            int n = x.Count;
            IList<double> slopes = new double[n];
            lastIndex = 0;
            for (int i = 0; i < n; i++) {
                int j = GetNextXIndex(x[i]);
                double dx = knotsX[j + 1] - knotsX[j];
                double dy = knotsY[j + 1] - knotsY[j];
                double t = (x[i] - knotsX[j]) / dx;
                // Derivative of the EvalSpline formula with respect to x: each t-term is
                // differentiated, then divided by dx by the chain rule.
                slopes[i] = dy / dx + (1 - 2 * t) * (coefficientsA[j] * (1 - t) + coefficientsB[j] * t) / dx + t * (1 - t) * (coefficientsB[j] - coefficientsA[j]) / dx;
                if (debug) {
                    Console.WriteLine("sh[{0}]: val[{0}] = {1}; i = {2}; t = {3}", i, x[i], j, t);
                }
            }
            return slopes;
        }

        /// <summary>
        /// Fits a new spline and evaluates it in one call, leaving no spline object to reuse.
        /// </summary>
        public static IList<double> Compute(IList<double> x, IList<double> y, IList<double> xs, double startSlope = double.NaN, double endSlope = double.NaN, bool debug = false) {
            CubicSpline spline = new CubicSpline();
            return spline.FitAndEval(x, y, xs, startSlope, endSlope, debug);
        }

        /// <summary>
        /// Parameterizes a 2-D polyline by cumulative chord length, fits x and y separately against
        /// that distance, and samples both at nOutputPoints evenly spaced distances. Example:
        /// (0,0), (3,4), (3,10) give distances 0, 5, 11; with 3 outputs the step is 5.5 and the
        /// times are 0, 5.5, 11. Fewer than 2 output points make the step divisor zero or negative.
        /// </summary>
        public static void FitParametric(IList<double> x, IList<double> y, int nOutputPoints, out IList<double> xs, out IList<double> ys, double firstDx = double.NaN, double firstDy = double.NaN, double lastDx = double.NaN, double lastDy = double.NaN) {
            int n = x.Count;
            IList<double> distances = new double[n];
            distances[0] = 0;
            double totalDistance = 0;
            for (int i = 1; i < n; i++) {
                double dx = x[i] - x[i - 1];
                double dy = y[i] - y[i - 1];
                double distance = (double)Math.Sqrt(dx * dx + dy * dy);
                totalDistance += distance;
                distances[i] = totalDistance;
            }
            double step = totalDistance / (nOutputPoints - 1);
            IList<double> times = new double[nOutputPoints];
            times[0] = 0;
            // Times are built by repeated addition, so the last can differ slightly from
            // totalDistance; a value just past the end is still evaluated on the last segment.
            for (int i = 1; i < nOutputPoints; i++) {
                times[i] = times[i - 1] + step;
            }
            // End directions become unit vectors, and each spline gets its component divided by
            // step as the end slope.
            Normalize(ref firstDx, ref firstDy);
            Normalize(ref lastDx, ref lastDy);
            CubicSpline xSpline = new CubicSpline();
            xs = xSpline.FitAndEval(distances, x, times, firstDx / step, lastDx / step, false);
            CubicSpline ySpline = new CubicSpline();
            ys = ySpline.FitAndEval(distances, y, times, firstDy / step, lastDy / step, false);
        }

        /// <summary>
        /// If both components are given, they are scaled to length 1, and a length at or below
        /// float.Epsilon throws. If either is NaN, both become NaN, so both splines use the
        /// free-end condition at that end.
        /// </summary>
        private static void Normalize(ref double dx, ref double dy) {
            if (!double.IsNaN(dx) && !double.IsNaN(dy)) {
                double length = (double)Math.Sqrt(dx * dx + dy * dy);
                if (length > float.Epsilon) {
                    dx = dx / length;
                    dy = dy / length;
                } else {
                    throw new ArgumentException("A zero-length vector was input.");
                }
            } else {
                dx = double.NaN;
                dy = double.NaN;
            }
        }

        /// <summary>
        /// Writes each element right-aligned in 10 characters with two decimals and a tab, with a
        /// comma after the tab for all but the last. Example {1.5, 2} → "      1.50\t,
        /// 2.00\t". The format argument is spliced into the placeholder right after the index.
        /// </summary>
        public static class ListFormatter {
            public static string Format<T>(IList<T> list, string format = "") {
                StringBuilder builder = new StringBuilder();
                string formatString = "{0" + format + ",10:0.00}\t";
                for (int i = 0; i < list.Count; i++) {
                    if (i < list.Count - 1) {
                        builder.AppendFormat(formatString + ",", list[i]);
                    } else {
                        builder.AppendFormat(formatString, list[i]);
                    }
                }
                return builder.ToString();
            }
        }
    }

    public class MarkdownConverter {
        public MarkdownConverter() {
        }

        /// <summary>
        /// Parses the input and the Markdown stylesheet with XmlResolver set to null, so external
        /// resources they reference are not fetched, then applies the XSLT and returns the text
        /// written. Malformed input makes LoadXml throw an XmlException, which is not caught here.
        /// </summary>
        public static string Convert(string xml) {
            XmlDocument source = new XmlDocument();
            source.XmlResolver = null;
            source.LoadXml(xml);
            XmlDocument stylesheet = new XmlDocument();
            stylesheet.XmlResolver = null;
            stylesheet.LoadXml(XmlConverterStylesheets.Markdown);
            XslTransform transform = new XslTransform();
            transform.Load(stylesheet, null, null);
            StringWriter writer = new StringWriter();
            transform.Transform(source, null, writer, null);
            string result = writer.ToString();
            writer.Close();
            return result;
        }
    }

    /// <summary>
    /// The constructor is private, so instances come only from Create. The start and stop overrides
    /// add and remove the same instance method; delegates compare equal by target and method, so
    /// removal detaches the one that was added.
    /// </summary>
    public sealed class WeakCollectionChangedListener : WeakEventListenerBase<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>, IDisposable {
        private WeakCollectionChangedListener(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler) : base(source, handler) {
        }

        public static WeakCollectionChangedListener Create(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler) {
            return new WeakCollectionChangedListener(source, handler);
        }

        protected override void StartListening(INotifyCollectionChanged source) {
            source.CollectionChanged += this.DeliverEvent;
        }

        protected override void StopListening(INotifyCollectionChanged source) {
            source.CollectionChanged -= this.DeliverEvent;
        }
    }

    /// <summary>
    /// Calls a reflected method through a typed delegate instead of MethodInfo.Invoke. For each
    /// distinct signature of parameter and return types it emits a delegate type and an invoker
    /// class once, caches one invoker instance, and reuses it for every method with that signature.
    /// </summary>
    public static class DynamicInvoker {
        private static AssemblyBuilder assemblyBuilder;
        private static ModuleBuilder moduleBuilder;
        /// <summary>
        /// Entries are never removed, and a run-only dynamic assembly is not unloaded, so each new
        /// signature adds two types that stay for the life of the process.
        /// </summary>
        private static Dictionary<string, IMethodInvoker> invokers = new Dictionary<string, IMethodInvoker>();

        public static object Invoke(MethodInfo method, object target, params object[] args) {
            if (method == null) {
                throw new ArgumentNullException("Reflected method");
            }
            if (!method.IsStatic && target == null) {
                throw new ArgumentException("Null target specified for non-static method");
            }
            if (method.IsStatic && target != null) {
                throw new ArgumentException("Target specified for static method");
            }
            if (method.IsGenericMethodDefinition) {
                throw new ArgumentException("Cannot construct dynamic method from generic method definition");
            }
            if (method.GetParameters().Length != args.Length) {
                throw new ArgumentException(string.Format("Incorrect number of arguments: {0} specified, {1} expected", args.Length, method.GetParameters().Length));
            }
            EnsureModule();
            // Parameter type full names followed by the return type's, joined with "_"; for
            // example (int, string) → bool gives "System.Int32_System.String_System.Boolean".
            string signature = string.Join("_", method.GetParameters().Select(p => p.ParameterType.FullName).Concat(new string[] { method.ReturnType.FullName }).ToArray());
            if (!invokers.ContainsKey(signature)) {
                Type delegateType = CreateDelegateType(method, signature);
                Type invokerType = CreateInvokerType(method, signature, delegateType);
                invokers[signature] = (IMethodInvoker)Activator.CreateInstance(invokerType);
            }
            // The method goes along on every call because the shared invoker builds a new delegate
            // from it each time; only the emitted types are cached.
            return invokers[signature].Invoke(target, args, method);
        }

        /// <summary>
        /// Emits an IMethodInvoker whose Invoke(target, args, method) creates a delegateType
        /// delegate bound to target and method, unpacks each array element to its declared
        /// parameter type, calls the delegate, and returns the result boxed, or null for void.
        /// </summary>
        private static Type CreateInvokerType(MethodInfo method, string signature, Type delegateType) {
            TypeBuilder typeBuilder = moduleBuilder.DefineType("Invoker_" + signature + "_Type", TypeAttributes.Public, typeof(object), new Type[] { typeof(IMethodInvoker) });
            MethodBuilder invokeBuilder = typeBuilder.DefineMethod("Invoke", MethodAttributes.Public | MethodAttributes.Virtual, typeof(object), new Type[] { typeof(object), typeof(object[]), typeof(MethodInfo) });
            typeBuilder.DefineMethodOverride(invokeBuilder, typeof(IMethodInvoker).GetMethod("Invoke"));
            ILGenerator il = invokeBuilder.GetILGenerator();
            il.Emit(OpCodes.Ldtoken, delegateType.MetadataToken);
            il.Emit(OpCodes.Call, typeof(Type).GetMethod("GetTypeFromHandle"));
            // Argument 0 is the invoker itself, so 1 is target, 2 the argument array and 3 the
            // MethodInfo, matching the CreateDelegate overload (Type, object, MethodInfo).
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Ldarg_3);
            il.Emit(OpCodes.Call, typeof(Delegate).GetMethod("CreateDelegate", new Type[] { typeof(Type), typeof(object), typeof(MethodInfo) }));
            il.Emit(OpCodes.Castclass, delegateType);
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; i++) {
                il.Emit(OpCodes.Ldarg_2);
                EmitLoadInt(il, i);
                il.Emit(OpCodes.Ldelem_Ref);
                EmitUnboxOrCast(il, parameters[i].ParameterType);
            }
            il.Emit(OpCodes.Callvirt, delegateType.GetMethod("Invoke"));
            // Reference results are already objects and are returned as they are; value types are
            // boxed to fit the object return type.
            if (method.ReturnType == typeof(void)) {
                il.Emit(OpCodes.Ldnull);
            } else if (method.ReturnType.IsValueType) {
                il.Emit(OpCodes.Box, method.ReturnType);
            }
            il.Emit(OpCodes.Ret);
            return typeBuilder.CreateType();
        }

        /// <summary>
        /// Builds a delegate type by hand as a sealed MulticastDelegate subclass with an (object,
        /// IntPtr) constructor and an Invoke matching the method's signature. Both are marked
        /// runtime-implemented, so the CLR supplies their bodies.
        /// </summary>
        private static Type CreateDelegateType(MethodInfo method, string signature) {
            TypeBuilder typeBuilder = moduleBuilder.DefineType("Invoker_" + signature + "_Delegate", TypeAttributes.Public | TypeAttributes.Sealed, typeof(MulticastDelegate));
            MethodBuilder invokeBuilder = typeBuilder.DefineMethod("Invoke", MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, method.ReturnType, method.GetParameters().Select(p => p.ParameterType).ToArray());
            invokeBuilder.SetImplementationFlags(MethodImplAttributes.Runtime | MethodImplAttributes.Managed);
            ConstructorBuilder constructorBuilder = typeBuilder.DefineConstructor(MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName, CallingConventions.Standard, new Type[] { typeof(object), typeof(IntPtr) });
            constructorBuilder.SetImplementationFlags(MethodImplAttributes.Runtime | MethodImplAttributes.Managed);
            return typeBuilder.CreateType();
        }

        /// <summary>
        /// On the first Invoke, creates the run-only dynamic assembly and its module in the current
        /// application domain; later calls reuse them.
        /// </summary>
        private static void EnsureModule() {
            if (assemblyBuilder == null) {
                assemblyBuilder = Thread.GetDomain().DefineDynamicAssembly(new AssemblyName("Invoker_Assembly"), AssemblyBuilderAccess.Run);
                moduleBuilder = assemblyBuilder.DefineDynamicModule("Invoker_Module");
            }
        }

        /// <summary>
        /// Picks the shortest constant-load opcode: dedicated opcodes for −1 through 8, the
        /// one-byte form for the rest of −128..127, and the four-byte form otherwise. Example: 5 →
        /// Ldc_I4_5, 20 → Ldc_I4_S, 200 → Ldc_I4.
        /// </summary>
        private static void EmitLoadInt(ILGenerator il, int value) {
            switch (value) {
                case (-1): il.Emit(OpCodes.Ldc_I4_M1); break;
                case (0): il.Emit(OpCodes.Ldc_I4_0); break;
                case (1): il.Emit(OpCodes.Ldc_I4_1); break;
                case (2): il.Emit(OpCodes.Ldc_I4_2); break;
                case (3): il.Emit(OpCodes.Ldc_I4_3); break;
                case (4): il.Emit(OpCodes.Ldc_I4_4); break;
                case (5): il.Emit(OpCodes.Ldc_I4_5); break;
                case (6): il.Emit(OpCodes.Ldc_I4_6); break;
                case (7): il.Emit(OpCodes.Ldc_I4_7); break;
                case (8): il.Emit(OpCodes.Ldc_I4_8); break;
                default:
                    if (value >= (-128) && value <= 127) {
                        il.Emit(OpCodes.Ldc_I4_S, (sbyte)value);
                    } else {
                        il.Emit(OpCodes.Ldc_I4, value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Unbox_Any copies a boxed value type out. For reference types Castclass checks the type,
        /// so a wrong argument fails with InvalidCastException when the invoker runs.
        /// </summary>
        private static void EmitUnboxOrCast(ILGenerator il, Type type) {
            if (type.IsValueType) {
                il.Emit(OpCodes.Unbox_Any, type);
            } else {
                il.Emit(OpCodes.Castclass, type);
            }
        }
    }
}
