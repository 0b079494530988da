/*
 * Builds a clock configuration from an input frequency and four output frequencies. Output
 * dividers are chosen first, which fixes the VCO frequency, and the feedback divider is then VCO
 * over input. For each output the constructor stores a relative error: (input × input-to-output
 * ratio − wanted frequency) divided by the wanted frequency.
 */
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class Si5338Configuration
    {
        Si5338FindOutputDividers m_outDiv;
        Si5338OutputFrequencies m_outFreqs;
        RationalFraction m_feedbackDivider;
        ArrayList m_percentErrors;

        public Si5338Configuration(
            RationalFraction InputFreq,
            RationalFraction OutFreq1,
            RationalFraction OutFreq2,
            RationalFraction OutFreq3,
            RationalFraction OutFreq4,
            RationalFraction SpurReductionRatio)
        {
            m_outFreqs = new Si5338OutputFrequencies(OutFreq1, OutFreq2, OutFreq3, OutFreq4);
            m_outDiv = new Si5338FindOutputDividers(m_outFreqs, SpurReductionRatio);
            m_feedbackDivider =
                new Si5338FindFeedbackDivider(m_outDiv.Fvco, InputFreq).FeedbackDividerRatio;

            m_percentErrors = new ArrayList();
            for (int i = 0; i <= Si5338OutputFrequencies.NUM_OF_OUT_CLKS - 1; i++)
            {
                // The error is left unscaled. For example, input 25, feedback 88 and output ratio
                // 11 give 88 / 11 × 25 = 200, so a wanted 200 stores zero.
                this.m_percentErrors.Add((InputToOutputRatio(i).ConvertToDecimal() * InputFreq.ConvertToDecimal() - m_outFreqs[i].ConvertToDecimal()) / m_outFreqs[i].ConvertToDecimal());
            }
        }

        /// <summary>
        /// Uses a spur reduction ratio of 1, so the VCO frequency is divider × highest output.
        /// </summary>
        public Si5338Configuration(RationalFraction InputFreq, Si5338OutputFrequencies O) :
            this(InputFreq, O[0], O[1], O[2], O[3], new RationalFraction(1)) { }

        public Si5338FindOutputDividers OutputDivider
        {
            get { return m_outDiv; }
        }

        public RationalFraction Fvco
        {
            get { return m_outDiv.Fvco; }
        }

        public RationalFraction FeedbackDivider
        {
            get { return m_feedbackDivider; }
        }

        /// <summary>
        /// Feedback ratio over output ratio, which works out to output frequency over input
        /// frequency.
        /// </summary>
        public RationalFraction InputToOutputRatio(int i)
        {
            return m_feedbackDivider / m_outDiv.Ratios(i);
        }
        
        public decimal PPMErrors(int i)
        {
            return (decimal)m_percentErrors[i];
        }
        private void calcPercentError()
        { 
            
        }
    }
}
