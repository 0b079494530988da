/*
 * Declares the serializable Si514 register-map and die revision enums, each holding only A.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si514.Misc
{
	[Serializable]
	public enum Si514RegmapRevision
	{
		A
	}

	[Serializable]
	public enum Si514DieRevision
	{
		A
	}
}
