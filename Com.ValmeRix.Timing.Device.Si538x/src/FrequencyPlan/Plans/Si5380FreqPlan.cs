/*
 * Solver and plan for the Si5380, which reuse the Si5345 plan and solver and change only the
 * limits, the plan type and validation. Set_Additional_Limits pins the VCO to one frequency, sets
 * the PFD range and the minimum N, then rebuilds the N divider limits from those values.
 * Do_Create_Plan returns an Si5380 plan, and Do_Validate adds one Fvco check after the base
 * checks.
 */
using A;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Imp;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
	[VT]
	[Serializable]
	public class Si5380FreqPlan : Si5345FreqPlan
	{
		public Si5380FreqPlan()
		{
		}

		public Si5380FreqPlan(Si538xDesign design)
			: base(design)
		{ }
	}

	[Serializable]
	public class Si5380FreqPlanSolver : Si5345FreqPlanSolver
	{
		public Si5380FreqPlanSolver(Si538xDesign design)
			: base(design)
		{
		}

		protected override void Set_Additional_Limits()
		{
			var part_grade_fixed_info = base.Design.Part_Grade_Fixed_Info;
			var fvco_pical = part_grade_fixed_info == null ? null : part_grade_fixed_info.Fvco_PICAL;
			// Chooses between the part grade's Fvco_PICAL and a fixed 14745.6 MHz; if there is no
			// part grade info, Fvco_PICAL is never read.
			var fvco = RationalFraction.LA(fvco_pical, (RationalFraction)null) ? fvco_pical : new RationalFraction(14745.6.MHz());

			if (Design.Meta.Enable_Advanced_Wireless)
			{
				// In advanced wireless mode, all three PFD minimums take the metadata's
				// Advanced_Wireless_Fin_Min.
				Fpfd_Min_IntP = Fpfd_Min_With_ZDB = Fpfd_Min = RationalFraction.OA(Design.Meta.Advanced_Wireless_Fin_Min);
			}
			else
			{
				// P-like grades need at least 1 MHz at the PFD and other grades 200 kHz; either
				// way the maximum is 2 MHz.
				Fpfd_Min = Design.Meta.Is_P_Like_Grade ? 1.MHz() : 200.kHz();
				Fpfd_Min_With_ZDB = new RationalFraction(Default_Fpfd_Min_With_ZDB);
			}

			Fpfd_Max = 2.MHz();

			// Min_N based on max output frequency and 1.4 GHz max 
			Min_N = Design.Meta.Assigned_Outputs().Any(it => RationalFraction.LA(it.Frequency, (RationalFraction)null) && RationalFraction.FA(it.Frequency, 1.4e9)) ? 5 : 6;

			if (Design.Master_Or_Actual.Meta.Supports_R_Equals_1)
			{
				Allow_R_Equals_1 = true;
				Min_N_When_R_Equals_1 = Min_N;
			}

			// Setting the minimum and maximum to the same value fixes the VCO frequency instead of
			// letting the solver search for it.
			Fvco_Max = Fvco_Min = fvco;

			// The bit widths and the maximum are kept, but the minimum becomes Min_N, so this step
			// must follow the Min_N assignment above.
			N_Limits = new NFractionalDividerLimits(
				N_Limits.N_Bits, N_Limits.D_Bits,
				(byte)Min_N, Min_Frac_N, RationalFraction.GA(((DividerLimits<RationalFraction>)N_Limits).Max));
		}

		protected override Si538xMultiNFreqPlan Do_Create_Plan()
		{
			return new Si5380FreqPlan(Design);
		}

		protected override void Do_Validate(MultiLineText errors)
		{
			base.Do_Validate(errors);

			// Compares the solution's Fvco with Fvco_Min and reports its frequency string together
			// with the part ID.
			if (RationalFraction.LA(Solution.Fvco, Fvco_Min))
			{
				errors.WA(XDF.ZZ(205781), Solution.Fvco.ToFreqString(), Design.Part_ID);
			}
		}
	}
}
