/*
 * Register map data for the Si535x, which fixes the generic RegmapData to Si535x settings and
 * registers; its XML root is RegmapData with no namespace.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using System.Xml.Serialization;
using NativeInterop;

namespace Com.ValmeRix.Timing.Device.Si535x.IO
{
	[XmlRoot(Namespace = "", ElementName = "RegmapData")]
	public class Si535xRegmapData : RegmapData<Si535xRegmapSetting, Si535xRegmapRegister>
	{
	}
}
