/*
 * Declares serializable enums naming the Si5302 device, register map, die and grade revisions,
 * each with a single member.
 */
using System;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5302.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5302.Misc
{
	[Serializable]
	public enum Si5302DeviceRevision { A }

	[Serializable]
	public enum Si5302RegmapRevision { A }

	[Serializable]
	public enum Si5302DieRevision { A0 }

	[Serializable]
	public enum Si5302DeviceGrade { A }
}
