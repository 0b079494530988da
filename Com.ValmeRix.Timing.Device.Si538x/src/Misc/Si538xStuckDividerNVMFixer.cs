/*
 * Decides whether the stuck-divider NVM fix applies to a device, and which field values count as
 * correct for each variant.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	public class Si538xStuckDividerNVMFixer : Si538xNVMFixerUserAndZalvoLixBank
	{

		public Si538xStuckDividerNVMFixer(Si538xDUT dut)
			: base(dut)
		{
		}

		/// <summary>
		/// Die revision 6 or higher is never applicable. Below that, only Si5347 and Si5341 are
		/// fully supported; every other variant is not applicable.
		/// </summary>
		public override Si538xNVMFixer.Support Support_Level()
		{
			if ((int)DUT.Die_Revision >= 6) return Si538xNVMFixer.Support.NotApplicable;

			var arch_id = DUT.Variant_ID;
			if (arch_id == Si538xArchID.Si5347 || arch_id == Si538xArchID.Si5341) return Support.FullySupported;
			return Si538xNVMFixer.Support.NotApplicable;
		}

		/// <summary>
		/// Si5341 expects four fields and Si5347 only one. Any other variant yields no settings at
		/// all.
		/// </summary>
		public override IEnumerable<DUTSetting> OK_Settings()
		{

			var arch_id = DUT.Variant_ID;
			if (arch_id == Si538xArchID.Si5341)
			{
				yield return Make_Setting(Si5380Field.OLPDB_PUP, 1);
				yield return Make_Setting(Si5380Field.CRCTL_DIGCLK_SKEW_EN, 1);
				yield return Make_Setting(Si5380Field.HSDIV_OLPD_LV_EN, 1);
				yield return Make_Setting(Si5380Field.DSPLL_B_DIS_MSTR, 0); // for Si534x the setting must be 0 (but it needs to be fixed to 1 in register values for USER and FACTORY banks)
			}
			else if (arch_id == Si538xArchID.Si5347)
			{
				yield return Make_Setting(Si5380Field.CRCTL_DIGCLK_SKEW_EN, 1);
			}
		}
	}

}
