using System;

namespace Com.ValmeRix.Timing.Device.Si52200.IO
{
	/// <summary>
	/// The device's register settings by name. The names come from the device's register map
	/// data, which this source does not hold, so none are listed; settings are reached by name.
	/// </summary>
	[Serializable]
	public enum Si52200Field
	{
	}
}
