/*
 * VJ only forwards its text and arguments unchanged to IO's constructor.
 */
using Com.ValmeRix.Timing.Misc;
using Free;

namespace A
{
    public class VJ : IO
    {
        public VJ(string E, params object[] H) : base(E, H)
        {
        }
    }
}
