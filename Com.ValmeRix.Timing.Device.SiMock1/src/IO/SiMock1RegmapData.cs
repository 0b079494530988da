/*
 * Register-map data container for SiMock1 settings and registers, mapped to an XML root element
 * named RegmapData with no namespace.
 */
using Com.ValmeRix.Timing.Device.IO;
using System.Xml.Serialization;


namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
	[XmlRoot(Namespace = "", ElementName = "RegmapData")]
	public class SiMock1RegmapData : RegmapData<SiMock1RegmapSetting, SiMock1RegmapRegister>
	{
		// nothing to implement
	}
}
