using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Xunit;

namespace Tests
{
    public class LcmToolTests
    {
        [Fact]
        public void Exact_And_Tolerant_Common_Multiples()
        {
            Assert.True(RationalFraction.EQ(CalcContext.LCM(12, 20), 60));
            // 0 PPM is the exact LCM; 25 MHz and 25.0001 MHz meet at their first multiples within 10 PPM.
            Assert.True(RationalFraction.EQ(CalcContext.PPM_Delta_Search(12, 20, null, null, 0).SmallestMult, 60));
            var near = CalcContext.PPM_Delta_Search(25000000, 25000100, null, null, 10);
            Assert.True(RationalFraction.EQ(near.SmallestMult, 25000000));
            Assert.Null(CalcContext.PPM_Delta_Search(12, 20, 50, null, 0).SmallestMult);
        }
    }
}
