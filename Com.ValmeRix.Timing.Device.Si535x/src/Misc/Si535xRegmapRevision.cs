/*
 * Register map revision; A, value 0, is the only member.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum Si535xRegmapRevision
	{
		A
	}
}
