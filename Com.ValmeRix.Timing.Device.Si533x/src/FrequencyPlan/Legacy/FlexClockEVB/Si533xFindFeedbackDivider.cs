/*
 * Computes a feedback divider as the ratio of a VCO frequency to an input frequency. The value is
 * fixed at construction, so the parameterless constructor leaves FeedbackDividerRatio at its
 * default.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Si533xFindFeedbackDivider
    {
        #region Private variables
        private LegacyRationalFraction _divider;
        private LegacyRationalFraction _fvco;
        private LegacyRationalFraction _inputFreq;
        #endregion

        public Si533xFindFeedbackDivider()
		{
		}

        public Si533xFindFeedbackDivider(LegacyRationalFraction Fvco, LegacyRationalFraction InputFreq)
            :this()
		{
            _fvco = Fvco;
            _inputFreq = InputFreq;
            // For example, Fvco 2200 and input 25 give 88.
            _divider = Fvco / InputFreq;
        }

        public LegacyRationalFraction FeedbackDividerRatio
        {
            get { return this._divider; }
        }

	}
}
