/*
 * Specialises a range of doubles with display formatting: an optional unit and a decimal-place
 * limit are applied whenever a bound is rendered as text. It also clamps values into the bounds,
 * builds stepped sequences through the base class's U and L, and offers two copy methods, Clone
 * and H, both of which carry the formatting along.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    [Serializable]
    public class RangeDouble : Range<double>
    {
        public A.OJ.AJ Format_Units;
        /// <summary>
        /// -1 means no decimal-place limit and selects the other A.OJ.I overload in
        /// __Format_Value_According_To_Values.
        /// </summary>
        public int Format_Max_Decimal_Places = -1;

        public RangeDouble() : base() { }

        public RangeDouble(A.OJ.AJ neededFormatUnits, int neededFormatDecimalPlaces) : base()
        {
            this.Format_Units = neededFormatUnits;
            this.Format_Max_Decimal_Places = neededFormatDecimalPlaces;
        }

        public RangeDouble(double min, double max) : base(min, max) { }

        public RangeDouble(A.OJ.AJ neededFormatUnits, int neededFormatDecimalPlaces, double min, double max) : base(min, max)
        {
            this.Format_Units = neededFormatUnits;
            this.Format_Max_Decimal_Places = neededFormatDecimalPlaces;
        }

        public string Min_Formatted { get { return __Format_Value_According_To_Values(Min); } }
        public string Max_Formatted { get { return __Format_Value_According_To_Values(Max); } }
        /// <summary>
        /// Requires Min to be exactly 0 and Max to be double.MaxValue or positive infinity; [0, 5]
        /// gives false.
        /// </summary>
        public bool Is_Unlimited_Positive_Value { get { return Min == 0d && (Max == double.MaxValue || double.IsPositiveInfinity(Max)); } }

        public override string ToString()
        {
            return ToString(A.LN.H(26738));
        }

        public string ToString(string separator)
        {
            // A range whose bounds are equal renders as a single formatted value instead of the
            // same value twice.
            if (Min == Max)
                return Min_Formatted;

            return Min_Formatted + separator + Max_Formatted;
        }

        public IEnumerable<double> Get_Step_Between_Values(double neededStepValue)
        {
            // Zero and negative steps are rejected before the step function reaches U; the wrapped
            // variant below gives L a subtracting function instead.
            if (neededStepValue <= 0d)
                throw new ArgumentException(A.LN.H(32575));
            return U(value => value + neededStepValue);
        }

        public IEnumerable<double> Get_Wraped_Step_Between_Values(double neededStepValue)
        {
            if (neededStepValue <= 0d)
                throw new ArgumentException(A.LN.H(32575));
            return L(value => value - neededStepValue);
        }

        /// <summary>
        /// This method is to clone the RangeDouble object into a new one
        /// </summary>
        /// <returns></returns>
        public virtual RangeDouble Clone()
        {
            // Unlike H this uses the parameterless constructor and an object initializer,
            // assigning Min and Max after construction.
            return new RangeDouble
            {
                Min = this.Min,
                Max = this.Max,
                Format_Max_Decimal_Places = this.Format_Max_Decimal_Places,
                Format_Units = this.Format_Units,
            };
        }

        protected virtual string __Format_Value_According_To_Values(double value)
        {
            if (Format_Max_Decimal_Places != -1)
            {
                return A.OJ.I(value, 0, Format_Max_Decimal_Places, Format_Units);
            }
            return A.OJ.I(value, -1, Format_Units);
        }

        /// <summary>
        /// NaN input is returned as is; each bound is applied only when it is not NaN, Min first
        /// and then Max. With Min 1 and Max 5, 7 gives 5, -2 gives 1 and 3 stays 3; with Min 5 and
        /// Max 1 the Max check runs last, so 3 becomes 1.
        /// </summary>
        public override double K(double value)
        {
            if (Double.IsNaN(value))
                return value;

            // Force the entire value to be with the range
            if (!Double.IsNaN(Min))
            {
                if (value.CompareTo(Min) < 0)
                    value = Min;
            }

            if (!Double.IsNaN(Max))
            {
                if (value.CompareTo(Max) > 0)
                    value = Max;
            }

            return value;
        }

        /// <summary>
        /// A copy with the same bounds and formatting; subclasses copy as their own type.
        /// </summary>
        public new virtual RangeDouble H()
        {
            // Because H is declared new, a call through a Range<double> reference reaches the base
            // H rather than this one.
            return new RangeDouble(Format_Units, Format_Max_Decimal_Places, Min, Max);
        }
    }
}
