/*
 * Limits for fractional dividers stored as rational fractions. A value must lie within [Min, Max].
 * When bit depth is also checked, its ScaledWNDFraction encoding must fit the integer, residue and
 * denominator field widths. Error returns the message for the first failing test, or an empty
 * string, and Can_Store turns that into a bool. Fit_Bits passes the same field-width test as a
 * callback to RationalFraction.Force_Within_Limit.
 */
using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Free;
using System.Numerics;

namespace Com.ValmeRix.Timing.Device.FrequencyPlan
{
    public class FractionalWNDDividerLimits : DividerLimits<RationalFraction>, IDividerLimits
    {
        public readonly int Num_Int_Bits;
        public readonly int Num_Res_Bits;
        public readonly int Num_Den_Bits;

        /// <summary>
        /// Each maximum is the largest value its field can hold, 2^bits - 1; for example, 4 bits
        /// gives 15.
        /// </summary>
        public readonly BigInteger Max_Int;
        public readonly BigInteger Max_Res;
        public readonly BigInteger Max_Den;

        /// <summary>
        /// Both values go unchanged into every ScaledWNDFraction built here, so Error and
        /// Fit_Bits_Limit_Check encode fractions the same way.
        /// </summary>
        public readonly int Encode_Scaler;
        public readonly int Encode_Min;

        public FractionalWNDDividerLimits(int encode_scaler, int encode_min, int num_int_bits, int num_res_bits, int num_den_bits, RationalFraction min, RationalFraction max)
            : base(min, max)
        {
            this.Encode_Scaler = encode_scaler;
            this.Encode_Min = encode_min;
            this.Num_Int_Bits = num_int_bits;
            this.Num_Res_Bits = num_res_bits;
            this.Num_Den_Bits = num_den_bits;

            Max_Int = BigInteger.Pow(2, num_int_bits) - 1;
            Max_Res = BigInteger.Pow(2, num_res_bits) - 1;
            Max_Den = BigInteger.Pow(2, num_den_bits) - 1;
        }                

        public override bool Integer_Only
        {
            get { return false; }
        }

        public override string Error(RationalFraction fraction, DividerLimitCheckMode 
            mode = DividerLimitCheckMode.RangeAndBitDepth)
        {
            // The range is tested first, and only strict < and > fail, so values exactly equal to
            // Min or Max pass.
            if (fraction < Min)
                return "Divider value must be greater than MINIMUM divider:";

            if (fraction > Max)
                return "Divider value must be less than MAXIMUM divider:";

            // Any other mode stops after the range test and skips the encoding.
            if (mode == DividerLimitCheckMode.RangeAndBitDepth)
            {

                ScaledWNDFraction swnd = new ScaledWNDFraction(Encode_Scaler, Encode_Min, fraction);

                // The fields are tested in the order integer, residue, denominator, and only the
                // first one that overflows is reported.
                if (swnd.Int > Max_Int)
                    return "Divider integer too big!";

                if (swnd.Res > Max_Res)
                    return "Divider resiudue too big!";

                if (swnd.Den > Max_Den)
                    return "Divider denominator too big!";
            }

            // An empty string means the value is accepted; Can_Store relies on this.
            return "";
        }

        public override bool Can_Store(RationalFraction fraction, DividerLimitCheckMode mode = DividerLimitCheckMode.RangeAndBitDepth)
        {
            return string.IsNullOrEmpty(Error(fraction, mode));
        }

        public override string ToString()
        {
            return string.Format("[{0},{1}]", Min, Max);
        }

        public RationalFraction Fit_Bits(RationalFraction frac)
        {
            return RationalFraction.Force_Within_Limit(frac, this.Fit_Bits_Limit_Check);
        }

        /// <summary>
        /// These explicit interface members expose the inherited Min and Max through
        /// IDividerLimits.
        /// </summary>
        RationalFraction IDividerLimits.Min
        {
            get { return Min; }
        }

        RationalFraction IDividerLimits.Max
        {
            get { return Max; }
        }

        /// <summary>
        /// Callback for Force_Within_Limit: it rebuilds a fraction from numerator n and denominator
        /// d and accepts it only if all three encoded fields fit. Unlike Error, it does not test
        /// Min or Max.
        /// </summary>
        private bool Fit_Bits_Limit_Check(BigInteger n, BigInteger d)
        {
            RationalFraction frac = new RationalFraction(n, d);

            ScaledWNDFraction swnd = new ScaledWNDFraction(this.Encode_Scaler, this.Encode_Min, frac);

            if (swnd.Int <= Max_Int && swnd.Res <= Max_Res && swnd.Den <= Max_Den)
                return true;

            return false;
        }
    }
}
