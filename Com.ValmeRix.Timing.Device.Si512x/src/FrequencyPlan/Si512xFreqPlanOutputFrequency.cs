/*
 * Pairs the frequency an output was asked for with the one the plan actually produces, plus a Used
 * flag, and derives the relative error between them for display. ToString shows the calculated
 * frequency and optionally the error. ToErrorString formats that error in PPM below 0.1 and in
 * percent otherwise.
 */
using System;
using System.Text;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan
{
    public class Si512xFreqPlanOutputFrequency
    {
        private RationalFraction _wanted_Frequency;
        private RationalFraction _calculated_Frequency;
        private bool _used;

        public Si512xFreqPlanOutputFrequency()
        {
            Used = false;
        }

        public RationalFraction Wanted_Frequency
        {
            get { return _wanted_Frequency; }
            set { _wanted_Frequency = value; }
        }

        public RationalFraction Calculated_Frequency
        {
            get { return _calculated_Frequency; }
            set { _calculated_Frequency = value; }
        }

        public bool Used
        {
            get { return _used; }
            set { _used = value; }
        }

        /// <summary>
        /// Relative error is |calculated / wanted − 1|. For example, 100.0001 MHz calculated
        /// against 100 MHz wanted gives 0.000001, which prints as 1 PPM.
        /// </summary>
        public double Error
        {
            get
            {
                return (double)RationalFraction.Abs(
                    RationalFraction.Subtract(RationalFraction.Divide(Calculated_Frequency, Wanted_Frequency), 1));
            }
        }

        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// Returns an empty string when either frequency equals null, so an entry without both
        /// frequencies prints nothing and never reaches Error.
        /// </summary>
        public string ToString(bool include_error)
        {
            //input validation
            if (RationalFraction.Eq(Calculated_Frequency, null)
                || RationalFraction.Eq(Wanted_Frequency, null))
            {
                return String.Empty;
            }

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Freq({0})", Calculated_Frequency.ToFreqString(RationalFraction.FormatMode.Scientific_Notation));

            if (include_error)
            {
                sb.AppendFormat(" Err({0})", ToErrorString());
            }

            return sb.ToString();
        }

        public string ToErrorString()
        {
            if (Error < 0.1)
            {
                // Below 0.1 the ratio is scaled by one million and formatted with a PPM suffix.
                return String.Format("{0} PPM", (Error * 1000000).Format(0));
            }
            else
            {
                // At 0.1 and above, the ratio is scaled by 100 and shown as a percentage formatted
                // by Format(2, 4), so 0.25 becomes 25%.
                return String.Format("{0}%", (Error * 100).Format(2, 4));
            }
        }
    }
}
