using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	/// <summary>
	/// Stored as a byte; Not_Applicable is 0 and so is the default value.
	/// </summary>
	[Serializable]
	public enum Si535xLoadCapacitance : byte
	{
		Not_Applicable,
		Load_06pF,
		Load_08pF,
		Load_10pF,
		// Members that callers name, with values of their own.
		C3pF,
		C4pF,
		C9pF,
		C10pF
	}
}
