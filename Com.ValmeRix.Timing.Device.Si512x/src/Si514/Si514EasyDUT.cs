using System;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si514.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.ProgOsc;

// The Si514 settings under the oscillator code's names (LP1/LP2, M, HS_DIV, LS_DIV, FCAL).
using Si514Field = Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType;

namespace Com.ValmeRix.Timing.Device.Si514.IO
{
	/// <summary>
	/// The register image of an Si514 oscillator, planned with the oscillator code's own planner.
	/// </summary>
	public class Si514EasyDUT : CommonOfflineDUT1<Si514RegmapRevision, Si514Field, Si514DieRevision, StandardRegmapSetting, StandardRegmapRegister>
	{
		public static readonly Si514RegisterMap Register_Map = new Si514RegisterMap();

		public Si514EasyDUT()
			: base(PartID.Si514, Register_Map)
		{
		}

		/// <summary>
		/// Plans the output frequency (the lowest VCO frequency that reaches it) and sets the loop
		/// settings, M, HS_DIV and LS_DIV, with the loop load on.
		/// </summary>
		public void Set_Frequency(RationalFraction freq)
		{
			double fout = (double)freq;
			Si514FrequencyPlanList plans = new Si514FrequencyPlan().FindAllSolutions(fout);
			if (plans.Count == 0)
				throw new ArgumentOutOfRangeException("freq", "No Si514 plan reaches " + fout + " Hz.");
			Si514FrequencyPlanValues plan = plans[0];

			Set(Si514Field.R1_18bits.ToString(), (ulong)plan.RL1);
			Set(Si514Field.R3_18bits.ToString(), (ulong)plan.RL3);
			Set(Si514Field.X32_40bits.ToString(), (ulong)Math.Round((decimal)plan.Mreal * Si514FrequencyPlan.MScale));
			Set(Si514Field.XA21_3bits.ToString(), (ulong)plan.hs_div);
			Set(Si514Field.XA24_5bits.ToString(), (ulong)Math.Round(Math.Log(plan.ls_div, 2)));
			Set(Si514Field.X55_1bit.ToString(), 1UL);
		}

		/// <summary>Sets the calibration bit (FCAL).</summary>
		public void Set_Calibrate(uint value)
		{
			Set(Si514Field.X57_1bit.ToString(), (ulong)value);
		}

		/// <summary>The die is not read; there is one revision.</summary>
		protected override Si514DieRevision Read_Die_Revision(IDUT dut)
		{
			return Si514DieRevision.A;
		}
	}
}
