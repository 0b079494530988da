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
		// The names the Si512x and SiMock1 boards give the same levels (SiMock1's three levels are
		// the three voltages in order), and the Si512x's rail switched off.
		VDD_2p5V = V2P50,
		VDD_3p3V = V3P30,
		Level1 = V1P80,
		Level2 = V2P50,
		Level3 = V3P30,
		OFF,
		// The sample level the Si55xx CEVB regulator level picker shows in the designer.
		V_0900_mV,
		// The Si55xx CEVB's names for the same rails.
		v1v8 = V1P80,
		v2v5 = V2P50,
		v3v3 = V3P30,
		// The names the four-state regulator boards' voltage table looks the levels up by.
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
		// The board with the MCU is the motherboard; the DUT sits on the daughterboard.
		MCU = Motherboard,
		DUT = Daughterboard,
		// Members the callers name that the first commit lacks (values of their own).
		NonVolatile
	}
	#endregion EEPROMTarget
}
