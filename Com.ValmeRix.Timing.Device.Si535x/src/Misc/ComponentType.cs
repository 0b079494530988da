/*
 * Clock-tree component kinds, with implicit values from PLL = 0 to Divider = 3.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum ComponentType
	{
		PLL,
		Input,
		Output,
		Divider
	}
}
