/*
 * Only allocates an empty list of VCO limits when constructed; nothing else is exposed.
 */
using System.Collections;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    public class Si5338ConfigurationGenerator
    {
        ArrayList m_fvcoLimts;

        public Si5338ConfigurationGenerator()
        {
            m_fvcoLimts = new ArrayList();
        }

    }
}
