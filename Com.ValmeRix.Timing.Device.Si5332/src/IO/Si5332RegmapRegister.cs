/*
 * Serves as the Si5332 register entry of the register map and adds nothing to the base register.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332RegmapRegister : RegmapRegister
    {
        public Si5332RegmapRegister()
        {
        }
    }
}
