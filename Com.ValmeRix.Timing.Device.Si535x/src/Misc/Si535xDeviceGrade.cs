/*
 * Device grade; A, value 0, is the only member and the default.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum Si535xDeviceGrade
	{
		A
	}
}
