/*
 * Binds the generic PLL clock editor to Si538x PLL identifiers, adding no members.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xClockEdit:ClockEditForPLL<Si538xPLLID>
    {

    }
}
