/*
 * Binds the generic register map data to the Si5332 setting and register types and serializes it
 * under the root element RegmapData with an empty namespace.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    [XmlRoot(Namespace = "", ElementName = "RegmapData")]
    public class Si5332RegmapData : RegmapData<Si5332RegmapSetting, Si5332RegmapRegister>
    {
        public Si5332RegmapData()
        {
        }
    }
}
