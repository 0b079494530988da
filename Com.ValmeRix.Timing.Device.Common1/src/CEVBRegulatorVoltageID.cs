using System;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	#region CEVBRegulatorVoltageID

	[Serializable]
	public enum CEVBRegulatorVoltageID
	{
		V1P80,
		V2P50,
		V3P30,
		// The Si512x board's rail switched off (a value of its own).
		OFF,
		// The sample level the Si55xx CEVB regulator level picker shows in the designer.
		V_0900_mV,
		// Kept aliases: the four-state regulator boards' voltage table parses these names (V("FIXED_1p8_V")).
		FIXED_1p8_V = V1P80,
		FIXED_2p5_V = V2P50,
		FIXED_3p3_V = V3P30,
	}

	#endregion CEVBRegulatorVoltageID

	#region EEVBDUTBoardID

	/// <summary>
	/// These IDs are static fields with no initializer here, so they hold 0 until assigned.
	/// </summary>
	public static class EEVBDUTBoardID
	{
		#region Si5500

		/// <summary>
		/// Both stay 0 unless some code assigns them.
		/// </summary>
		public static Int32 Si5500_72, Si5500_120;

		#endregion Si5500
	}

	#endregion EEVBDUTBoardID

	#region EEPROMTarget

	public enum EEPROMTarget
	{
		Motherboard,
		Daughterboard,
		// Members that callers name, with values of their own.
		NonVolatile
	}
	#endregion EEPROMTarget
}
