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
		DUT = Daughterboard
	}
	#endregion EEPROMTarget
}
