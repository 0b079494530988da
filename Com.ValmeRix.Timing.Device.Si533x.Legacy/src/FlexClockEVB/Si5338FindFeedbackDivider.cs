/*
 * Computes the feedback divider ratio as VCO frequency over input frequency, e.g. 2200 / 25 = 88.
 * The parameterless constructor leaves all fields null, so FeedbackDividerRatio then returns null.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class Si5338FindFeedbackDivider
    {
        RationalFraction m_fvco;
        RationalFraction m_inputFreq;
        RationalFraction m_feedbackRatio;
        public Si5338FindFeedbackDivider()
        {
        }
        public Si5338FindFeedbackDivider(RationalFraction Fvco, RationalFraction InputFreq) :
            this()
        {
            m_fvco = Fvco;
            m_inputFreq = InputFreq;
            m_feedbackRatio = Fvco / InputFreq;
        }

        public RationalFraction FeedbackDividerRatio
        {
            get { return m_feedbackRatio; }
        }
    }
}
