/*
 * Abstract base for frequency plans with several N dividers, holding the VCO frequency, the N
 * divider list and an Fdco list of one entry. The design-based constructor sizes the N list in one
 * of two ways, depending on the design kind. After deserialization, Fvco may be cleared, Fdco[0]
 * is rebuilt from Fvco, and for Si5341 designs the P list is padded to the input count.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using A;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Enums;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
	public abstract class Si538xMultiNFreqPlan : Si538xFreqPlan
	{
		protected Si538xMultiNFreqPlan() {}

		/// <summary>A plan with its VCO frequency and a value for every N divider that has outputs.</summary>
		public bool Is_Valid()
		{
			// Null dividers and dividers with no outputs are skipped, so only the dividers that
			// have outputs must carry a value.
			return Fvco != null && N != null && N.Where(n => n != null && n.Outputs.Count > 0).All(n => n.Value != null);
		}

		protected Si538xMultiNFreqPlan(Si538xDesign design)
			: base(design)
		{
			if (design.Is_FOTF_Franken_Design)
			{
				// Outputs with no N divider count as 0; for example, outputs on dividers 0 and 2
				// give a maximum of 2, so three dividers are made.
				var n_count = design.Config.Outputs.Items.Max(it => it.N_Divider ?? 0) + 1;
				N = new NDividerList(design, n_count);
			}
			else
				N = new NDividerList(design, design.Meta.Assignable_N_Dividers());

			Fdco = new RationalFractionList(1);
		}

		protected override void Extra_Post_Deserialize(Si538xDesign design)
		{
			if (RationalFraction.KA(Fvco, RationalFraction.OA(0)))
				Fvco = null;

			if (RationalFraction.LA(Fvco, (RationalFraction)null))
			{
				Fdco = new RationalFractionList(1);
				// Fdco is rebuilt from Fvco here rather than kept from the serialized data.
				Fdco[0] = RationalFraction.HZ(Fvco, RationalFraction.OA(5));
			}

			var arch_id = base.Design.Arch_ID;
			if (arch_id == Si538xArchID.Si5341)
			{
				// Appends nulls until there is one P entry per configured input; a longer list is
				// left as is.
				while (P.Count < design.Config.Inputs.Count)
				{
					P.Add(null);
				}
			}
		}

		protected override void Do_Check(Com.ValmeRix.Timing.Device.Data.DesignCheckResult result,
			Si538xFreqPlanSolver solver, bool ignore_incomplete_data_entry)
		{
			base.Do_Check(result, solver, ignore_incomplete_data_entry);
		}
	}
}
