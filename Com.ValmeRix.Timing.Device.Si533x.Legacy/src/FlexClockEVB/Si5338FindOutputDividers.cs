/*
 * Picks one integer output divider that puts the VCO in the 2200 to 2800 band for the highest
 * output frequency, then gives every other output a divider of VCO over that output. The
 * constructors run the whole search, so Fvco and Ratios are ready as soon as construction
 * finishes. A spur reduction ratio, 1 by default, scales both the VCO and the highest output's
 * divider.
 */
using System;
using System.Collections;


namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class Si5338FindOutputDividers
    {
        Si5338OutputFrequencies m_outputFrequencies;
        ArrayList m_ratios;

        RationalFraction m_fvcoCapMax;
        RationalFraction m_fvcoCapMin;
        RationalFraction m_fvco;

        RationalFraction m_spurReductionRatio;

        public Si5338FindOutputDividers(Si5338OutputFrequencies OutputFreqs)
        {
            init();
            m_outputFrequencies = OutputFreqs;
            m_spurReductionRatio = new RationalFraction(1);
            m_ratios = CalcOutDiv();
        }

        public Si5338FindOutputDividers(Si5338OutputFrequencies OutputFreqs, RationalFraction SpurReductionRatio)
        {
            init();
            m_outputFrequencies = OutputFreqs;
            m_spurReductionRatio = SpurReductionRatio;
            m_ratios = CalcOutDiv();
        }

        private void init()
        {
            m_fvcoCapMax = new RationalFraction(2800);
            m_fvcoCapMin = new RationalFraction(2200);
            m_fvco = new RationalFraction(0);
        }

        public RationalFraction Ratios(int i)
        {
            return (RationalFraction)m_ratios[i];
        }

        /// <summary>
        /// Returns the index of the highest frequency, with ties keeping the lower index. If no
        /// frequency is above zero it returns -1, and the indexing in CalcOutDiv then throws.
        /// </summary>
        private int PickHighFreq()
        {
            int pickPosition = -1;
            RationalFraction temp = new RationalFraction(0.0);
            for(int i = 0; i <= Si5338OutputFrequencies.NUM_OF_OUT_CLKS-1; i++)
            {
                if (temp < m_outputFrequencies[i])
                {
                    pickPosition = i;
                    temp = m_outputFrequencies[i];
                }
            }
            return pickPosition;
        }
        private ArrayList CalcOutDiv()
        {
            ArrayList rr = new ArrayList();

            double fvcoCapMax = m_fvcoCapMax.ConvertToDouble();
            int highFreqPosition = PickHighFreq();

            int divider = -1;
            // Tries divider values 4 to 1024, skipping 5 and 7, and takes the smallest one that
            // puts the VCO in band. If none fits, an exception is thrown.
            for (int i = 4; i <= 1024; i++)
            {

                if (i == 5 || i == 7)
                {
                    continue;
                }

                // For example, a highest output of 200 tries 800, 1200, 1600, 1800 and 2000, then
                // reaches 2200 at divider 11, the first value in band.
                RationalFraction temp = i * m_outputFrequencies[highFreqPosition];
                if (temp >= m_fvcoCapMin && temp <= m_fvcoCapMax)
                {
                    divider = i;
                    break;
                }
            }

            if (divider == -1)
            {
                throw new ArgumentException("No output divider places the VCO within its allowed range.");
            }

            // The spur ratio is applied after the band check, so the scaled VCO is not tested
            // against the limits.
            m_fvco = new RationalFraction(divider) * m_outputFrequencies[highFreqPosition] * m_spurReductionRatio;

            for (int i = 0; i <= Si5338OutputFrequencies.NUM_OF_OUT_CLKS - 1; i++)
            {
                if (i != highFreqPosition)
                {
                    RationalFraction denominator = m_outputFrequencies[i];
                    // Other outputs get VCO / their frequency, so with a VCO of 2200 an output of
                    // 100 gets 22; the ratio need not be whole.
                    rr.Add(m_fvco / denominator);
                }
                else
                {
                    // The highest output takes divider × spur ratio. Recomputing the VCO from it
                    // yields the value already held, so ratios added later match those added
                    // earlier.
                    int temp = rr.Add(new RationalFraction(divider) * m_spurReductionRatio);
                    m_fvco = (RationalFraction)rr[i] * m_outputFrequencies[i];
                }
            }


            return rr;
        }

        public RationalFraction Fvco
        {
            get { return new RationalFraction(m_fvco); }
        }
    }

}
