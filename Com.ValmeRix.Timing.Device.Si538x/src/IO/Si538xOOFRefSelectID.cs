/*
 * Enumerates OOF reference choices: IN0 to IN3 as 0 to 3, then XO as 4.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public enum Si538xOOFRefSelectID
    {
        IN0 = default(int),
        IN1,
        IN2,
        IN3,
        XO
    }
}
