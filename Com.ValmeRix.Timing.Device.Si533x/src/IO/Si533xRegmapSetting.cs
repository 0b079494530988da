/*
 * Turns a register-map setting's NVM type into the label shown for the Si533x. The part ID
 * argument is not used.
 */
using System;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
	using T = Si533xRegmapSetting;

	public class Si533xRegmapSetting : RegmapSetting<Si533xRegmapRegister>
	{
		public Si533xRegmapSetting()
		{
		}

		public override string NVM_Type_Label(PartID part_id)
		{
			switch (NVM_Type)
			{
				case NVMType.User: return "User";
				// O1 is the only type whose label differs from its enum name.
				case NVMType.O1: return "Factory";
				case NVMType.O2: return "O2";
			}
			// Any NVM type other than User, O1 or O2 throws instead of returning a label.
			throw new Exception("Unspecified Si533x NVMType");
		}
	}
}
