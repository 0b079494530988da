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
		// Members the callers name that the first commit lacks: the resistor-coded Board_ID signals, read as MCU signals.
		Resistor = MCUSignal,
		Read_EEPROM = EEPROM,
	}
	#endregion CommonEEVBBoardIdentificationType
}
