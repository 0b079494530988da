/*
 * Checks whether a frequency plan's feedback divider, or the integer-divider fraction of any
 * powered output, has a numerator or denominator above the MultiSynth limit. If one does, it
 * builds a copy of the plan with those fractions shifted down until they fit. Run handles the
 * feedback divider first and rebuilds the VCO side from the truncated value. It then walks each
 * output, recomputing the frequency of any output whose divider changed against the new VCO
 * frequency. CalculateErrorPPM measures how far a resulting frequency lands from the wanted one,
 * and MultiSynthTruncation compares one fraction against a static limit shared by every instance.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class PlanTruncation
    {
        public PlanTruncation()
        {
        }

        /// <summary>
        /// Returns true as soon as one fraction is over the limit. The feedback divider is checked
        /// first, then outputs in index order, and powered-off outputs are skipped.
        /// </summary>
        public static Boolean IsTruncationNeeded(FreqPlanComponents desired)
        {
            if (new MultiSynthTruncation(desired.dividerFBID).IsTruncationNeeded())
                return true;
            for (byte i = 0; i < desired.outClks.Length; i++)
                if (desired.outClks[i].isIDPoweredOn &&
                    new MultiSynthTruncation(desired.GetOutputChannel(i).dividerID).IsTruncationNeeded())
                    return true;
            return false;
        }

        /// <summary>
        /// Returns null in two cases: when the plan does not use the PLL, and when no divider needs
        /// truncating. Callers therefore get a plan back only when something changed.
        /// </summary>
        public static FreqPlanComponents Run(FreqPlanComponents desired)
        {
            Boolean needed = false;
            FreqPlanComponents actual = null;
            if (desired.usePLL == false)
            {
                return null;
            }
            MultiSynthTruncation truncater = new MultiSynthTruncation(desired.dividerFBID);
            if (truncater.IsTruncationNeeded())
            {
                needed = true;
                // The truncated feedback divider replaces the desired PFD and VCO values, and the
                // plan is rebuilt from it.
                actual = new FreqPlanComponents(desired.finFrac, truncater.Truncate(), desired.dividerP0);
            }
            else
            {
                actual = new FreqPlanComponents(desired.finFrac, desired.pfdInFrac, desired.fvcoFrac, desired.dividerP0);
            }

            for (byte i = 0; i < desired.outClks.Length; i++)
            {
                if (desired.outClks[i].isIDPoweredOn)
                {
                    MultiSynthTruncation t = new MultiSynthTruncation(desired.GetOutputChannel(i).dividerID);
                    if (t.IsTruncationNeeded())
                    {
                        needed = true;
                        RationalFraction newDivider = t.Truncate();
                        // The new frequency is VCO / (truncated divider × OD divider), computed in
                        // double and turned back into a fraction; a VCO of 2200 with divider 11
                        // and OD 1 gives 200.
                        RationalFraction newFreq = new RationalFraction(actual.fvcoFrac.ConvertToDouble() /
                            (newDivider * (int)desired.GetOutputChannel(i).dividerOD).ConvertToDouble());
                        actual.SetOutputChannel(i, new OutputClockComponents(newFreq, desired.GetOutputChannel(i).odInputMode,
                            desired.GetOutputChannel(i).dividerOD, newDivider));
                    }
                    else
                    {
                        actual.SetOutputChannel(i, new OutputClockComponents(desired.GetOutputChannel(i).freqFrac,
                            desired.GetOutputChannel(i).odInputMode, desired.GetOutputChannel(i).dividerOD, desired.GetOutputChannel(i).dividerID));
                    }
                }
            }
            // Settings the constructors do not take are copied over only here, since the other
            // branch returns null and discards the copy.
            if (needed)
            {
                actual.bestChannel = desired.bestChannel;
                actual.channelsUsedCount = desired.channelsUsedCount;
                actual.inputModeClkin = desired.inputModeClkin;
                actual.inputModeFdbk = desired.inputModeFdbk;
                actual.isPLLPoweredOn = desired.isPLLPoweredOn;
                actual.muxOutFb = desired.muxOutFb;
                actual.muxOutRef = desired.muxOutRef;
                actual.order = desired.order;
                actual.usePLL = desired.usePLL;
                actual.useInternalFB = desired.useInternalFB;
                return actual;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gives the absolute difference relative to the desired frequency, scaled to parts per
        /// million; desired 100 and actual 100.0001 give 1.
        /// </summary>
        public static Decimal CalculateErrorPPM(RationalFraction actualFreq, RationalFraction desiredFreq)
        {
            if (desiredFreq > actualFreq)
                return ((desiredFreq - actualFreq) / desiredFreq).ConvertToDecimal() * 1000000;
            else
                return ((actualFreq - desiredFreq) / desiredFreq).ConvertToDecimal() * 1000000;
        }
    }
    public class MultiSynthTruncation
    {
        /// <summary>
        /// These limits are 2^30−1, 2^20−1 and 2^16−1, and FRACTION_MAX starts at the first.
        /// </summary>
        public static UInt64 SI5338_MAX = 1073741823;
        public static UInt64 SI5350_MAX = 1048575;
        public static UInt64 SI5350_MAX_NVM = 65535;
        public static UInt64 FRACTION_MAX = MultiSynthTruncation.SI5338_MAX;

        public RationalFraction fraction;
        public MultiSynthTruncation(RationalFraction f)
        {
            fraction = f;
        }
        /// <summary>
        /// Overwrites the static FRACTION_MAX, so the new limit applies to every
        /// MultiSynthTruncation, existing or created later, including those built with the
        /// one-argument constructor.
        /// </summary>
        public MultiSynthTruncation(UInt64 useThisMaximum, RationalFraction f)
        {
            FRACTION_MAX = useThisMaximum;
            fraction = f;
        }
        /// <summary>
        /// Only numerator and denominator are checked; the whole part w is never compared with the
        /// limit.
        /// </summary>
        public Boolean IsTruncationNeeded()
        {
            UInt64 n = this.fraction.n;
            UInt64 d = this.fraction.d;

            if (n > FRACTION_MAX)
                return true;
            if (d > FRACTION_MAX)
                return true;
            return false;
        }
        public RationalFraction Truncate()
        {
            UInt64 n = this.fraction.n;
            UInt64 d = this.fraction.d;
            // Shifts both parts right together until neither is above the limit, so n/d stays
            // close to the original ratio. With limit 1,073,741,823, 3,000,000,000/4,000,000,000
            // becomes 1,500,000,000/2,000,000,000 and then 750,000,000/1,000,000,000, still 0.75.
            while (n > FRACTION_MAX | d > FRACTION_MAX)
            {
                n >>= 1;
                d >>= 1;
            }
            return new RationalFraction { w = this.fraction.w, n = n, d = d };
        }
    }
}
