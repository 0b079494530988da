using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    /// <summary>
    /// A MultiSynth divider in the device's register form: Int = floor(128 * value) - 512, with the
    /// remainder Res over Den, as the legacy FlexClk SetID writes it.
    /// </summary>
    public class Si533xDUTDividerFraction : ScaledWNDFraction
    {
        public Si533xDUTDividerFraction(RationalFraction value) : base(128, 512, value)
        {
        }
    }
}
