/*
 * Names per-flag and per-output register functions, with implicit values from 0 (OEB2) upward in
 * declaration order, so inserting or reordering members shifts every later value. Per-output
 * entries run from CLK0 to CLK5, and only CLK0 to CLK2 have a backup-divider entry.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
	[Serializable]
	public enum FixRegFunctions
	{
		OEB2,
		FSEL2,
		Large_Resolution_PLLA,
		Large_Resolution_PLLB,
		CLK0_3_Disable_State,
		CLK4_7_Disable_State,
		CLK0_Large_Divider_Fraction,
		CLK0_R_Divider_Greater_Than_One,
		CLK0_Backup_Divider_Large_Fraction,
		CLK1_Large_Divider_Fraction,
		CLK1_R_Divider_Greater_Than_One,
		CLK1_Backup_Divider_Large_Fraction,
		CLK2_Large_Divider_Fraction,
		CLK2_R_Divider_Greater_Than_One,
		CLK2_Backup_Divider_Large_Fraction,
		CLK3_Large_Divider_Fraction,
		CLK3_R_Divider_Greater_Than_One,
		CLK4_Large_Divider_Fraction,
		CLK4_R_Divider_Greater_Than_One,
		CLK5_Large_Divider_Fraction,
		CLK5_R_Divider_Greater_Than_One,
		CLK0_Offset,
		CLK1_Offset,
		CLK2_Offset,
		CLK3_Offset,
		CLK4_Offset,
		CLK5_Offset
	}
}
