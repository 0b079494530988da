using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device
{
	/// <summary>
	/// Regmap settings and address/bit/mask info
	/// </summary>
	[Serializable]
	public class RegmapData<TRegmapSetting, TRegmapRegister> : IRegmapData
		where TRegmapSetting : RegmapSetting<TRegmapRegister>, new()
		where TRegmapRegister : RegmapRegister, new()
	{
		[XmlArrayItem("Setting", IsNullable = false)]
		public List<TRegmapSetting> Settings { get; set; }

		IEnumerable<IRegmapSetting> IRegmapData.Settings => Settings;
	}
}
