/*
 * Keeps a design's N dividers in a list where position equals divider index, with null entries for
 * unused indexes. Set, and Update, which just calls it, create the PLL's divider if its slot is
 * empty. They then set Value to Fvco / Fdco, Fid to Fdco, and Outputs to the PLL's assigned
 * outputs. Assign_From_PLL fills an existing divider the same way but gets the value from
 * RationalFraction.HZ.
 */
using A;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
	[Serializable]
	[VT]
	public class NDividerList : OutputDividerList<Si538xDesign, Si538xClockOutputConfig, NDivider>
	{
		public NDividerList()
		{
		}

		/// <summary>
		/// Sets the PLL's N divider (the one of its index) for the PLL's DCO frequency: the value
		/// Fvco / Fdco, the intermediate frequency Fdco, and the PLL's outputs.
		/// </summary>
		public void Set(Si538xPLLConfig pll, RationalFraction fvco, RationalFraction fdco)
		{
			if (this[pll.Index] == null) this[pll.Index] = new NDivider(pll.Design, pll.Index);
			var n = this[pll.Index];
			// For example, Fvco 13.5 GHz and Fdco 1.5 GHz give a Value of 9.
			n.Value = RationalFraction.Divide(fvco, fdco);
			n.Fid = fdco;
			n.Outputs.Clear();
			n.Outputs.AddRange(pll.Assigned_Outputs);
		}

		public void Update(Si538xPLLConfig pll, RationalFraction fvco, RationalFraction fdco) { Set(pll, fvco, fdco); }

		public NDividerList(Si538xDesign design, int count)
			: base(design, count)
		{
		}

		public NDividerList(Si538xDesign design, IEnumerable<int> n_indexes)
			: base(design)
		{
			// Indexes {0, 2} produce three slots with slot 1 null. An empty n_indexes makes Max
			// throw InvalidOperationException.
			int num = n_indexes.Max();
			for (int i = 0; i <= num; i++)
			{
				if (n_indexes.Contains(i))
				{
					Add();
				}
				else
				{
					((List<NDivider>)this).Add((NDivider)null);
				}
			}
		}

		internal void Assign_From_PLL(Si538xPLLConfig pll, RationalFraction ratio, RationalFraction fid)
		{
			// Unlike Set, this never creates a divider, so the PLL's slot must already hold one.
			NDivider nDivider = ((List<NDivider>)this)[pll.Index];
			nDivider.Outputs.Clear();
			nDivider.Outputs.AddRange(pll.Assigned_Outputs);
			nDivider.Value = RationalFraction.HZ(ratio, fid);
			nDivider.Fid = fid;
		}
	}
}
