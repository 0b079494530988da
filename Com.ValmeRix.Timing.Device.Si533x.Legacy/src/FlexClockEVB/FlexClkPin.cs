/*
 * Records a chip type, exposed through ChipType, together with a connected flag; the longer
 * constructor chains to the chip-type one before it sets that flag.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
	public class FlexClkPin {


		#region - Properties -

		private ChipTypeOption chipType;
		public ChipTypeOption ChipType { get { return chipType; } }
		#endregion




		#region - Attributes -

		private bool connected = false;

		#endregion

		#region - Constructors -

		public FlexClkPin(ChipTypeOption chipType)
		{

			this.chipType = chipType;
			this.connected = false;
		}


		public FlexClkPin(Boolean connected, ChipTypeOption chipType, String serialNumber, int i2cAddress) : this(chipType)
		{
			this.connected = connected;
		}
		#endregion


		public void LoadFreqPlanFile(string pathAndFileName)
		{
		}

	}
}
