/*
 * Specializes the generic PartDictionary for Si538xPart entries, adding only a private static flag
 * Once that starts false.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xPartDictionary
    : PartDictionary<Si538xPart>
    {
        static bool Once = false;
    }
}
