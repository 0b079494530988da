/*
 * Builds a frequency plan for four output clocks from one input clock and records each output's
 * relative error. The constructor first wraps the four outputs and derives the output dividers and
 * VCO frequency from them. It then divides that VCO frequency by the input to get the feedback
 * divider, and the error loop needs both results in place. Each output i gets an input-to-output
 * ratio of FeedbackDivider / Ratios(i), and its error is stored at the same index, so PPMErrors
 * accepts indexes 0 to 3.
 */
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Si533xConfiguration
    {
        #region private constructs
        private Si533xFindOutputDividers outputDividers;
        private Si533xOutputFrequencies outputFrequencies;
        private LegacyRationalFraction feedbackDivider;
        /// <summary>
        /// Holds one boxed decimal per output index in output order, with 0m stored for unused
        /// outputs.
        /// </summary>
        private ArrayList ppmOffsetErrors;
        #endregion

        public Si533xConfiguration(LegacyRationalFraction InputFreq
            , LegacyRationalFraction OutFreq1
            , LegacyRationalFraction OutFreq2
            , LegacyRationalFraction OutFreq3
            , LegacyRationalFraction OutFreq4
            , LegacyRationalFraction SpurReductionRatio)
        {
            this.outputFrequencies = new Si533xOutputFrequencies(OutFreq1, OutFreq2, OutFreq3, OutFreq4);
            this.outputDividers = new Si533xFindOutputDividers(outputFrequencies, SpurReductionRatio);

            Si533xFindFeedbackDivider tDivider = new Si533xFindFeedbackDivider(this.outputDividers.Fvco, InputFreq);
            this.feedbackDivider = tDivider.FeedbackDividerRatio;

            ppmOffsetErrors = new ArrayList();

            for (int i = 0; i <= 3; i++)
            {
                // An unused (zero) output has no divider and no error.
                if (!(new LegacyRationalFraction(0) < this.outputFrequencies[i]))
                {
                    ppmOffsetErrors.Add(0m);
                    continue;
                }
                LegacyRationalFraction temp = this.InputToOutputRatio(i);
                LegacyRationalFraction tempErr = (this.InputToOutputRatio(i) * InputFreq - this.outputFrequencies[i]) / this.outputFrequencies[i];

                // Relative error as a plain fraction (not scaled by 1e6): (ratio·input − f)/f.
                int ctr = ppmOffsetErrors.Add(((this.InputToOutputRatio(i).ConvertToDecimal() * InputFreq.ConvertToDecimal()) - this.outputFrequencies[i].ConvertToDecimal()) / this.outputFrequencies[i].ConvertToDecimal());

            }
        }

        /// <summary>
        /// Takes the four frequencies in index order and uses a spur reduction ratio of 1, so the
        /// VCO frequency is the chosen multiplier times the largest output.
        /// </summary>
        public Si533xConfiguration(LegacyRationalFraction InputFreq, Si533xOutputFrequencies O)
            : this(InputFreq, O[0], O[1], O[2], O[3], new LegacyRationalFraction(1))
        { }

        public Si533xFindOutputDividers OutputDivider
        {
            get { return this.outputDividers; }
        }

        public LegacyRationalFraction Fvco
        {
            get { return this.outputDividers.Fvco; }
        }

        public LegacyRationalFraction FeedbackDivider
        {
            get { return this.feedbackDivider; }
        }

        /// <summary>
        /// Ratios(i) is Fvco / f_i and the feedback divider is Fvco / input, so this equals f_i /
        /// input. For example, Fvco 2200, input 25 and output 100 give 88 / 22 = 4.
        /// </summary>
        public LegacyRationalFraction InputToOutputRatio(int i)
        {
            return this.feedbackDivider / this.outputDividers.Ratios(i);
        }

        /// <summary>
        /// Unboxes the stored value, which the constructor only ever stores as a decimal, so the
        /// cast holds for indexes 0 to 3.
        /// </summary>
        public decimal PPMErrors(int i)
        {
            return (decimal)this.ppmOffsetErrors[i];
        }

        #region Private methods
        private void calcNumer()
        {
        }

        #endregion
    }

    public class Si533xConfigurationGenerator
    {
        ArrayList freqList;

        public Si533xConfigurationGenerator()
        {
            this.freqList = new ArrayList();
        }
    }
}
