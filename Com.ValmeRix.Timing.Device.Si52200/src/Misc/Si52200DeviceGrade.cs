/*
 * Lists the Si52200 device grades; only grade A is defined.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si52200.Misc {
	[Serializable]
	public enum Si52200DeviceGrade {
		A,
	}
}
