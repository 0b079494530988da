/*
 * Serializable register map that pairs SiMock2 settings with SiMock2 registers.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;


namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    /// <summary>
    /// The root element is written as RegmapData with no namespace, whatever the class is called.
    /// </summary>
    [XmlRoot(Namespace = "", ElementName = "RegmapData")]
    public class SiMock2RegmapData : RegmapData<SiMock2RegmapSetting, SiMock2RegmapRegister>
	{
	}
}
