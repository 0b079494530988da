/*
 * Device revisions, valued by declaration order: A is 0 and B is 1.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum Si535xDeviceRevision
	{
		A,
		B
	}
}
