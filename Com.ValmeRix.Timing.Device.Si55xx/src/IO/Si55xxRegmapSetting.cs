/*
 * Si55xx register-map setting: RegmapSetting typed to Si55xxRegmapRegister, adding nothing.
 */
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    public class Si55xxRegmapSetting : RegmapSetting<Si55xxRegmapRegister>
    {
        public Si55xxRegmapSetting()
            : base()
        {
        }
    }
}
