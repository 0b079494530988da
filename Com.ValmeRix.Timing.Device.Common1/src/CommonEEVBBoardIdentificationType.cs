/*
 * Lists the ways a common EEVB board can be identified.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	#region CommonEEVBBoardIdentificationType

	[Serializable]
	public enum CommonEEVBBoardIdentificationType
	{
		Voltage,
		MCUSignal,
		EEPROM,
	}
	#endregion CommonEEVBBoardIdentificationType
}
