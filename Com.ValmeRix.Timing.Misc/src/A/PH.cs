/*
 * Defines an interval that grows to cover each value passed to Include, and a subclass that lists
 * Min, Min+Step and so on up to Max and counts only those listed values as contained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    public class ValueRange
    {
        /// <summary>
        /// NaN marks an unset bound; the first Include call sets both bounds, and Contains returns
        /// false while either bound is NaN.
        /// </summary>
        public double Min = double.NaN;

        public double Max = double.NaN;

        public ValueRange()
        {
        }

        public ValueRange(double min, double max)
        {
            this.Min = min;
            this.Max = max;
        }

        public void Include(double value)
        {
            if (double.IsNaN(this.Min) || value < this.Min)
            {
                this.Min = value;
            }
            if (double.IsNaN(Max) || value > Max)
            {
                Max = value;
            }
        }

        public virtual bool Contains(double value)
        {
            return value >= this.Min && value <= Max;
        }
    }

    public class SteppedRange : ValueRange, IEnumerable<double> 
    {
        public double Step = double.NaN;

        public SteppedRange()
            : base()
        {
        }

        public SteppedRange(double min, double max, double step)
            : base(min, max)
        {
            this.Step = step;
        }

        public override bool Contains(double value)
        {
            if (base.Contains(value))
            {
                // Each listed step is compared exactly, so with Min 0 and Step 0.1 the fourth
                // value is 0.30000000000000004 and 0.3 is not contained.
                return Enumerable.Contains(this, value);
            }
            return false;
        }

        public IEnumerator<double> GetEnumerator()
        {
            // Step must be positive for this loop to end when Min <= Max.
            for (var current = Min; current <= Max; current += Step)
            {
                yield return current;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
