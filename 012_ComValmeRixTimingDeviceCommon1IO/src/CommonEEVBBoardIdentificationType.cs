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
		// The Si55xx EEVB reads its board's ID from the EEPROM on the I2C bus.
		I2C = EEPROM,
		Read_EEPROM = EEPROM,
	}
	#endregion CommonEEVBBoardIdentificationType
}
