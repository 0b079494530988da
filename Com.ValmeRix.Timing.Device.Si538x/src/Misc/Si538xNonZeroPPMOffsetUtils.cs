/*
 * Flags Si538x designs whose divider values conflict with non-zero clock output frequency offset
 * PPM adjustments. Is_Buggy_Divider tests one divider. Frac_Issues and Dither_Issues check the P
 * dividers of assigned inputs and the M_Outer dividers of assigned PLLs, and collect one message
 * per offending divider. Has_Issue reduces those lists to a yes/no answer for the design's part,
 * die revision and baseline.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Com.ValmeRix.Timing.Device;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.Si538x;
	using Com.ValmeRix.Timing.Device.Si538x.Data;
	using Com.ValmeRix.Timing.Device.Si538x.IO;
	using Com.ValmeRix.Timing.Misc;
	using System.Numerics;
	public static class Si538xNonZeroPPMOffsetUtils
	{
		public static bool Is_Buggy_Divider(RationalFraction divider)
		{
			// The divider is combined with 2^31 through RationalFraction.MZ, and the result is
			// tested with IZ. The messages built on this test describe it as requiring values less
			// than 2^31.
			return RationalFraction.MZ(divider, RationalFraction.Pow(RationalFraction.OA(2), 31)).IZ();
		}

		public static List<string> Frac_Issues(Si538xDesign design)
		{
			List<string> messages = new List<string>();
			foreach (ISi538xRefOrInputConfig @in in design.Meta.Assigned_Inputs())
			{
				RationalFraction P = design.Plan.P[@in.Index];
				// Inputs with no planned P divider are skipped, so an unplanned input never yields
				// a message.
				if (P != null)
				{
					if (Is_Buggy_Divider(P))
					{
						messages.Add(string.Format("Input {0}: Non-zero Clock Output Frequency Offset PPM adjustments require fractional divider values less than 2^31.", @in.Index));
					}
				}
			}
			
			foreach (Si538xPLLConfig pll in design.Meta.Assigned_PLLs(true, false))
			{
				RationalFraction m = design.Plan.M_Outer[pll.Index];
				if ((m != null) && Is_Buggy_Divider(m))
				{
					// The PLL name is appended only when the part has more than one PLL, so a
					// single-PLL part reports just "PLL: ...".
					messages.Add("PLL" + ((design.Meta.Num_PLLs_Avail > 1) ? pll.Name : "") + ": Non-zero Clock Output Frequency Offset PPM adjustments require fractional divider values less than 2^31.");
				}
			}
			
			return messages;
		}

		public static List<string> Dither_Issues(Si538xDesign design)
		{
			List<string> messages = new List<string>();
			foreach (ISi538xRefOrInputConfig @in in design.Meta.Assigned_Inputs())
			{
				RationalFraction P = design.Plan.P[@in.Index];
				if (P != null)
				{
					// Unlike Frac_Issues, the divider itself is tested with IZ instead of going
					// through Is_Buggy_Divider, though the message text is the same.
					if (P.IZ())
					{
						messages.Add(string.Format("Input {0}: Non-zero Clock Output Frequency Offset PPM adjustments require fractional divider values less than 2^31.", @in.Index));
					}
				}
			}
			
			foreach (Si538xPLLConfig pll in design.Meta.Assigned_PLLs(true, false))
			{
				RationalFraction m = design.Plan.M_Outer[pll.Index];
				if ((m != null) && m.IZ())
				{
					messages.Add("PLL" + ((design.Meta.Num_PLLs_Avail > 1) ? pll.Name : "") + ": Non-zero Clock Output Frequency Offset PPM adjustments require fractional divider values less than 2^31.");
				}
			}
			
			return messages;
		}

		public static bool Has_Issue(Si538xDesign design, bool old_baseline)
		{
			PartID part_id = design.Part_ID;
			// Only these five parts are checked; any other part returns false.
			if (part_id == PartID.Si53820 || part_id == PartID.Si53822 || part_id == PartID.Si53824 || part_id == PartID.Si53828 || part_id == PartID.Si53840)
			{
				// Die revision B0 and later, by enum order, never report the issue.
				if (design.Die_Revision >= Si538xDieRevision.B0)
				{
					return false;
				}
				if (Frac_Issues(design).Any<string>())
				{
					return true;
				}
				// A Frac_Issues hit returns true outright; Dither_Issues hits count only when
				// old_baseline is true.
				if (Dither_Issues(design).Any<string>())
				{
					return old_baseline;
				}
			}
			return false;
		}

		public static bool Has_Issue(Si538xDesign design, int baseline)
		{
			// A baseline below 23 counts as old: baseline 22 reports dither issues, while 23 does
			// not.
			return Has_Issue(design, baseline < 23);
		}
	}
}
