/*
 * Chooses an integer multiplier that places the largest output frequency inside a window of 2200
 * to 2800. The product, times the spur reduction ratio, becomes the VCO frequency, and each
 * output's divider is that frequency over the output's own frequency. Both constructors run
 * intitDefaults before findRatios, because the search reads the window bounds. The ratios are
 * computed once at construction, and Ratios(i) and Fvco only read them afterwards.
 */
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Si533xFindOutputDividers
    {
        private Si533xOutputFrequencies _outputs;
        private ArrayList _ratios;
        private LegacyRationalFraction _fMax;
        private LegacyRationalFraction _fMin;
        private LegacyRationalFraction _fDesired;
        private LegacyRationalFraction _k;

        #region Constructors
        public Si533xFindOutputDividers(Si533xOutputFrequencies OutputFreqs)
        {
            intitDefaults();
            _outputs = OutputFreqs;
            _k = new LegacyRationalFraction(1);
            this._ratios = findRatios();
        }

        public Si533xFindOutputDividers(Si533xOutputFrequencies OutputFreqs, LegacyRationalFraction SpurReductionRatio)
        {
            intitDefaults();
            _outputs = OutputFreqs;
            _k = SpurReductionRatio;
            this._ratios = findRatios();
        }

        private void intitDefaults()
        {
            this._fMax = new LegacyRationalFraction(2800);
            this._fMin = new LegacyRationalFraction(2200);
            this._fDesired = new LegacyRationalFraction(0);
        }
        #endregion

        #region operators and accessors
        public LegacyRationalFraction Ratios(int i)
        {
            return (LegacyRationalFraction)this._ratios[i];
        }
        #endregion

        #region private methods
        /// <summary>
        /// Strict comparison keeps the first index among equal largest values. If no output is
        /// above zero the result stays -1, so at least one output must be positive before
        /// findRatios indexes with it.
        /// </summary>
        private int getMaxFreq()
        {
            int index = -1;

            LegacyRationalFraction maxFreq = new LegacyRationalFraction(0.0);

            for (int i = 0; i <= 3; i++)
            {
                if (maxFreq < _outputs[i])
                {
                    index = i;
                    maxFreq = _outputs[i];
                }
            }

            return index;
        }

        private ArrayList findRatios()
        {
            ArrayList ratios = new ArrayList();
            LegacyRationalFraction m;                       /* Generic multiplier */

            double maxValDbl = this._fMax.ConvertToDouble();

            var maxFreqIndex = getMaxFreq();
            var mRatio = -1;

            // Tries multipliers from 4 upward, skipping 5 and 7, and stops at the first whose
            // product lies in the window, which gives the lowest in-window product. For a largest
            // output of 200, 10 gives 2000 and fails, while 11 gives 2200 and passes. If nothing
            // from 4 to 1024 fits, mRatio stays -1.
            for (int i = 4; i <= 1024; i++)
            {
                if ((i == 5) || (i == 7))
                {
                    continue;
                }

                m = i;

                LegacyRationalFraction res = m * _outputs[maxFreqIndex];
                if (res >= this._fMin)
                {
                    if (res <= this._fMax)
                    {
                        mRatio = i;
                        break;
                    }
                }
            }

            /* With the m scale factor found for the MAX number, compute fVCO */
            this._fDesired = new LegacyRationalFraction(mRatio) * _outputs[maxFreqIndex] * this._k;

            /* When we find ratios r_i that satisfy (f_i / f_j) * r_i = r_j
             * for all valid combinations, we scale it up by a factor of M
             * which we just found out  */

            for (int i = 0; i <= 3; i++)
            {
                // Every output other than the largest gets fDesired / f, for example 2200 / 100 =
                // 22. A zero output gets a zero ratio instead of a division by zero.
                if (i != maxFreqIndex)
                {
                    LegacyRationalFraction freq = _outputs[i];
                    if (new LegacyRationalFraction(0) < freq)
                    {
                        ratios.Add(this._fDesired / freq);
                    }
                    else
                    {
                        ratios.Add(new LegacyRationalFraction(0));
                    }
                }
                else
                {
                    // The largest output's divider is the multiplier times k, and fDesired is
                    // recomputed from it. This gives the same value set before the loop, for
                    // example 11 × 1 × 200 = 2200.
                    ratios.Add(new LegacyRationalFraction(mRatio) * this._k);
                    this._fDesired = (LegacyRationalFraction)ratios[i] * _outputs[i];

                }
            }

            return ratios;
        }
        #endregion

        #region properties
        public LegacyRationalFraction Fvco
        {
            get
            {
                // Returns a new instance built from fDesired rather than the field itself.
                return new LegacyRationalFraction(this._fDesired);
            }
        }
        #endregion

    }
}
