/*
 * Builds a ScaledWNDFraction from a rational value, using the fixed constructor arguments 128 and
 * 0.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    public class SiMock2DUTDividerFraction : ScaledWNDFraction
    {
        public SiMock2DUTDividerFraction(RationalFraction value) : base(128, 0, value)
        {   
        }
    }
}
