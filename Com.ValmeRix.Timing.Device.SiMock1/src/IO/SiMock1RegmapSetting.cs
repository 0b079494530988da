/*
 * Gives a SiMock1 setting's NVM type a display label: OTP becomes "OTP", ACCESS becomes "NVM", and
 * VOLATILE becomes an empty string. The part ID is not used.
 */
using System;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;


namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
	public class SiMock1RegmapSetting : RegmapSetting<SiMock1RegmapRegister>
	{
		public override String NVM_Type_Label(PartID part_id)
		{
			switch (this.NVM_Type)
			{
				case NVMType.OTP: return "OTP";
				case NVMType.ACCESS: return "NVM";
				case NVMType.VOLATILE: return "";
				// Any NVM type other than these three throws.
				default: throw new Exception("Error");
			}
		}
	}
}
