
/*
 * Works out whether a frequency plan's dividers need truncating and, if so, builds a copy of the
 * plan with truncated dividers. MultiSynthTruncation decides per divider: the feedback divider
 * first, then the input divider of each powered-on output channel. IsTruncationNeeded runs the
 * same checks as Run without building anything. Run returns null when the PLL is unused or nothing
 * needs truncating, and otherwise a new plan with recomputed output frequencies. CalculateErrorPPM
 * gives the deviation of an actual frequency from a desired one.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class PlanTruncation
    {
        public PlanTruncation() { }

        public static bool IsTruncationNeeded(FreqPlanComponents desired)
        {
            MultiSynthTruncation MSTRunner = new MultiSynthTruncation(desired.dividerFBID);

            // Returns at the first divider that needs truncation; later channels are not examined.
            if (MSTRunner.IsTruncationNeeded())
            {
                return true;
            }

            for (byte i = 0; i < desired.outClks.Length; i++)
            {
                if (desired.outClks[i].isIDPoweredOn)
                {
                    MultiSynthTruncation MSTRunner2 = new MultiSynthTruncation(desired.GetOutputChannel(i).dividerID);
                    if (MSTRunner2.IsTruncationNeeded())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static FreqPlanComponents Run(FreqPlanComponents desired)
        {
            bool truncationNeeded = false;
            FreqPlanComponents output = null;

            // Null here means the same as no truncation needed: callers get no new plan.
            if (desired.usePLL == false)
            { 
                return null;
            }

            MultiSynthTruncation MSTRunner = new MultiSynthTruncation(desired.dividerFBID);

            if (MSTRunner.IsTruncationNeeded())
            {
                truncationNeeded = true;

                // The truncated feedback divider goes into the new plan, whose fvcoFrac is then
                // used below to recompute each truncated channel's frequency.
                output = new FreqPlanComponents(desired.finFrac, MSTRunner.Truncate(), desired.dividerP0);
            }
            else
            {
                output = new FreqPlanComponents(desired.finFrac, desired.pfdInFrac, desired.fvcoFrac, desired.dividerP0);
            }

            for (byte i = 0; i < desired.outClks.Length; i++)
            {
                // Powered-off channels are skipped and never set on the new plan.
                if (desired.outClks[i].isIDPoweredOn)
                {
                    MultiSynthTruncation MSTRunner2 = new MultiSynthTruncation(desired.GetOutputChannel(i).dividerID);
                    if (MSTRunner2.IsTruncationNeeded())
                    {
                        truncationNeeded = true;
                        LegacyRationalFraction truncatedID = MSTRunner2.Truncate();
                        // Output frequency is the VCO frequency divided by the truncated input
                        // divider times the output divider, computed in double and converted back;
                        // for example 2500 MHz / (25 × 2) gives 50 MHz.
                        LegacyRationalFraction OClockFreq = new LegacyRationalFraction(output.fvcoFrac.ConvertToDouble() / (truncatedID * (int)desired.GetOutputChannel(i).dividerOD).ConvertToDouble());

                        output.SetOutputChannel(i, new OutputClockComponents(OClockFreq, desired.GetOutputChannel(i).odInputMode, desired.GetOutputChannel(i).dividerOD, truncatedID));
                    }
                    else
                    {
                        output.SetOutputChannel(i, new OutputClockComponents(desired.GetOutputChannel(i).freqFrac,
                                                        desired.GetOutputChannel(i).odInputMode,
                                                        desired.GetOutputChannel(i).dividerOD,
                                                        desired.GetOutputChannel(i).dividerID));
                    }
                }
            }

            if (truncationNeeded)
            {
                // These fields are not set by the constructors above, so they are copied from the
                // desired plan before it is returned.
                output.bestChannel = desired.bestChannel;
                output.channelsUsedCount = desired.channelsUsedCount;
                output.inputModeClkin = desired.inputModeClkin;
                output.inputModeFdbk = desired.inputModeFdbk;
                output.isPLLPoweredOn = desired.isPLLPoweredOn;
                output.muxOutFb = desired.muxOutFb;
                output.muxOutRef = desired.muxOutRef;
                output.order = desired.order;
                output.usePLL = desired.usePLL;
                output.useInternalFB = desired.useInternalFB;

                return output;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Calculates the error in PPM between two frequencies
        /// </summary>
        /// <returns>Returns decimal in PPM</returns>
        public static decimal CalculateErrorPPM(LegacyRationalFraction actualFreq, LegacyRationalFraction desiredFreq)
        {
            // Gives the absolute deviation relative to the desired frequency, so the sign is
            // dropped: with desired 100 MHz, an actual 100.0001 MHz or 99.9999 MHz both give 1
            // ppm.
            if (desiredFreq > actualFreq)
            {
                return ((desiredFreq - actualFreq) / desiredFreq).ConvertToDecimal() * 1e6m;
            }
            else
            {
                return ((actualFreq - desiredFreq) / desiredFreq).ConvertToDecimal() * 1e6m;
            }
        }
    }
}
