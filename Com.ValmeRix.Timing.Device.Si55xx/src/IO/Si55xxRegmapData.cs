using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// Root of a Si55xx register map resource.
    /// </summary>
    [XmlRoot(Namespace = "", ElementName = "RegmapData")]
    public class Si55xxRegmapData : RegmapData<Si55xxRegmapSetting, Si55xxRegmapRegister>
    {
    }
}
