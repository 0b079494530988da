/*
 * Binds the generic register-map data to Si538x settings and registers, and serializes it as a
 * root RegmapData element with no XML namespace.
 */
using System.Xml.Serialization;
using B = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;
using C = Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
	[XmlRoot (Namespace = "", ElementName = "RegmapData")]
	public class Si538xRegmapData : RegmapData <Si538xRegmapSetting, Si538xRegmapRegister>
	{
		public Si538xRegmapData () : base ()
		{
		}
	}
}
