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
		// 016's names: no ID type is the measured ID voltage, the raw ID number the MCU signals, the EEPROM index the EEPROM.
		None = Voltage,
		Raw_ID_Number = MCUSignal,
		EEPROM_Index = EEPROM,
	}
	#endregion CommonEEVBBoardIdentificationType
}
