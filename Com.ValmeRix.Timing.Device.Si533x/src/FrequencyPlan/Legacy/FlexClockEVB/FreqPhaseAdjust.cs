/*
 * Holds the phase and frequency adjustment settings of a MultiSynth output as public fields and
 * renders them as text, either tab-separated for display or as comment lines for a register map
 * file. Both renderings check isMSEnabled first and isFreqAdjustOn second, and without a
 * MultiSynth they produce a single notice line. The constructor clears the four flags, leaving the
 * numeric fields at zero and the fraction fields at their default values.
 */
using System.Globalization;


namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class FreqPhaseAdjust
    {

        public FreqPhaseAdjust()
        {
            isMSEnabled = false;
            isFreqAdjustOn = false;
            usePhasePinCtrl = false;
            useFreqAdjustPin = false;
        }

        public override string ToString()
        {
            if (isMSEnabled)
            {
                // The format "#.##" keeps at most two decimals and drops a leading zero, so 0.5
                // prints as ".5" and 0 prints as an empty string.
                string output = "Initial phase offset = " + initialPhaseOffset_ns.ToString("#.##") + "ns\t Phase adjust step size = " + phaseStepSize_ns.ToString("#.##") + "ns\t";
                if (isFreqAdjustOn)
                {
                    // The step is divided by 1000 to show kHz, so 2500 Hz prints as "2.5".
                    output += "Frequency adjust step size = " + (freqStepSize_Hz / 1000).ToString("#.##") + " kHz\t";
                }
                else
                {
                    output += "No frequency adjust\t";
                }
                return output;
            }
            else
            {
                return "No MultiSynth source, no phase offset and frequency adjust can be enabled.";
            }
        }
        /// <summary>
        /// commentFlag is placed at the start of every line so that the whole block reads as
        /// comments in the register map file.
        /// </summary>
        public string ToRegMapFileString(string commentFlag = "#")
        {
            if (isMSEnabled)
            {
                // The initial offset and the frequency step are formatted with the invariant
                // culture, so their decimal separator is always a point.
                string output = commentFlag + "Initial phase offset = " + initialPhaseOffset_ns.ToString("#.##", CultureInfo.InvariantCulture) + "ns\n" + commentFlag + "Phase adjust step size = " + phaseStepSize_ns.ToString("#.##") + "ns\n";
                if (isFreqAdjustOn)
                {
                    output += commentFlag + "Frequency adjust step size = " + (freqStepSize_Hz / 1000).ToString("#.##", CultureInfo.InvariantCulture) + "kHz\n";
                }
                else
                {
                    output += commentFlag+"No frequency adjust\n";
                }
                return output;
            }
            else
            {
                return commentFlag+"No MultiSynth source, no phase offset and frequency adjust can be enabled.";
            }
        }

        public double freqStepSize_Hz;
        public bool isFreqAdjustOn;
        public double initialPhaseOffset_ns;
        public double phaseStepSize_ns;
        public LegacyRationalFraction fvcoHz;
        public bool isMSEnabled;
        public bool usePhasePinCtrl;
        /// <summary>
        /// MultiSynth frequency, e.g. numerator=125000000, denominator=1 indicates 125MHz
        /// </summary>
        public LegacyRationalFraction foutHz;
        public LegacyRationalFraction multsynth;//ms_and_vco_div
        public bool useFreqAdjustPin;



    }
}
