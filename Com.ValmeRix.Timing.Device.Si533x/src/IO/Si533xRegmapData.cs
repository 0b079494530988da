/*
 * Gives the Si533x register map the XML root element RegmapData with an empty namespace, tying the
 * generic map data to the Si533x setting and register types.
 */
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
	using T = Si533xRegmapData;

    [XmlRootAttribute(ElementName = "RegmapData", Namespace = "")]
    public class Si533xRegmapData : RegmapData<Si533xRegmapSetting, Si533xRegmapRegister>
	{
        public Si533xRegmapData()
		{
		}
	}
}
