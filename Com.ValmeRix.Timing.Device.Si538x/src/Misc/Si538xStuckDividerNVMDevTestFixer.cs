/*
 * A variant of the stuck-divider NVM fixer that claims full support on every device and always
 * expects four fields set to 1.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	public class Si538xStuckDividerNVMDevTestFixer : Si538xNVMFixerUserAndZalvoLixBank
	{

		public Si538xStuckDividerNVMDevTestFixer(Si538xDUT dut)
			: base(dut)
		{
		}

		public override Si538xNVMFixer.Support Support_Level()
		{
			return Si538xNVMFixer.Support.FullySupported;
		}

		/// <summary>
		/// Unlike Si538xStuckDividerNVMFixer, DSPLL_B_DIS_MSTR is expected to be 1 here, whatever
		/// the variant.
		/// </summary>
		public override IEnumerable<DUTSetting> OK_Settings()
		{
			yield return Make_Setting(Si5380Field.OLPDB_PUP, 1);
			yield return Make_Setting(Si5380Field.CRCTL_DIGCLK_SKEW_EN, 1);
			yield return Make_Setting(Si5380Field.HSDIV_OLPD_LV_EN, 1);
			yield return Make_Setting(Si5380Field.DSPLL_B_DIS_MSTR, 1);
		}
	}
}
